/*
 * Checks the FirmUpdater library without a monitor. Model and settings XML are read through
 * XmlSerializer, and CRC32 is compared with the standard CRC-32 check value. The SafelyOperated
 * helpers of FirmUpdater and of Communication are run against a form owned by a separate UI
 * thread.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using FirmUpdater;
using Xunit;

public class FirmUpdaterTests
{
    /// <summary>
    /// Deserializes one XML string into T.
    /// </summary>
    static T Read<T>(string xml)
    {
        using (var r = new StringReader(xml))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(r);
        }
    }

    [Fact]
    public void ModelFileIsReadWithItsDevicesAndClearDataResetsThem()
    {
        // model.xml is read from the data folder under the test's base directory.
        ModelData model = Read<ModelData>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "model.xml")));

        Assert.Equal("TestModel", model.Name);
        Assert.Equal(ModelData.E_VERSION_UP_TYPE.VERSION_UP_TYPE_OPTION, model.verUpType);
        Assert.Equal("P5543B", model.SeriesId);
        Assert.Equal(2, model.devices.DeviceInformations.Count);
        DeviceInformation main = model.devices.DeviceInformations[0];
        DeviceInformation sub = model.devices.DeviceInformations[1];
        Assert.Equal("MAIN", main.Name);
        Assert.Equal(1, main.DeviceCode);
        Assert.True(main.IsMainMaicom);
        Assert.True(main.IsNeedCompSum);
        Assert.Equal(DeviceInformation.E_VERSION_TYPE.VERSION_TYPE_FLOAT, main.verType);
        Assert.Equal(DeviceInformation.E_FIRM_DATA_TYPE.E_FIRM_DATA_BIN, main.FirmFileType);
        Assert.Equal("main.bin", main.FirmFileName);
        Assert.Equal("SUB", sub.Name);
        Assert.Equal(DeviceInformation.E_FIRM_DATA_TYPE.E_FIRM_DATA_FBN, sub.FirmFileType);
        Assert.False(sub.IsMainMaicom);

        // Every per-device result field is set to a non-default value, so ClearData's reset of
        // each one is visible.
        sub.IsNeedUpdate = true;
        sub.strManiVer = "1.02";
        sub.strRealVer = "1.01";
        sub.nManiCS = 5;
        sub.nRealCS = 6;
        sub.nManiCRC = 7;
        sub.IsReceivedData = true;
        model.devices.ClearData();
        Assert.False(sub.IsNeedUpdate);
        Assert.Equal("", sub.strManiVer);
        Assert.Equal("", sub.strRealVer);
        // The three checksum fields are checked together through their sum.
        Assert.Equal(0u, sub.nManiCS + sub.nRealCS + sub.nManiCRC);
        Assert.False(sub.IsReceivedData);
    }

    [Fact]
    public void SettingsFileKeepsDataPort10008WhenItIsAbsent()
    {
        SettingData full = Read<SettingData>("<settings><comPort>COM3</comPort><hostName>127.0.0.1</hostName><dataPort>10010</dataPort></settings>");
        Assert.Equal("COM3", full.ComPortName);
        Assert.Equal("127.0.0.1", full.HostName);
        Assert.Equal("10010", full.DataPort);

        SettingData partial = Read<SettingData>("<settings><hostName>monitor</hostName></settings>");
        Assert.Equal("monitor", partial.HostName);
        // An absent dataPort element leaves the string "10008", while a present one such as 10010
        // replaces it.
        Assert.Equal("10008", partial.DataPort);
    }

    [Fact]
    public void Crc32GivesTheCheckValueWholeAndInPieces()
    {
        byte[] data = Encoding.ASCII.GetBytes("123456789");
        // 0xCBF43926 is the standard CRC-32 check value for the ASCII text 123456789; here the
        // starting value is 0.
        Assert.Equal(0xCBF43926u, CRC32.Calc(0, data, 0, data.Length));

        CRC32 crc = new CRC32();
        // Feeding 4, 1 and 4 bytes through the three Update overloads must give the same value as
        // one pass.
        crc.Update(data, 0, 4);
        crc.Update(data[4]);
        crc.Update(new byte[] { data[5], data[6], data[7], data[8] });
        Assert.Equal(0xCBF43926u, crc.Value);

        crc.Reset();
        // After Reset, Update returns the running value.
        Assert.Equal(0xCBF43926u, crc.Update(data));
    }

    [Fact]
    public void SafelyOperatedRunsOnTheUiThreadOfBothLibraries()
    {
        var ready = new ManualResetEvent(false);
        Form form = null;
        int uiThread = 0;
        // A separate STA thread runs the form's message loop, so calls from the test thread must
        // be marshalled to it.
        var ui = new Thread(() =>
        {
            uiThread = Thread.CurrentThread.ManagedThreadId;
            form = new Form();
            // Shown fires once the handle exists and the loop is running, so invoking on the form
            // works from then on.
            form.Shown += (s, e) => ready.Set();
            Application.Run(form);
        });
        ui.SetApartmentState(ApartmentState.STA);
        ui.IsBackground = true;
        ui.Start();
        Assert.True(ready.WaitOne(30000));

        // Adding n to the running thread's id shows both which thread ran the delegate and that
        // the argument arrived. Passing 1 and 2 gives the UI thread's id plus 1 and plus 2.
        Func<int, int> where = n => Thread.CurrentThread.ManagedThreadId + n;
        Assert.Equal(uiThread + 1, FirmUpdater.ControlUtil.SafelyOperated(form, where, 1));
        Assert.Equal(uiThread + 2, Communication.ControlUtil.SafelyOperated(form, where, 2));
        Func<int> plain = () => 7;
        Assert.Equal(7, FirmUpdater.ControlUtil.SafelyOperated(form, plain));
        Assert.Equal(7, Communication.ControlUtil.SafelyOperated(form, plain));

        Assert.Throws<ArgumentNullException>(() => FirmUpdater.ControlUtil.SafelyOperated(null, plain));
        Assert.Throws<ArgumentNullException>(() => FirmUpdater.ControlUtil.SafelyOperated(form, null));
        Assert.Throws<ArgumentNullException>(() => Communication.ControlUtil.SafelyOperated(null, plain));
        Assert.Throws<ArgumentNullException>(() => Communication.ControlUtil.SafelyOperated(form, null));
        // A control whose handle was never created gets null back from both helpers.
        using (var noHandle = new Control())
        {
            Assert.Null(FirmUpdater.ControlUtil.SafelyOperated(noHandle, plain));
            Assert.Null(Communication.ControlUtil.SafelyOperated(noHandle, plain));
        }

        // Closing through Invoke on the UI thread ends Application.Run, so the thread can be
        // joined.
        form.Invoke(new Action(form.Close));
        Assert.True(ui.Join(30000));
    }
}

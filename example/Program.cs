// Example of the Communication and FirmUpdater libraries: Example [host]
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Communication;
using FirmUpdater;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        string folder = AppDomain.CurrentDomain.BaseDirectory;
        string settingPath = Path.Combine(folder, "communication.xml");
        Communications comm = new Communications(settingPath);
        // When no settings file exists yet, the current settings are saved to that path.
        if (!File.Exists(settingPath))
        {
            comm.SaveCommunicationSetting(settingPath);
        }
        comm.MessageEvent += msg => Console.WriteLine("  " + msg);

        // Without a host argument, the settings dialog supplies the host; any result other than OK
        // ends with exit code 1.
        string host = args.Length > 0 ? args[0] : null;
        if (host == null)
        {
            if (comm.ShowSettingDialog() != DialogResult.OK)
            {
                return 1;
            }
            host = comm.Host;
        }

        Console.WriteLine("ASCII link to {0}:{1}", host, comm.TcpPort);
        // Any state other than CONNECTION_ERROR_NONE counts as a failure, and the reason is read
        // from strLastErrorMsg.
        if (comm.ConnectSockAscii(host, comm.TcpPort) != CONNECTION_ERROR_STATE.CONNECTION_ERROR_NONE)
        {
            Console.WriteLine("connection failed: " + comm.strLastErrorMsg);
            return 1;
        }
        Console.WriteLine("model name: " + string.Join(" / ", comm.SendRcvAsciiMessage("INF1????", 0)));
        Console.WriteLine("extended reply: " + string.Join(" / ", comm.SendRcvAsciiMessageEx("1", "1", "R", "SRNO", "0", 0)));
        comm.CloseSockAscii();

        Console.WriteLine("Binary link to {0}", host);
        if (comm.ConnectSockBinary(host) != CONNECTION_ERROR_STATE.CONNECTION_ERROR_NONE)
        {
            Console.WriteLine("connection failed: " + comm.strLastErrorMsg);
            return 1;
        }
        // CommandSendEndEvent reports the end of the command list, and WaitOne blocks until the
        // handler sets this event, so the binary socket is closed only afterwards.
        ManualResetEvent end = new ManualResetEvent(false);
        // The handler is attached before sending so that an end reported quickly is not missed.
        comm.CommandSendEndEvent += (sender, msg) => { Console.WriteLine("command list: " + msg); end.Set(); };
        comm.SendBianryCommand(new[] { "TEST 1", "BOOTMODE", "MACADDR READ" });
        end.WaitOne();
        comm.CloseSockBinary();

        ModelData model;
        using (StreamReader sr = new StreamReader(Path.Combine(folder, "model.xml")))
        {
            model = (ModelData)new XmlSerializer(typeof(ModelData)).Deserialize(sr);
        }
        Console.WriteLine("model {0} ({1})", model.Name, model.SeriesId);
        foreach (DeviceInformation dev in model.devices.DeviceInformations)
        {
            // Each firmware path joins the base folder, the model's default folder and the
            // device's file name; a missing file is reported instead of read.
            string firm = Path.Combine(folder, model.DefaultFolderPath, dev.FirmFileName);
            string crc = "no firmware file";
            if (File.Exists(firm))
            {
                byte[] data = File.ReadAllBytes(firm);
                // The CRC covers the whole file, with 0 as the first argument, and prints as eight
                // uppercase hex digits with leading zeros, e.g. 0000ABCD.
                crc = string.Format("CRC32 {0:X8}", CRC32.Calc(0, data, 0, data.Length));
            }
            Console.WriteLine("  device {0} (code {1}): {2}: {3}", dev.Name, dev.DeviceCode, dev.FirmFileName, crc);
        }
        // Exit code 0 is reached only after both links opened and every device was listed.
        return 0;
    }
}

/*
 * Tests each dialog of the Communication library the same way. A Ui.OnForm handler is registered
 * to act on a form of a given type when it appears, then the library method that opens the form is
 * called and its result checked. Handlers stack through nested using blocks, so a dialog opened
 * from inside another dialog is handled too. Settings are checked through Communications
 * properties and through Saved, which reads back what would be persisted.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Communication;
using Xunit;

/// <summary>The dialogs, each opened by its real caller and used through its controls under Xvfb.</summary>
public class DialogTests
{
    /// <summary>
    /// Saves the current settings to a scratch file and deserializes it, so tests see exactly the
    /// values that would be written.
    /// </summary>
    static CommunicationSetting Saved(Link link)
    {
        string path = Path.Combine(link.Folder, "saved.xml");
        link.Comm.SaveCommunicationSetting(path);
        using (var r = new StreamReader(path))
        {
            return (CommunicationSetting)new XmlSerializer(typeof(CommunicationSetting)).Deserialize(r);
        }
    }

    /// <summary>The text of a message box that Mono shows as a form of its own.</summary>
    static string MessageText(Form box)
    {
        // Takes the first non-public string field that is non-null and differs from the caption.
        // This relies on the caption and the message being held in separate fields.
        return box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
            .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)).FirstOrDefault(t => t != null && t != box.Text);
    }

    [Fact]
    public void SettingDialogSearchFillsHostAndPortOkReplacesTheSettingsAndCancelKeepsThem()
    {
        using (var link = new Link())
        {
            // The settings path here is one the test never writes, so the dialog starts from the
            // defaults that gives.
            link.Comm = new Communications(Path.Combine(link.Folder, "none.xml"));
            Ui.Run(() =>
            {
                Point okAt = Point.Empty;
                string title = null;
                // The MonitorList handler is registered outside the SettingForm one, so it is
                // already waiting when btnSearch opens the list, and it accepts the selection.
                using (Ui.OnForm<MonitorList>(ml => Ui.Click(ml, "btnOK")))
                using (Ui.OnForm<SettingForm>(f =>
                {
                    okAt = Ui.Find<Button>(f, "btnOK").Location;
                    title = f.Text;
                    Ui.Click(f, "btnSearch");
                    Ui.Find<TextBox>(f, "txtBUserName").Text = "operator";
                    Ui.Click(f, "btnOK");
                }))
                {
                    Assert.Equal(DialogResult.OK, link.Comm.ShowSettingDialog());
                }
                // Pins the OK button's position and the title, so layout changes to the dialog
                // show up here.
                Assert.Equal(new Point(192, 304), okAt);
                Assert.Equal("Connection Settings", title);
                // Host and port come from the monitor picked in the search, and the user name
                // typed afterwards is saved with them.
                Assert.Equal("127.0.0.1", link.Comm.Host);
                Assert.Equal(Link.AsciiPort, link.Comm.TcpPort);
                Assert.Equal("operator", Saved(link).UserName);

                using (Ui.OnForm<SettingForm>(f =>
                {
                    Ui.Find<TextBox>(f, "txtBHost").Text = "ignored.host";
                    Ui.Click(f, "btnCancel");
                }))
                {
                    // Cancel returns Cancel and discards the host typed into the box.
                    Assert.Equal(DialogResult.Cancel, link.Comm.ShowSettingDialog());
                }
                Assert.Equal("127.0.0.1", link.Comm.Host);

                // the saved baud rate is the one shown, and OK keeps it
                File.WriteAllText(link.SettingsPath, "<CommunicationSetting><Baudrate>19200</Baudrate></CommunicationSetting>");
                link.Comm = new Communications(link.SettingsPath);
                using (Ui.OnForm<SettingForm>(f => Ui.Click(f, "btnOK")))
                {
                    Assert.Equal(DialogResult.OK, link.Comm.ShowSettingDialog());
                }
                Assert.Equal(19200u, link.Comm.Baudrate);
            });
        }
    }

    [Fact]
    public void MethodDialogOkPutsTheValuesInForceAndCancelKeepsThem()
    {
        using (var link = new Link())
        {
            Ui.Run(() =>
            {
                using (Ui.OnForm<MethodSettingForm>(f =>
                {
                    Ui.Find<ComboBox>(f, "cmbBNewLine").SelectedItem = CommunicationSetting.NewLineCode.NEW_LINE_CRLF;
                    Ui.Find<TextBox>(f, "txtBAsciiNormalTimeOut").Text = "1500";
                    Ui.Find<TextBox>(f, "txtBBinPort").Text = "28082";
                    Ui.Click(f, "btnOK");
                }))
                {
                    // OK must put all three edits in force at once, while the host name, which
                    // this dialog does not edit, stays as it was.
                    Assert.Equal(DialogResult.OK, link.Comm.ShowMethodSettingDialog());
                }
                CommunicationSetting after = Saved(link);
                Assert.Equal(CommunicationSetting.NewLineCode.NEW_LINE_CRLF, after.NewLine);
                Assert.Equal(1500u, after.AsciiNormalTimeOut);
                Assert.Equal(28082, after.TcpPortForBin);
                Assert.Equal("127.0.0.1", after.HostName);

                using (Ui.OnForm<MethodSettingForm>(f =>
                {
                    Ui.Find<TextBox>(f, "txtBAsciiLongTimeOut").Text = "99";
                    Ui.Click(f, "btnCancel");
                }))
                {
                    Assert.Equal(DialogResult.Cancel, link.Comm.ShowMethodSettingDialog());
                }
                // The 99 typed before Cancel is dropped, and the long timeout stays at 30000.
                Assert.Equal(30000u, Saved(link).AsciiLongTimeOut);
            });
        }
    }

    [Fact]
    public void SearchListsNewAndOldFormatMonitorsAndAppliesItsFilters()
    {
        using (var link = new Link())
        {
            Ui.Run(() =>
            {
                // Reading Handle creates the owner's window, so dialogs and message boxes can be
                // parented to it.
                var owner = new Form();
                IntPtr handle = owner.Handle;
                string shown = null;
                using (Ui.OnForm<MonitorList>(ml => Ui.Click(ml, "btnOK")))
                using (Ui.OnForm<Form>(f =>
                {
                    // Forms from other assemblies are message boxes here: their text is kept and
                    // they are closed, so the search call can return.
                    if (f.GetType().Assembly != typeof(Communications).Assembly)
                    {
                        shown = MessageText(f);
                        f.Close();
                    }
                }))
                {
                    // SearchMonitor returns the list dialog that ShowSelectMonitorForm shows; its
                    // handler clicks OK, which yields the selected monitor. New-format replies
                    // also fill SeriesId.
                    MonitorData md = link.Comm.ShowSelectMonitorForm(owner, link.Comm.SearchMonitor(owner, 1, "P55", true));
                    Assert.Equal("127.0.0.1", md.IpAddrStr);
                    Assert.Equal(Link.AsciiPort, md.PortId);
                    Assert.Equal("P55-43B", md.ModelName);
                    Assert.Equal("SN0001234", md.SerialNumber);
                    Assert.Equal("P5543B", md.SeriesId);

                    // With old-format replies, IsnewVerData is false and the model and serial keep
                    // a trailing carriage return.
                    link.Monitor.OldFormatSearchReply = true;
                    md = link.Comm.ShowSelectMonitorForm(owner, link.Comm.SearchMonitor(owner, 0, "", false));
                    Assert.False(md.IsnewVerData);
                    Assert.Equal("P55-43B\r", md.ModelName);
                    Assert.Equal("SN0001234\r", md.SerialNumber);

                    link.Monitor.OldFormatSearchReply = false;
                    // a second monitor that answers later is listed too
                    link.Monitor.LateMonitorDelay = 300;
                    MonitorList both = link.Comm.SearchMonitor(owner, 0, "", false);
                    Assert.Equal(new[] { Link.AsciiPort.ToString(), (Link.AsciiPort + 1).ToString() },
                        Ui.Find<ListView>(both, "lvMonitors").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                    link.Monitor.LateMonitorDelay = 0;
                    // A search that finds nothing returns null and shows "No Monitors Found.".
                    // Resetting shown before each search makes every case raise its own box.
                    Assert.Null(link.Comm.SearchMonitor(owner, 2, "", false));
                    Assert.Equal("No Monitors Found.", shown);
                    shown = null;
                    Assert.Null(link.Comm.SearchMonitor(owner, 1, "P60", false));
                    Assert.Equal("No Monitors Found.", shown);
                    // With SupportOption off, the same P55 search fails only when the last
                    // argument is true.
                    link.Monitor.SupportOption = false;
                    Assert.NotNull(link.Comm.SearchMonitor(owner, 1, "P55", false));
                    shown = null;
                    Assert.Null(link.Comm.SearchMonitor(owner, 1, "P55", true));
                    Assert.Equal("No Monitors Found.", shown);

                    link.Monitor.Stop();
                    shown = null;
                    Assert.Null(link.Comm.SearchMonitor(owner, 0, "", false));
                    Assert.Equal("No Monitors Found.", shown);
                    link.Monitor.Start();
                }
                owner.Dispose();
            }, 120000);
        }
    }

    [Fact]
    public void LoginDialogCredentialsConnectAndAWrongPasswordOrCancelLeavesTheLinkClosed()
    {
        // Link is given the credentials the login below must match, admin and secret.
        using (var link = new Link("admin", "secret"))
        {
            Ui.Run(() =>
            {
                char mask = ' ';
                using (Ui.OnForm<FormLogin>(f =>
                {
                    mask = Ui.Find<TextBox>(f, "txtBPassword").PasswordChar;
                    Ui.Find<TextBox>(f, "txtBUserName").Text = "admin";
                    Ui.Find<TextBox>(f, "txtBPassword").Text = "wrong";
                    Ui.Click(f, "btnOK");
                }))
                {
                    // A wrong password makes ConnectSockAscii report CONNECTION_ERROR_PORT and
                    // leaves the link unconnected. The password box masks input with *.
                    Assert.Equal(CONNECTION_ERROR_STATE.CONNECTION_ERROR_PORT, link.Comm.ConnectSockAscii("127.0.0.1", Link.AsciiPort));
                }
                Assert.False(link.Comm.Connected);
                Assert.Equal('*', mask);
                using (Ui.OnForm<FormLogin>(f => Ui.Click(f, "btnCancel")))
                {
                    // Cancelling the login gives the same error and leaves the state at
                    // CONNECTION_STATE_NONE.
                    Assert.Equal(CONNECTION_ERROR_STATE.CONNECTION_ERROR_PORT, link.Comm.ConnectSockAscii("127.0.0.1", Link.AsciiPort));
                }
                Assert.Equal(CONNECTION_STATE.CONNECTION_STATE_NONE, link.Comm.ConnectionState);
                using (Ui.OnForm<FormLogin>(f =>
                {
                    Ui.Find<TextBox>(f, "txtBUserName").Text = "admin";
                    Ui.Find<TextBox>(f, "txtBPassword").Text = "secret";
                    Ui.Click(f, "btnOK");
                }))
                {
                    Assert.Equal(CONNECTION_ERROR_STATE.CONNECTION_ERROR_NONE, link.Comm.ConnectSockAscii("127.0.0.1", Link.AsciiPort));
                }
                Assert.True(link.Comm.Connected);
                // Once logged in, the INF1???? query answers with the model name.
                Assert.Equal(new[] { "P55-43B" }, link.Comm.SendRcvAsciiMessage("INF1????", 0));
            });
        }
    }
}

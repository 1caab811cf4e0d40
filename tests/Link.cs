using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Communication;
using Xunit;

/// <summary>
/// One monitor stand-in on loopback and a Communications that loads a settings file pointing at
/// it, as a program would set them up; collects the messages the library raises.
/// </summary>
sealed class Link : IDisposable
{
    public const int AsciiPort = 20008, BinaryPort = 28081;
    public readonly StandIn.Monitor Monitor = new StandIn.Monitor { AsciiPort = AsciiPort, BinaryPort = BinaryPort };
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "commtest-" + Guid.NewGuid().ToString("N"));
    public readonly string SettingsPath;
    public readonly ConcurrentQueue<string> Messages = new ConcurrentQueue<string>();
    public Communications Comm;

    public Link(string user = "", string password = "", string extraSettings = "")
    {
        // This variable is set for the whole process and is not reset in Dispose.
        Environment.SetEnvironmentVariable("MONITOR_SEARCH_ADDRESS", "127.0.0.1");
        Directory.CreateDirectory(Folder);
        SettingsPath = Path.Combine(Folder, "setting.xml");
        // extraSettings is inserted verbatim inside the root element, so a test can add elements
        // to the file.
        File.WriteAllText(SettingsPath,
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><CommunicationSetting>" +
            "<HostName>127.0.0.1</HostName><TcpPort>" + AsciiPort + "</TcpPort><TcpPortForBin>" + BinaryPort + "</TcpPortForBin>" +
            extraSettings + "</CommunicationSetting>");
        Monitor.UserName = user;
        Monitor.Password = password;
        Monitor.Start();
        Comm = new Communications(SettingsPath);
        // A ConcurrentQueue lets WaitMessage enumerate a snapshot while messages are still being
        // added.
        Comm.MessageEvent += m => Messages.Enqueue(m);
    }

    public void Binary()
    {
        Assert.Equal(CONNECTION_ERROR_STATE.CONNECTION_ERROR_NONE, Comm.ConnectSockBinary("127.0.0.1"));
    }

    public void Ascii()
    {
        Assert.Equal(CONNECTION_ERROR_STATE.CONNECTION_ERROR_NONE, Comm.ConnectSockAscii("127.0.0.1", AsciiPort));
    }

    /// <summary>Waits until a raised message satisfies the test, and returns it.</summary>
    public string WaitMessage(Func<string, bool> test, int timeoutMs = 10000)
    {
        // Polls every 50 ms, so the default 10000 ms gives 200 polls. Messages are never removed,
        // so a match raised before the call also satisfies it.
        for (int waited = 0; waited < timeoutMs; waited += 50)
        {
            string m = Messages.FirstOrDefault(test);
            if (m != null)
            {
                return m;
            }
            Thread.Sleep(50);
        }
        throw new Exception("no such message; got: " + string.Join(" | ", Messages));
    }

    public void WaitState(CONNECTION_STATE state)
    {
        // Polls up to 200 times at 50 ms, about 10 s. The assertion then reports the state
        // actually reached.
        for (int i = 0; i < 200 && Comm.ConnectionState != state; i++)
        {
            Thread.Sleep(50);
        }
        Assert.Equal(state, Comm.ConnectionState);
    }

    public void Dispose()
    {
        if (Comm.Connected)
        {
            Comm.ConnectionClose();
        }
        Monitor.Stop();
        // An IOException is swallowed so that cleanup cannot fail a test.
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}

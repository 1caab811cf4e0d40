using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Communication;
using StandIn;
using Xunit;

/// <summary>The links and the device commands, through Communications' public calls against the stand-in.</summary>
public class LinkTests
{
    /// <summary>
    /// Reads a saved file with XmlSerializer directly, so the round trip is checked apart from
    /// Communications' own loading.
    /// </summary>
    static CommunicationSetting Load(string path)
    {
        using (var r = new StreamReader(path))
        {
            return (CommunicationSetting)new XmlSerializer(typeof(CommunicationSetting)).Deserialize(r);
        }
    }

    [Fact]
    public void SettingsFileIsLoadedSavedAndCloned()
    {
        string dir = Path.Combine(Path.GetTempPath(), "commset-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string missing = Path.Combine(dir, "missing.xml");
        // A missing file yields defaults: an empty host, TCP port 10008 and LAN mode. The
        // constructor does not create the file.
        var defaults = new Communications(missing);
        Assert.Equal("", defaults.Host);
        Assert.Equal(10008, defaults.TcpPort);
        Assert.True(defaults.ConnectionModeIsLan);
        Assert.False(File.Exists(missing));

        string path = Path.Combine(dir, "a.xml");
        // CanUseTcp false is what turns ConnectionModeIsLan off. NewLine and AsciiNormalTimeOut
        // are not read back from Communications here; they are checked in the saved copy.
        File.WriteAllText(path, "<CommunicationSetting><CanUseTcp>false</CanUseTcp><HostName>monitor1</HostName><TcpPort>10010</TcpPort>" +
            "<ComPort>COM4</ComPort><Baudrate>19200</Baudrate><NewLine>NEW_LINE_CRLF</NewLine><AsciiNormalTimeOut>1234</AsciiNormalTimeOut></CommunicationSetting>");
        var comm = new Communications(path);
        Assert.Equal("monitor1", comm.Host);
        Assert.Equal(10010, comm.TcpPort);
        Assert.Equal("COM4", comm.PortName);
        Assert.Equal(19200u, comm.Baudrate);
        Assert.False(comm.ConnectionModeIsLan);

        string saved = Path.Combine(dir, "b.xml");
        comm.SaveCommunicationSetting(saved);
        CommunicationSetting again = Load(saved);
        Assert.Equal(CommunicationSetting.NewLineCode.NEW_LINE_CRLF, again.NewLine);
        Assert.Equal(1234u, again.AsciiNormalTimeOut);
        // The source file has no TcpPortForBin, yet the saved file carries 18081, so an absent
        // element keeps its default through load and save.
        Assert.Equal(18081, again.TcpPortForBin);

        // Clone is checked field by field, including BinaryLongTimeOut, which no file here sets.
        CommunicationSetting clone = (CommunicationSetting)again.Clone();
        Assert.False(clone.CanUseTcp);
        Assert.Equal("monitor1", clone.HostName);
        Assert.Equal("COM4", clone.ComPort);
        Assert.Equal(19200u, clone.Baudrate);
        Assert.Equal(CommunicationSetting.NewLineCode.NEW_LINE_CRLF, clone.NewLine);
        Assert.Equal(1234u, clone.AsciiNormalTimeOut);
        Assert.Equal(again.BinaryLongTimeOut, clone.BinaryLongTimeOut);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void EveryResourceStringIsShipped()
    {
        // Reflects over the non-public static string properties of the internal
        // Communication.Resources type. The count of 27 must change whenever a resource string is
        // added or removed. Each property's name is passed as the assertion message, so an empty
        // one is identified.
        var names = typeof(Communications).Assembly.GetType("Communication.Resources")
            .GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
            .Where(p => p.PropertyType == typeof(string)).ToArray();
        Assert.Equal(27, names.Length);
        Assert.All(names, p => Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name));
    }

    [Fact]
    public void AsciiLinkConnectsAsyncCancelsAndCloses()
    {
        using (var link = new Link())
        {
            string connected = null;
            link.Comm.ConnectedEvent += (s, m) => connected = m;
            // ConnectAscii returns before the link is up, so the state is polled. ConnectedEvent
            // is waited for separately, up to 2.5 s, and reports the link as "host : port".
            link.Comm.ConnectAscii();
            link.WaitState(CONNECTION_STATE.CONNECTION_STATE_CONNECTED);
            Assert.True(link.Comm.Connected);
            Assert.Equal(COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII, link.Comm.CommunicationMethod);
            for (int i = 0; i < 50 && connected == null; i++) Thread.Sleep(50);
            Assert.Equal("127.0.0.1 : " + Link.AsciiPort, connected);

            string closed = null;
            link.Comm.ConnectionClosedEvent += (s, m) => closed = m;
            // Closing raises ConnectionClosedEvent with the text Disconnected and returns the
            // state to NONE.
            link.Comm.ConnectionClose();
            link.WaitState(CONNECTION_STATE.CONNECTION_STATE_NONE);
            Assert.Equal("Disconnected", closed);

            // The synchronous connect through ConnectSockAscii is closed with its own
            // CloseSockAscii.
            link.Ascii();
            Assert.True(link.Comm.Connected);
            link.Comm.CloseSockAscii();
            link.WaitState(CONNECTION_STATE.CONNECTION_STATE_NONE);

            // a cancel before the connection task has run, or while it runs, ends without a link
            string ended = null;
            link.Comm.ConnectionCancelEvent += (s, m) => ended = m;
            // Both handlers write the same variable, so the test accepts either a cancel or an
            // error as the end; it only requires that no link remains.
            link.Comm.ConnectionErrorEvent += (s, m) => ended = m;
            link.Comm.ConnectAscii();
            link.Comm.ConnectionCancel();
            for (int i = 0; i < 100 && ended == null; i++) Thread.Sleep(50);
            Assert.NotNull(ended);
            link.WaitState(CONNECTION_STATE.CONNECTION_STATE_NONE);
            Assert.False(link.Comm.Connected);
        }
    }

    [Fact]
    public void PlainAsciiCommandsWaitForTheirReplyAndRaiseEveryLine()
    {
        using (var link = new Link())
        {
            link.Ascii();
            // With timeout 0 the reply lines come back as an array. Each line is also raised as a
            // message: sent lines are prefixed PC>, received lines a space and MONITOR>.
            Assert.Equal(new[] { "P55-43B" }, link.Comm.SendRcvAsciiMessage("INF1????", 0));
            link.WaitMessage(m => m == "PC>INF1????");
            link.WaitMessage(m => m == " MONITOR>P55-43B");

            Assert.Equal(new[] { "OK" }, link.Comm.SendRcvAsciiMessageNrm("VOLM35", 0));
            Assert.Equal("35", link.Monitor.Values["VOLM"]);
            // An interim WAIT line does not end the call; both WAIT and the final OK are returned.
            Assert.Equal(new[] { "WAIT", "OK" }, link.Comm.SendRcvAsciiMessage("CALW1", 0));

            // SendAsciiMessage returns once the command is sent, so its reply is seen only as a
            // raised message.
            Assert.True(link.Comm.SendAsciiMessage("SRNO????"));
            link.WaitMessage(m => m == " MONITOR>SN0001234");

            link.Monitor.AsciiSilent = true;
            Assert.Equal(new[] { "Timeout" }, link.Comm.SendRcvAsciiMessageNrm("VOLM????", 300));
        }
    }

    [Fact]
    public void ExtendedAsciiCommandsCarryAndCheckTheirChecksum()
    {
        using (var link = new Link())
        {
            // The frame is a plus sign, the fields joined with commas, a trailing comma, then two
            // hex digits of checksum.
            string cmd = link.Comm.createAsciiMessageEx("1", "1", "R", "INF1", "0");
            Assert.Equal("+1,1,R,INF1,0,", cmd.Substring(0, cmd.Length - 2));
            // Because + binds tighter than &, this computes (sum of the frame's bytes + checksum)
            // & 0xFF, which must be 0. For +1,1,R,INF1,0, the bytes sum to 761, whose low byte is
            // 0xF9, so the checksum must be 0x07 and the frame ends in 07.
            Assert.Equal(0, Encoding.ASCII.GetBytes(cmd.Substring(0, cmd.Length - 2)).Sum(b => b) + Convert.ToInt32(cmd.Substring(cmd.Length - 2), 16) & 0xFF);

            link.Ascii();
            string[] one = link.Comm.SendRcvAsciiMessage(cmd, 0);
            Assert.Single(one);
            // AsciiExtRcvCmdData splits a reply line into ID, STATUS, COMMAND and PARAM, and flags
            // a bad checksum or a bad field layout.
            var rcv = new AsciiExtRcvCmdData(one[0]);
            Assert.Equal(new[] { "1", "OK", "INF1", "P55-43B" }, new[] { rcv.ID, rcv.STATUS, rcv.COMMAND, rcv.PARAM });
            Assert.False(rcv.SUM_ERROR || rcv.FRMT_ERROR);

            // This overload builds and checksums the frame itself from its fields.
            string[] wait = link.Comm.SendRcvAsciiMessageEx("2", "1", "S", "CALW", "7", 0);
            Assert.Equal(new[] { "WAIT", "OK" }, wait.Select(l => new AsciiExtRcvCmdData(l).STATUS));
            Assert.Equal("7", link.Monitor.Values["CALW"]);

            // A list reply arrives as one line per item, with NEXT on all but the last and OK on
            // the last, and the call returns them all.
            string[] list = link.Comm.SendRcvAsciiMessageEx("3", "1", "R", "ERRL", "0", 0);
            Assert.Equal(new[] { "E01", "E07", "E12" }, list.Select(l => new AsciiExtRcvCmdData(l).PARAM));
            Assert.Equal(new[] { "NEXT", "NEXT", "OK" }, list.Select(l => new AsciiExtRcvCmdData(l).STATUS));

            string[] badRequest = link.Comm.SendRcvAsciiMessageEx("+4,1,R,INF1,0,00", 0);
            Assert.Equal("CHECKSUM", new AsciiExtRcvCmdData(badRequest.Single()).PARAM);

            link.Monitor.BadExtChecksumOnce = true;
            // A reply with a wrong checksum is still returned as one line, and the parser marks it
            // with SUM_ERROR.
            string[] badReply = link.Comm.SendRcvAsciiMessageEx("5", "1", "R", "SRNO", "0", 0);
            Assert.True(new AsciiExtRcvCmdData(badReply.Single()).SUM_ERROR);

            // A line with only three fields is a layout error.
            Assert.True(new AsciiExtRcvCmdData("+1,OK,INF1").FRMT_ERROR);
        }
    }

    [Fact]
    public void BinaryLinkConnectsOnTheBinaryPortSyncAndAsync()
    {
        using (var link = new Link())
        {
            // a close straight after the connect, before the receive task may have started, and
            // connects straight after each close keep their own socket
            for (int i = 0; i < 10; i++)
            {
                // Ten rounds of connect, close and reconnect. Each reconnect must answer Test, and
                // the state must be NONE as soon as CloseSockBinary returns.
                link.Binary();
                link.Comm.CloseSockBinary();
                link.Binary();
                Assert.Equal(COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_BINARY, link.Comm.CommunicationMethod);
                Assert.True(link.Comm.Test(0));
                link.Comm.CloseSockBinary();
                Assert.Equal(CONNECTION_STATE.CONNECTION_STATE_NONE, link.Comm.ConnectionState);
            }

            string connected = null;
            link.Comm.ConnectedEvent += (s, m) => connected = m;
            // The asynchronous connect uses the binary port from the settings file's
            // TcpPortForBin, and the event reports that port.
            link.Comm.ConnectBinary();
            link.WaitState(CONNECTION_STATE.CONNECTION_STATE_CONNECTED);
            Assert.True(link.Comm.Test(0));
            Assert.Equal("127.0.0.1 : " + Link.BinaryPort, connected);
        }
    }

    [Fact]
    public void DeviceQueriesAndControlChangeTheDevice()
    {
        using (var link = new Link())
        {
            link.Binary();
            byte mode;
            Assert.True(link.Comm.GetBootMode(0, out mode));
            Assert.Equal(0x55, mode);
            Assert.True(link.Comm.SystemMemoryBootCommand(0));
            Assert.True(link.Comm.GetBootMode(0, out mode));
            Assert.Equal(0xAA, mode);
            link.WaitMessage(m => m == "BootUp Loader");
            Assert.True(link.Comm.SystemResetCommand(0));
            Assert.Equal(0x55, link.Monitor.BootMode);

            string mani;
            bool ack;
            // The manifest mode selects which string the device returns, and ack is set as well.
            Assert.True(link.Comm.GetManifestData(0, Communications.E_GET_MANIFEST_MODE.GET_MANIFEST_MODE_DISPLAY, out mani, out ack));
            Assert.Equal("MAIN=1.02;SUB=2.10", mani);
            Assert.True(ack);
            Assert.True(link.Comm.GetManifestData(0, Communications.E_GET_MANIFEST_MODE.GET_MANIFEST_MODE_OPTION, out mani, out ack));
            Assert.Equal("OPT=0.99", mani);

            Assert.True(link.Comm.SendUserCommnad(0x0102, new[] { 5, -1 }, 0));
            Assert.Equal(new[] { 0x0102, 5, -1 }, link.Monitor.UserCommands.Single());
            Assert.True(link.Comm.SetUserOperation(3, 9, 0));
            Assert.Equal(new byte[] { 3, 9 }, link.Monitor.UserOperations.Single());
            Assert.True(link.Comm.SendStartNetUpdate("127.0.0.1/firm", 0));
            Assert.Equal("127.0.0.1/firm", link.Monitor.NetUpdateServer);
            Assert.True(link.Comm.ExitBinModeCommand(4, 0));
            Assert.Equal(4, link.Monitor.ExitedBinaryMode);
        }
    }

    [Fact]
    public void NackUnknownAnswersTimeoutsAndBadFramesAreRetriedOrRefused()
    {
        using (var link = new Link())
        {
            link.Binary();
            // AddFault queues faults against one command code, here 0 for the Test call. A single
            // NACK makes Test fail and raises a tab-indented NG message.
            link.Monitor.AddFault(0, Fault.Nack);
            Assert.False(link.Comm.Test(0));
            link.WaitMessage(m => m == "\tNG");

            // An undecodable answer also fails Test, with a tab-indented unknown-response message.
            link.Monitor.AddFault(0, Fault.Garbage);
            Assert.False(link.Comm.Test(0));
            link.WaitMessage(m => m == "\tUnkown response");

            // two silent tries and one frame with a wrong checksum, then the answer
            link.Monitor.AddFault(1, Fault.Silent, Fault.BadChecksum);
            byte mode;
            // Two faults queued on code 1 still let the boot-mode read succeed, and they leave two
            // Timeout messages.
            Assert.True(link.Comm.GetBootMode(0, out mode));
            Assert.Equal(2, link.Messages.Count(m => m == "Timeout"));

            link.Monitor.AddFault(38, Fault.Nack, Fault.Silent, Fault.Garbage);
            ulong mac;
            // Code 38, the same value as 0x26 below, is the code MacAdrReadWriteCommand sends.
            // With three faults queued the command is sent three times and the call fails.
            Assert.False(link.Comm.MacAdrReadWriteCommand(false, 0, 0, out mac));
            Assert.Equal(3, link.Monitor.Received.Count(c => c == 38));

            link.Monitor.AddFault(0x26, Fault.BadChecksum, Fault.BadChecksum, Fault.BadChecksum);
            Assert.False(link.Comm.MacAdrReadWriteCommand(false, 0, 0, out mac));
            // The count is cumulative over the test: two from the boot-mode read and four more
            // from the two failed MAC reads make six.
            Assert.Equal(6, link.Messages.Count(m => m == "Timeout"));
        }
    }

    [Fact]
    public void DebugMessagesAreControlledAndTheDeviceTextIsShown()
    {
        using (var link = new Link())
        {
            link.Binary();
            Assert.True(link.Comm.DbgMsgCtrlAllCommand(true, 0));
            Assert.True(link.Monitor.DebugEnabled);
            Assert.True(link.Comm.Test(0));
            link.WaitMessage(m => m == "デバッグ: コマンド 0x00 受信");

            Assert.True(link.Comm.DbgMsgCtrlAllCommand(2, 0x12345678, true, false, 5, 0));
            Assert.Equal(new byte[] { 2, 0x78, 0x56, 0x34, 0x12, 1, 0, 5 }, link.Monitor.DebugControl);
            Assert.True(link.Comm.DbgMsgCtrlCommand(1, 0xABCDEF03, 0));
            // DbgMsgCtrlCommand stores one pattern, here 0xABCDEF03, under its index.
            Assert.Equal(0xABCDEF03u, link.Monitor.DebugPatterns[1]);
            Assert.True(link.Comm.DbgMsgCtrlAllCommand(false, 0));
            Assert.False(link.Monitor.DebugEnabled);
        }
    }

    [Fact]
    public void MacAddressWrittenIsReadBack()
    {
        using (var link = new Link())
        {
            link.Binary();
            ulong mac;
            // The 48-bit address travels in the low bits of a ulong. Reading it back returns the
            // same value and raises it as 12 hex digits with leading zeros kept.
            Assert.True(link.Comm.MacAdrReadWriteCommand(true, 0x001122334455, 0, out mac));
            Assert.Equal(0x001122334455ul, link.Monitor.MacAddress);
            Assert.True(link.Comm.MacAdrReadWriteCommand(false, 0, 0, out mac));
            Assert.Equal(0x001122334455ul, mac);
            link.WaitMessage(m => m == "MAC ADDRESS : 001122334455");
        }
    }

    [Fact]
    public void FirmwareUpdateWritesTheProgramIntoTheDevice()
    {
        using (var link = new Link())
        {
            link.Binary();
            ushort size;
            Assert.True(link.Comm.SendStartUpdateCommand(0, out size));
            // The device reports a size of 1024 when the update starts.
            Assert.Equal(1024, size);
            Assert.True(link.Comm.SendSelectUpdateDeviceCommand(2, 0));
            Assert.Equal(2, link.Monitor.SelectedDevice);
            // Each byte is i * 3 + 1 cut to 8 bits, so values wrap: i = 100 gives 301, stored as
            // 45.
            byte[] program = Enumerable.Range(0, 300).Select(i => (byte)(i * 3 + 1)).ToArray();
            Assert.True(link.Comm.SendWriteProgramCommand(0x08004000, program, 0));
            // Memory is keyed by absolute address, so the program is compared byte by byte from
            // 0x08004000.
            Assert.Equal(program, Enumerable.Range(0, 300).Select(i => link.Monitor.Memory[(uint)(0x08004000 + i)]));
            Assert.True(link.Comm.SendUnselectUpdateDeviceCommand(2, 0));
            Assert.True(link.Comm.SendEndUpdateCommand(0));
            Assert.False(link.Monitor.Updating);
            // selecting without a started update is refused by the device, three times
            Assert.False(link.Comm.SendSelectUpdateDeviceCommand(2, 0));
        }
    }

    [Fact]
    public void MemoryI2cAndEepromAreWrittenAndReadBack()
    {
        using (var link = new Link())
        {
            link.Binary();
            byte[] read;
            // The length argument 3 limits the write to the first three of the four bytes. Reading
            // five bytes from one address lower gives 0xFF, 9, 8, 7, 0xFF: unwritten memory reads
            // as 0xFF, and the fourth byte, 6, was never written.
            Assert.True(link.Comm.MemWriteCommand(0, 0x20000010, 3, 0, new byte[] { 9, 8, 7, 6 }));
            Assert.True(link.Comm.MemReadCommand(0, 0x2000000F, 5, 0, out read));
            Assert.Equal(new byte[] { 0xFF, 9, 8, 7, 0xFF }, read);

            Assert.True(link.Comm.I2cDevChkCommand(2, 0));
            // Device 2 answers the presence check and device 3 does not, so the call returns
            // false.
            Assert.False(link.Comm.I2cDevChkCommand(3, 0));
            Assert.True(link.Comm.I2cWriteCommand(1, 0xA0, 2, 0x0100, new byte[] { 0x11, 0x22 }, 0));
            Assert.True(link.Comm.I2cReadCommand(1, 0xA0, 2, 0x0100, 2, 0, out read));
            Assert.Equal(new byte[] { 0x11, 0x22 }, read);

            Assert.True(link.Comm.EepromWriteCommand(1, 2, 0x40, 3, 0, new byte[] { 1, 2, 3 }));
            Assert.True(link.Comm.EepromReadCommand(1, 2, 0x40, 3, 0, out read));
            Assert.Equal(new byte[] { 1, 2, 3 }, read);
            // The same address under id 3 reads 0xFF, so each id keeps its own contents.
            Assert.True(link.Comm.EepromReadCommand(1, 3, 0x40, 1, 0, out read));
            Assert.Equal(new byte[] { 0xFF }, read);

            EepromMapInfomation emi;
            Assert.True(link.Comm.GetEepromMapInformation(0, 2, 0, out emi));
            Assert.Equal(new uint[] { 0x08001000, 0x0200, 0x0801FFFC }, new uint[] { emi.nStartAddress, emi.nSize, emi.nSumAddress });
            // An unknown id still succeeds, reporting a start address of 0xFFFFFFFF.
            Assert.True(link.Comm.GetEepromMapInformation(0, 3, 0, out emi));
            Assert.Equal(0xFFFFFFFFu, emi.nStartAddress);
        }
    }

    [Fact]
    public void UserTablesEndWithALoneZero()
    {
        using (var link = new Link())
        {
            link.Binary();
            UserGroupDataInfo ugi;
            Assert.True(link.Comm.GetUsrGrpInf(1, 0, out ugi));
            Assert.Equal(new ushort[] { 2, 3, 4, 8, 12, 13, 1, 0 },
                new[] { ugi.nMaxIndex, ugi.nCtrlType, ugi.nCtrlSize, ugi.nGroupSize, ugi.nEepromId1, ugi.nEepromId2, ugi.nResetType, ugi.nCopyType });
            // Index 2 succeeds but yields null, which ends the group table; the data table ends
            // the same way at index 3.
            Assert.True(link.Comm.GetUsrGrpInf(2, 0, out ugi));
            Assert.Null(ugi);

            UserDataInfo udi;
            Assert.True(link.Comm.GetUsrDataInf(2, 0, out udi));
            Assert.Equal(new ushort[] { 6, 3, 1, 0 }, new[] { udi.nOffset, udi.nVarType, udi.nVarSize, udi.nCyclic });
            Assert.True(link.Comm.GetUsrDataInf(3, 0, out udi));
            Assert.Null(udi);
        }
    }

    [Fact]
    public void SystemLogIsReadInChunksAndCleared()
    {
        using (var link = new Link())
        {
            link.Binary();
            ushort size;
            Assert.True(link.Comm.StartGetLog(0, out size));
            Assert.Equal(2500, size);
            var log = new System.Collections.Generic.List<byte>();
            // For 2500 bytes the reads are 1024 bytes at 0, 1024 at 1024 and 452 at 2048.
            for (ushort off = 0; off < size; off += 1024)
            {
                byte[] chunk;
                Assert.True(link.Comm.ReadSysLogData(0, off, (ushort)Math.Min(1024, size - off), out chunk));
                log.AddRange(chunk);
            }
            Assert.Equal(link.Monitor.SysLog, log);
            byte[] none;
            // A single read of 1025 bytes, one more than the chunk size used above, is refused.
            Assert.False(link.Comm.ReadSysLogData(0, 0, 1025, out none));
            Assert.True(link.Comm.EndGetLog(0));
            Assert.True(link.Comm.ClearSysLogData(0));
            Assert.True(link.Comm.StartGetLog(0, out size));
            // After clearing, a new log read reports size 0.
            Assert.Equal(0, size);
        }
    }

    [Fact]
    public void MainEepromIsDumpedAndRestored()
    {
        using (var link = new Link())
        {
            link.Binary();
            ushort size;
            byte[] dump;
            Assert.True(link.Comm.StartGetEep(0, out size));
            Assert.Equal(1500, size);
            // Reading 500 bytes from offset 1000 of the 1500-byte dump returns its last 500 bytes.
            Assert.True(link.Comm.ReadEepRomData(0, 1000, 500, out dump));
            Assert.Equal(link.Monitor.MainEeprom.Skip(1000), dump);
            Assert.True(link.Comm.EndGetEep(0));

            Assert.True(link.Comm.StartSetEep(0, out size));
            Assert.True(link.Comm.WriteEepRomData(0, 1400, new byte[] { 1, 2, 3 }));
            // A 1023-byte write at offset 0 is refused, while the three bytes at 1400 were
            // accepted.
            Assert.False(link.Comm.WriteEepRomData(0, 0, new byte[1023]));
            Assert.True(link.Comm.EndSetEep(0));
            // The written bytes are checked after EndSetEep.
            Assert.Equal(new byte[] { 1, 2, 3 }, link.Monitor.MainEeprom.Skip(1400).Take(3));
        }
    }

    [Fact]
    public void StateAndRefusalsWhileDisconnectedOverTheOtherMethodOrAlreadyOpen()
    {
        using (var link = new Link())
        {
            Assert.False(link.Comm.Connected);
            Assert.Equal(CONNECTION_STATE.CONNECTION_STATE_NONE, link.Comm.ConnectionState);
            Assert.Equal(COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_NONE, link.Comm.CommunicationMethod);
            // Before any connect, a send fails and stores Not connected in strLastErrorMsg.
            // SendRcvAsciiMessage then returns null, not the Timeout array.
            Assert.False(link.Comm.SendAsciiMessage("INF1????"));
            Assert.Equal("Not connected", link.Comm.strLastErrorMsg);
            Assert.Null(link.Comm.SendRcvAsciiMessage("INF1????", 0));
            Assert.False(link.Comm.Test(0));
            // Test reports the same text as a raised message.
            link.WaitMessage(m => m == "Not connected");

            link.Binary();
            Assert.True(link.Comm.Connected);
            // A second connect while the link is open is refused with ALREADY_OPEN.
            Assert.Equal(CONNECTION_ERROR_STATE.CONNECTION_ERROR_ALREADY_OPEN, link.Comm.ConnectSockBinary("127.0.0.1"));
            // While connected, ShowSettingDialog returns Ignore.
            Assert.Equal(System.Windows.Forms.DialogResult.Ignore, link.Comm.ShowSettingDialog());
            // Extended ASCII over the binary link is refused, and the reason is left in
            // strLastErrorMsg.
            Assert.False(link.Comm.SendAsciiMessageEx("1", "1", "R", "INF1", "0"));
            Assert.Equal("Communication method is not supported", link.Comm.strLastErrorMsg);
            link.Comm.CloseSockBinary();
            link.WaitState(CONNECTION_STATE.CONNECTION_STATE_NONE);

            link.Ascii();
            // The reverse also fails: a binary Test over the ASCII link raises the same text.
            Assert.False(link.Comm.Test(0));
            link.WaitMessage(m => m == "Communication method is not supported");
        }
    }

    [Fact]
    public void SerialPortThatCannotBeOpenedIsAPortError()
    {
        // The extra elements turn TCP off and name a serial port that cannot be opened.
        using (var link = new Link(extraSettings: "<CanUseTcp>false</CanUseTcp><ComPort>/dev/no-such-port</ComPort><Baudrate>9600</Baudrate>"))
        {
            // Both serial connects return CONNECTION_ERROR_PORT and leave the state NONE, and both
            // closes are then called with no port open.
            Assert.Equal(CONNECTION_ERROR_STATE.CONNECTION_ERROR_PORT, link.Comm.ConnectComAscii("/dev/no-such-port", 9600));
            Assert.Equal(CONNECTION_ERROR_STATE.CONNECTION_ERROR_PORT, link.Comm.ConnectComBinary("/dev/no-such-port"));
            Assert.Equal(CONNECTION_STATE.CONNECTION_STATE_NONE, link.Comm.ConnectionState);
            link.Comm.CloseComAscii();
            link.Comm.CloseComBinary();

            string error = null;
            link.Comm.ConnectionErrorEvent += (s, m) => error = m;
            link.Comm.ConnectBinary();
            for (int i = 0; i < 100 && error == null; i++) Thread.Sleep(50);
            Assert.NotNull(error);
            Assert.False(link.Comm.Connected);
        }
    }
}

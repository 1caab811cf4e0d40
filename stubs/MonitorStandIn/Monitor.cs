// Stand-in for the display monitor that the Communication library drives (a device, not
// rebuilt). Written from what Communications, generalSockControl, CtrlRcvAsciiData,
// CtrlRcvBinData and PNSeriesMonitorSearch send and expect; every answer is computed from the
// request and this object's own state. Listens on 127.0.0.1 only:
// - ASCII TCP port: Login:/Password:/OK exchange, then CR-terminated plain and extended lines;
// - binary TCP port: frames SOH 0xAA, command, little-endian length, data, complement of the sum;
// - UDP port 5006: answers the four-byte search probe.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn
{
    /// <summary>What the stand-in does instead of a normal answer to one binary command.</summary>
    public enum Fault { None, Nack, Silent, Garbage, BadChecksum }

    public class Monitor
    {
        public const int SearchPort = 5006;
        const byte SOH = 0xAA, ACK = 0x01, NACK = 0xFE, OVER = 0x00;

        public int AsciiPort = 10008;
        public int BinaryPort = 18081;
        public string UserName = "";
        public string Password = "";
        /// <summary>Answer the search probe with the port only (the old format).</summary>
        public bool OldFormatSearchReply = false;
        public bool SupportOption = true;
        public byte SearchDataVersion = 1;
        /// <summary>When above 0, a second monitor (ASCII port one above) answers the probe this many ms later.</summary>
        public int LateMonitorDelay = 0;

        // ASCII state: plain keys ("XXXX????" reads, "XXXXvalue" writes), also used by extended lines.
        public readonly Dictionary<string, string> Values = new Dictionary<string, string>
        {
            { "INF1", "P55-43B" }, { "SRNO", "SN0001234" }, { "SERI", "P5543B" }, { "VOLM", "20" },
        };
        /// <summary>Keys whose write takes time: answered WAIT, then the result after this many ms.</summary>
        public readonly Dictionary<string, int> SlowKeys = new Dictionary<string, int> { { "CALW", 300 } };
        /// <summary>Keys that list: an extended read answers NEXT for each entry but the last.</summary>
        public readonly Dictionary<string, List<string>> Lists = new Dictionary<string, List<string>>
        {
            { "ERRL", new List<string> { "E01", "E07", "E12" } },
        };
        /// <summary>While set, plain lines get no answer.</summary>
        public bool AsciiSilent = false;
        /// <summary>The next extended answer carries a wrong checksum.</summary>
        public bool BadExtChecksumOnce = false;

        // Binary state.
        public byte BootMode = 0x55;
        public ulong MacAddress = 0x00C0FFEE0102;
        public readonly Dictionary<uint, byte> Memory = new Dictionary<uint, byte>();
        public readonly Dictionary<int, byte> Eeprom = new Dictionary<int, byte>();
        public readonly Dictionary<long, byte> I2c = new Dictionary<long, byte>();
        public readonly List<uint[]> EepromMap = new List<uint[]>
        {
            new uint[] { 0x08000000, 0x0100, 0x0800FFFC }, new uint[] { 0x08001000, 0x0200, 0x0801FFFC },
        };
        public readonly List<ushort[]> UserGroups = new List<ushort[]>
        {
            new ushort[] { 4, 1, 2, 8, 10, 11, 0, 1 }, new ushort[] { 2, 3, 4, 8, 12, 13, 1, 0 },
        };
        public readonly List<ushort[]> UserData = new List<ushort[]>
        {
            new ushort[] { 0, 1, 2, 0 }, new ushort[] { 2, 2, 4, 1 }, new ushort[] { 6, 3, 1, 0 },
        };
        public List<byte> SysLog = new List<byte>(Enumerable.Range(0, 2500).Select(i => (byte)(i * 7)));
        public byte[] MainEeprom = Enumerable.Range(0, 1500).Select(i => (byte)(i ^ 0x5A)).ToArray();
        public ushort UpdateBufferSize = 1024;
        public bool Updating = false;
        public int SelectedDevice = -1;
        public bool DebugEnabled = false;
        public readonly Dictionary<byte, uint> DebugPatterns = new Dictionary<byte, uint>();
        public byte[] DebugControl;
        public string[] Manifest = { "MAIN=1.02;SUB=2.10", "OPT=0.99" };
        public string NetUpdateServer;
        public readonly List<byte[]> UserOperations = new List<byte[]>();
        public readonly List<int[]> UserCommands = new List<int[]>();
        public int ExitedBinaryMode = -1;
        /// <summary>Faults for the next answers of a command, used up one at a time.</summary>
        public readonly Dictionary<byte, Queue<Fault>> Faults = new Dictionary<byte, Queue<Fault>>();
        /// <summary>Every binary command received, in order.</summary>
        public readonly List<byte> Received = new List<byte>();

        /// <summary>The time the device takes before it answers a request, in ms.</summary>
        public int AnswerDelay = 50;

        readonly object sync = new object();
        readonly List<IDisposable> open = new List<IDisposable>();
        TcpListener asciiListener, binaryListener;
        UdpClient udp;
        volatile bool running;

        public void Start()
        {
            running = true;
            asciiListener = new TcpListener(IPAddress.Loopback, AsciiPort);
            binaryListener = new TcpListener(IPAddress.Loopback, BinaryPort);
            foreach (TcpListener l in new[] { asciiListener, binaryListener })
            {
                l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                l.Start();
            }
            udp = new UdpClient();
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(IPAddress.Loopback, SearchPort));
            Background(() => Accept(asciiListener, ServeAscii));
            Background(() => Accept(binaryListener, ServeBinary));
            Background(ServeSearch);
        }

        public void Stop()
        {
            running = false;
            asciiListener.Stop();
            binaryListener.Stop();
            udp.Close();
            lock (open)
            {
                foreach (IDisposable d in open)
                {
                    d.Dispose();
                }
                open.Clear();
            }
        }

        public void AddFault(byte cmd, params Fault[] faults)
        {
            lock (sync)
            {
                if (!Faults.ContainsKey(cmd))
                {
                    Faults[cmd] = new Queue<Fault>();
                }
                foreach (Fault f in faults)
                {
                    Faults[cmd].Enqueue(f);
                }
            }
        }

        static void Background(ThreadStart body)
        {
            new Thread(body) { IsBackground = true }.Start();
        }

        void Accept(TcpListener listener, Action<NetworkStream> serve)
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (open)
                {
                    open.Add(client);
                }
                Background(() =>
                {
                    try
                    {
                        using (client)
                        {
                            serve(client.GetStream());
                        }
                    }
                    catch (Exception)
                    {
                        // the peer went away
                    }
                });
            }
        }

        #region search
        void ServeSearch()
        {
            while (running)
            {
                IPEndPoint from = null;
                byte[] probe;
                try
                {
                    probe = udp.Receive(ref from);
                }
                catch (Exception)
                {
                    return;
                }
                if (probe.Length != 4 || probe.Any(b => b != 0))
                {
                    continue;
                }
                List<byte> reply = new List<byte> { (byte)(AsciiPort >> 8), (byte)AsciiPort };
                if (!OldFormatSearchReply)
                {
                    byte state = 0;
                    if (Password.Length > 0 || UserName.Length > 0)
                    {
                        state |= 0x01;
                    }
                    if (SupportOption)
                    {
                        state |= 0x10;
                    }
                    reply.Add(SearchDataVersion);
                    reply.Add(state);
                    lock (sync)
                    {
                        reply.AddRange(Encoding.ASCII.GetBytes(Values["INF1"] + "\r" + Values["SRNO"] + "\r" + Values["SERI"]));
                    }
                }
                udp.Send(reply.ToArray(), reply.Count, from);
                if (LateMonitorDelay > 0)
                {
                    Thread.Sleep(LateMonitorDelay);
                    reply[0] = (byte)((AsciiPort + 1) >> 8);
                    reply[1] = (byte)(AsciiPort + 1);
                    udp.Send(reply.ToArray(), reply.Count, from);
                }
            }
        }
        #endregion

        #region ascii
        static string ReadLine(Stream s)
        {
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                int b = s.ReadByte();
                if (b < 0)
                {
                    return sb.Length > 0 ? sb.ToString() : null;
                }
                if (b == '\r')
                {
                    return sb.ToString();
                }
                if (b != '\n')
                {
                    sb.Append((char)b);
                }
            }
        }

        static void Write(Stream s, string text)
        {
            byte[] b = Encoding.ASCII.GetBytes(text);
            lock (s)
            {
                s.Write(b, 0, b.Length);
            }
        }

        void ServeAscii(NetworkStream s)
        {
            Write(s, "Login:");
            string user = ReadLine(s);
            Write(s, "Password:");
            string password = ReadLine(s);
            if (user != UserName || password != Password)
            {
                Write(s, "Login Incorrect\r\n");
                return;
            }
            Write(s, "OK\r\n");
            string line;
            while ((line = ReadLine(s)) != null)
            {
                Thread.Sleep(AnswerDelay);
                if (line.StartsWith("+"))
                {
                    AnswerExtended(s, line);
                }
                else if (line.Length > 0 && !AsciiSilent)
                {
                    AnswerPlain(s, line);
                }
            }
        }

        void AnswerPlain(Stream s, string line)
        {
            string key = line.Length >= 4 ? line.Substring(0, 4) : line;
            string arg = line.Length > 4 ? line.Substring(4) : "";
            string answer;
            lock (sync)
            {
                if (arg == "????")
                {
                    answer = Values.ContainsKey(key) ? Values[key] : "ERR";
                }
                else if (arg.Length > 0)
                {
                    Values[key] = arg;
                    answer = "OK";
                }
                else
                {
                    answer = "ERR";
                }
            }
            int delay;
            if (answer == "OK" && SlowKeys.TryGetValue(key, out delay))
            {
                Write(s, "WAIT\r");
                Thread.Sleep(delay);
            }
            Write(s, answer + "\r");
        }

        static string Checksum(string body)
        {
            byte sum = 0;
            foreach (byte b in Encoding.ASCII.GetBytes(body))
            {
                sum += b;
            }
            return string.Format("{0:X2}", (byte)(~sum + 1));
        }

        void WriteExtended(Stream s, string id, string status, string cmd, string param)
        {
            string body = string.Format("+{0},{1},{2},{3},", id, status, cmd, param);
            string cs = Checksum(body);
            if (BadExtChecksumOnce)
            {
                BadExtChecksumOnce = false;
                cs = string.Format("{0:X2}", (byte)(Convert.ToByte(cs, 16) + 1));
            }
            Write(s, body + cs + "\r");
        }

        void AnswerExtended(Stream s, string line)
        {
            // +id,resp,proc,cmd,param,cs
            string[] f = line.Substring(1).Split(',');
            if (f.Length != 6)
            {
                WriteExtended(s, "X", "ERR", "X", "FORMAT");
                return;
            }
            string id = f[0], proc = f[2].ToUpperInvariant(), cmd = f[3], param = f[4], cs = f[5];
            if (!cs.StartsWith("X", StringComparison.OrdinalIgnoreCase) && Checksum(line.Substring(0, line.Length - cs.Length)) != cs.ToUpperInvariant())
            {
                WriteExtended(s, id, "ERR", cmd, "CHECKSUM");
                return;
            }
            List<string> list = null;
            string value = null;
            lock (sync)
            {
                if (proc == "S" || proc == "1")
                {
                    Values[cmd] = param;
                    value = param;
                }
                else if (Lists.ContainsKey(cmd))
                {
                    list = new List<string>(Lists[cmd]);
                }
                else if (Values.ContainsKey(cmd))
                {
                    value = Values[cmd];
                }
            }
            int delay;
            if (list != null)
            {
                for (int i = 0; i < list.Count - 1; i++)
                {
                    WriteExtended(s, id, "NEXT", cmd, list[i]);
                    Thread.Sleep(200); // a line at a time, as the device sends them
                }
                WriteExtended(s, id, "OK", cmd, list[list.Count - 1]);
            }
            else if (value == null)
            {
                WriteExtended(s, id, "ERR", cmd, "UNKNOWN");
            }
            else
            {
                if (SlowKeys.TryGetValue(cmd, out delay))
                {
                    WriteExtended(s, id, "WAIT", cmd, value);
                    Thread.Sleep(delay);
                }
                WriteExtended(s, id, "OK", cmd, value);
            }
        }
        #endregion

        #region binary
        static void WriteFrame(Stream s, byte cmd, byte[] data, bool badSum = false)
        {
            List<byte> frame = new List<byte> { SOH, cmd, (byte)data.Length, (byte)(data.Length >> 8) };
            frame.AddRange(data);
            byte sum = 0;
            foreach (byte b in frame)
            {
                sum += b;
            }
            frame.Add((byte)(~sum + (badSum ? 1 : 0)));
            lock (s)
            {
                s.Write(frame.ToArray(), 0, frame.Count);
            }
        }

        static byte[] ReadExactly(Stream s, int count)
        {
            byte[] buf = new byte[count];
            int got = 0;
            while (got < count)
            {
                int n = s.Read(buf, got, count - got);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                got += n;
            }
            return buf;
        }

        void ServeBinary(NetworkStream s)
        {
            while (true)
            {
                if (ReadExactly(s, 1)[0] != SOH)
                {
                    continue;
                }
                byte[] head = ReadExactly(s, 3);
                int len = head[1] | (head[2] << 8);
                byte[] data = ReadExactly(s, len);
                byte sum = (byte)(SOH + head[0] + head[1] + head[2] + data.Sum(b => b) + ReadExactly(s, 1)[0]);
                if (sum != 0xFF)
                {
                    continue;
                }
                Thread.Sleep(AnswerDelay);
                Fault fault = Fault.None;
                lock (sync)
                {
                    Received.Add(head[0]);
                    Queue<Fault> q;
                    if (Faults.TryGetValue(head[0], out q) && q.Count > 0)
                    {
                        fault = q.Dequeue();
                    }
                }
                byte[] answer;
                if (fault == Fault.Nack)
                {
                    answer = new byte[] { NACK };
                }
                else if (fault == Fault.Garbage)
                {
                    answer = new byte[] { 0x42, 0x42, 0x42 };
                }
                else if (fault == Fault.Silent)
                {
                    continue;
                }
                else
                {
                    lock (sync)
                    {
                        answer = Answer(s, head[0], data);
                    }
                }
                if (DebugEnabled)
                {
                    byte[] text = Encoding.GetEncoding("Shift_JIS").GetBytes(string.Format("デバッグ: コマンド 0x{0:X2} 受信", head[0]));
                    WriteFrame(s, 0xFF, text);
                }
                WriteFrame(s, head[0], answer, fault == Fault.BadChecksum);
            }
        }

        static byte[] Ack(IEnumerable<byte> payload = null)
        {
            List<byte> a = new List<byte> { ACK };
            if (payload != null)
            {
                a.AddRange(payload);
            }
            return a.ToArray();
        }

        byte[] Answer(Stream s, byte cmd, byte[] d)
        {
            switch (cmd)
            {
                case 0: // TEST
                    return Ack();
                case 1: // BOOT MODE
                    return Ack(new[] { BootMode });
                case 2: // START UPDATE
                    Updating = true;
                    return Ack(BitConverter.GetBytes(UpdateBufferSize));
                case 3: // SELECT UPDATE DEVICE
                    if (!Updating || d.Length != 1)
                    {
                        return new[] { NACK };
                    }
                    SelectedDevice = d[0];
                    return Ack();
                case 4: // UNSELECT UPDATE DEVICE
                    if (d.Length != 1 || d[0] != SelectedDevice)
                    {
                        return new[] { NACK };
                    }
                    SelectedDevice = -1;
                    return Ack();
                case 5: // END UPDATE
                    Updating = false;
                    return Ack();
                case 6: // WRITE PROGRAM: header, then the raw data frame (payload and checksum)
                    return WriteProgram(s, d);
                case 9: // GO SYSTEM MEMORY BOOT
                    BootMode = 0xAA;
                    return Ack();
                case 11: // SYSTEM RESET
                    BootMode = 0x55;
                    DebugEnabled = false;
                    return Ack();
                case 12: // DEBUG MESSAGE CONTROL (ALL): 1-byte enable or the 8-byte form
                    if (d.Length == 1)
                    {
                        DebugEnabled = d[0] == 1;
                    }
                    else if (d.Length == 8)
                    {
                        DebugControl = d;
                    }
                    else
                    {
                        return new[] { NACK };
                    }
                    return Ack();
                case 13: // DEBUG MESSAGE CONTROL (device, pattern)
                    if (d.Length != 5 || d[0] > 2)
                    {
                        return new[] { NACK };
                    }
                    DebugPatterns[d[0]] = BitConverter.ToUInt32(d, 1);
                    return Ack();
                case 16: // MEM READ: dev, addr4, len2
                    {
                        uint adr = BitConverter.ToUInt32(d, 1);
                        int len = BitConverter.ToUInt16(d, 5);
                        return Ack(Enumerable.Range(0, len).Select(i => Get(Memory, (uint)(adr + i), (byte)0xFF)));
                    }
                case 17: // MEM WRITE: dev, addr4, data
                    {
                        uint adr = BitConverter.ToUInt32(d, 1);
                        for (int i = 5; i < d.Length; i++)
                        {
                            Memory[(uint)(adr + i - 5)] = d[i];
                        }
                        return Ack();
                    }
                case 32: // EEPROM READ: dev, kind, addr2, len2
                    {
                        int key = (d[0] << 24) | (d[1] << 16) | BitConverter.ToUInt16(d, 2);
                        int len = BitConverter.ToUInt16(d, 4);
                        return Ack(Enumerable.Range(0, len).Select(i => Get(Eeprom, key + i, (byte)0xFF)));
                    }
                case 33: // EEPROM WRITE: dev, kind, addr2, data
                    {
                        int key = (d[0] << 24) | (d[1] << 16) | BitConverter.ToUInt16(d, 2);
                        for (int i = 4; i < d.Length; i++)
                        {
                            Eeprom[key + i - 4] = d[i];
                        }
                        return Ack();
                    }
                case 34: // EEPROM MAP: dev, block (from 1); past the end the FF.. block
                    {
                        uint[] blk = d[1] >= 1 && d[1] <= EepromMap.Count ? EepromMap[d[1] - 1] : new uint[] { 0xFFFFFFFF, 0xFFFF, 0xFFFFFFFF };
                        List<byte> a = new List<byte> { d[1] };
                        a.AddRange(BitConverter.GetBytes(blk[0]));
                        a.AddRange(BitConverter.GetBytes((ushort)blk[1]));
                        a.AddRange(BitConverter.GetBytes(blk[2]));
                        return Ack(a);
                    }
                case 35: // I2C READ: port, dev, width, addr4, len2
                    {
                        uint adr = BitConverter.ToUInt32(d, 3);
                        int len = BitConverter.ToUInt16(d, 7);
                        return Ack(Enumerable.Range(0, len).Select(i => Get(I2c, I2cKey(d[0], d[1], (uint)(adr + i)), (byte)0x00)));
                    }
                case 36: // I2C WRITE: port, dev, width, addr4, data
                    {
                        uint adr = BitConverter.ToUInt32(d, 3);
                        for (int i = 7; i < d.Length; i++)
                        {
                            I2c[I2cKey(d[0], d[1], (uint)(adr + i - 7))] = d[i];
                        }
                        return Ack();
                    }
                case 37: // I2C DEVICE CHECK: port 1 or 2
                    return d.Length == 1 && (d[0] == 1 || d[0] == 2) ? Ack() : new[] { NACK };
                case 38: // MAC ADDRESS: 0 reads, 1 + six bytes (most significant first) writes
                    if (d.Length == 1 && d[0] == 0)
                    {
                        return Ack(BitConverter.GetBytes(MacAddress).Take(6).Reverse());
                    }
                    if (d.Length == 7 && d[0] == 1)
                    {
                        MacAddress = BitConverter.ToUInt64(d.Skip(1).Reverse().Concat(new byte[2]).ToArray(), 0);
                        return Ack();
                    }
                    return new[] { NACK };
                case 39: // USER GROUP INFO: index2; a lone 0x00 past the end
                    {
                        int idx = BitConverter.ToUInt16(d, 0);
                        return idx < UserGroups.Count ? Ack(UserGroups[idx].SelectMany(v => BitConverter.GetBytes(v))) : new[] { OVER };
                    }
                case 40: // USER DATA INFO: index2; a lone 0x00 past the end
                    {
                        int idx = BitConverter.ToUInt16(d, 0);
                        return idx < UserData.Count ? Ack(UserData[idx].SelectMany(v => BitConverter.GetBytes(v))) : new[] { OVER };
                    }
                case 48: // MANIFEST: 0 display, 1 option
                    return d.Length == 1 && d[0] < Manifest.Length ? Ack(Encoding.UTF8.GetBytes(Manifest[d[0]])) : new[] { NACK };
                case 49: // START NETWORK UPDATE: server address
                    if (d.Length == 0)
                    {
                        return new[] { NACK };
                    }
                    NetUpdateServer = Encoding.ASCII.GetString(d);
                    return Ack();
                case 50: // USER OPERATION: operation, code
                    if (d.Length != 2)
                    {
                        return new[] { NACK };
                    }
                    UserOperations.Add(d);
                    return Ack();
                case 64: // START GET LOG
                    return Ack(BitConverter.GetBytes((ushort)SysLog.Count));
                case 65: // READ LOG: offset2, size2
                    return ReadRange(SysLog, d);
                case 66: // END GET LOG
                case 70: // END GET EEP
                case 73: // END SET EEP
                    return Ack();
                case 67: // CLEAR LOG
                    SysLog.Clear();
                    return Ack();
                case 68: // START GET EEP
                case 71: // START SET EEP
                    return Ack(BitConverter.GetBytes((ushort)MainEeprom.Length));
                case 69: // READ EEP: offset2, size2
                    return ReadRange(MainEeprom, d);
                case 72: // WRITE EEP: offset2, data
                    {
                        int off = BitConverter.ToUInt16(d, 0);
                        if (off + d.Length - 2 > MainEeprom.Length)
                        {
                            return new[] { NACK };
                        }
                        Array.Copy(d, 2, MainEeprom, off, d.Length - 2);
                        return Ack();
                    }
                case 0xEF: // USER COMMAND: command2, parameters 4 bytes each
                    {
                        List<int> c = new List<int> { BitConverter.ToUInt16(d, 0) };
                        for (int i = 2; i + 4 <= d.Length; i += 4)
                        {
                            c.Add(BitConverter.ToInt32(d, i));
                        }
                        UserCommands.Add(c.ToArray());
                        return Ack();
                    }
                case 0xF0: // EXIT BINARY MODE: display id
                    ExitedBinaryMode = d.Length > 0 ? d[0] : 0;
                    return Ack();
                default:
                    return new[] { NACK };
            }
        }

        static long I2cKey(byte port, byte dev, uint adr)
        {
            return ((long)port << 40) | ((long)dev << 32) | adr;
        }

        static TV Get<TK, TV>(Dictionary<TK, TV> map, TK key, TV missing)
        {
            TV v;
            return map.TryGetValue(key, out v) ? v : missing;
        }

        static byte[] ReadRange(IList<byte> source, byte[] d)
        {
            int off = BitConverter.ToUInt16(d, 0);
            int len = BitConverter.ToUInt16(d, 2);
            if (off + len > source.Count)
            {
                return new[] { NACK };
            }
            return Ack(source.Skip(off).Take(len));
        }

        byte[] WriteProgram(Stream s, byte[] d)
        {
            if (d.Length != 6)
            {
                return new[] { NACK };
            }
            uint adr = BitConverter.ToUInt32(d, 0);
            int len = BitConverter.ToUInt16(d, 4);
            WriteFrame(s, 6, Ack());
            byte[] raw = ReadExactly(s, len + 1);
            byte sum = 0;
            for (int i = 0; i < len; i++)
            {
                sum += raw[i];
            }
            if ((byte)~sum != raw[len])
            {
                return new[] { NACK };
            }
            for (int i = 0; i < len; i++)
            {
                Memory[(uint)(adr + i)] = raw[i];
            }
            return Ack(BitConverter.GetBytes(adr));
        }
        #endregion
    }
}

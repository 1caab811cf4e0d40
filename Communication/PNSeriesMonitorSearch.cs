/*
 * Finds monitors on the local network by sending a UDP probe and collecting the replies. doSearch
 * starts executeSearch on a task. The task sends the probe, reads replies until the polling window
 * ends, turns each reply into a MonitorData, and keeps only those that pass the SearchCondition
 * filters. For monitors that sent a short reply, it then opens a TCP connection to read the model
 * name and serial number. A continuation stores the list in MonitorList and raises SearchEndEvent,
 * or raises CanceldSearchEvent after cancelSearch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Net.Sockets;

namespace Communication
{
    // Proc, Events define
    internal class PNSeriesMonitorSearch
    {
        #region Constants
        /// <summary>
        /// UDP port the probe goes to. The TCP port used later comes from each monitor's reply
        /// instead.
        /// </summary>
        private const int port = 5006;

        #endregion Constants

        #region Data definition


        /// <summary>
        /// Null until a search has succeeded. Only the continuation in doSearch sets it, and each
        /// later successful search replaces it.
        /// </summary>
        MonitorData[] md;

        public MonitorData[] MonitorList
        {
            get
            {
                return md;
            }
        }


        /// <summary>
        /// Filter settings, read by executeSearch on the worker thread. Set them before doSearch,
        /// because changes made during a search affect the replies not yet processed.
        /// </summary>
        byte _bDataVer;
        bool _bSupOpt;
        string _strSeriedId = "";
        /// <summary>
        /// Both are non-null only between doSearch and the end of its continuation.
        /// </summary>
        Task<SearchTaskResult> SearchTask;
        CancellationTokenSource cancelSearchTaskSouce;

        public byte SearchConditionDataVer
        {
            set
            {
                _bDataVer = value;
            }
            get
            {
                return _bDataVer;
            }
        }
        public string SearchConditionSeriesId
        {
            set
            {
                _strSeriedId = value;
            }
            get
            {
                return _strSeriedId;
            }
        }
        public bool SearchConditionSupportOpt
        {
            set
            {
                _bSupOpt = value;
            }
            get
            {
                return _bSupOpt;
            }
        }





        #endregion Data definition

        #region event handler

        public delegate void CanceldSearchEventHandler(object sender, String strMsg);
        public event CanceldSearchEventHandler CanceldSearchEvent;

        /// <summary>
        /// Called from the search task's continuation, not from the thread that called doSearch.
        /// </summary>
        protected virtual void OnCanceldSearch(String strMsg)
        {
            if (CanceldSearchEvent != null)
            {
                this.CanceldSearchEvent(this, strMsg);
            }
        }

        public delegate void SearchEndEventHandler(object sender, bool result, String strMsg);
        public event SearchEndEventHandler SearchEndEvent;
        /// <summary>
        /// result is false when the search threw or when no monitor passed the filters; strMsg then
        /// holds the reason.
        /// </summary>
        protected virtual void OnSearchEnd(bool result, String strMsg)
        {
            if (SearchEndEvent != null)
            {
                this.SearchEndEvent(this, result, strMsg);
            }
        }
        #endregion event handler

        #region function proc

        public void doSearch()
        {
            this.cancelSearchTaskSouce = new CancellationTokenSource();
            // The token stops the task before it starts, and a running executeSearch checks it
            // while it waits for replies, so a cancel ends the search as cancelled.
            SearchTask = Task<SearchTaskResult>.Factory.StartNew(new Func<SearchTaskResult>(executeSearch), cancelSearchTaskSouce.Token);

            SearchTask.ContinueWith(t =>
            {
                if (t.IsCanceled)
                {
                    OnCanceldSearch("Search is canceld.");
                }
                else
                {
                    // This branch keeps only a successful result's list, so MonitorList keeps its
                    // old value when a search fails.
                    if (t.Result.bResult)
                    {

                        md = t.Result.getMonitorList();
                        // A search that found no matching monitor is reported as a failure with
                        // this message rather than as an empty success.
                        if (md.Count() == 0)
                        {
                            t.Result.bResult = false;
                            t.Result.strMsg = "No Monitors Found.";
                        }
                    }
                    OnSearchEnd(t.Result.bResult, t.Result.strMsg);
                }
                // Clearing the source makes cancelSearch a no-op once the search has finished.
                this.cancelSearchTaskSouce = null;
                SearchTask = null;
            });
        }

        public void cancelSearch()
        {
            // Does nothing when no search is running.
            if (this.cancelSearchTaskSouce != null)
            {
                this.cancelSearchTaskSouce.Cancel();
            }
        }

        SearchTaskResult executeSearch()
        {
            SearchTaskResult tr = new SearchTaskResult();
            System.Net.Sockets.UdpClient client = null;
            try
            {

                Byte[] sendBytes = { 0, 0, 0, 0 };
                client = new UdpClient();
                // MONITOR_SEARCH_ADDRESS, when set, sends the probe to that address instead of
                // the broadcast address.
                string strSearchAddr = Environment.GetEnvironmentVariable("MONITOR_SEARCH_ADDRESS");
                IPEndPoint ep = new IPEndPoint(String.IsNullOrEmpty(strSearchAddr) ? IPAddress.Broadcast : IPAddress.Parse(strSearchAddr), port);
                Trace.WriteLine("Send Broadcast packet.");
                client.Send(sendBytes, sendBytes.Length, ep);

                Trace.WriteLine("Waiting for receive packet.");
                // Polls up to 50 times at 100 ms, so the first reply is awaited for at most about
                // 5 seconds; the replies of other monitors are read until that window ends.
                int nPoll;
                for (nPoll = 0; nPoll < 50; nPoll++)
                {
                    Thread.Sleep(100);
                    // This throws OperationCanceledException carrying the task's token, so the
                    // task ends as cancelled rather than faulted.
                    cancelSearchTaskSouce.Token.ThrowIfCancellationRequested();
                    if (client.Available > 0)
                    {
                        break;
                    }
                }

                // Receive fills this with the sender's address, which becomes the monitor's
                // IpAddrStr.
                IPEndPoint RemoteIpEndPoint = null;
                // Drains what is queued, then waits the rest of the window for later replies.
                while (client.Available > 0)
                {
                    // make data set for info
                    MonitorData data = new MonitorData()
                    {
                        PortId = 10008,
                        IsnewVerData = false,
                        IsAuthEn = false,
                        IsSelCom = false,
                        IsLocked = false,
                        IsSupOption = false,
                        ModelName = "",
                        SerialNumber = "",

                    };

                    // The defaults set above stay for short replies. For example, a 1-byte reply
                    // keeps port 10008 and IsnewVerData false, so the monitor is later queried
                    // over TCP.
                    Byte[] receiveBytes = client.Receive(ref RemoteIpEndPoint);
                    // The first two bytes are the TCP port in big-endian order, swapped for the
                    // little-endian BitConverter. Example: 0x27 0x18 gives 10008.
                    if (receiveBytes.Length >= 2)
                    {
                        Byte[] portBytes = new Byte[2];
                        portBytes[0] = receiveBytes[1];
                        portBytes[1] = receiveBytes[0];

                        data.PortId = System.BitConverter.ToUInt16(portBytes, 0);
                    }

                    // Any reply of three or more bytes counts as new-version data, and only such
                    // monitors skip the TCP query after the loop.
                    if (receiveBytes.Length >= 3)
                    {
                        data.IsnewVerData = true;
                        data.bDataVersion = receiveBytes[2];

                    }

                    // Flags and names are parsed only for data version 1. Other versions keep the
                    // default flags and names even though IsnewVerData is true.
                    if (data.bDataVersion == 1)
                    {
                        if (receiveBytes.Length >= 4)
                        {
                            byte state = receiveBytes[3];
                            // bit0 : authentication mode
                            // bit1 : serial/LAN select
                            // bit2 : lock
                            // bit3 : monitor ID
                            // bit4 : support option
                            if ((state & 0x01) == 0x01)
                                data.IsAuthEn = true;
                            if ((state & 0x02) == 0x02)
                                data.IsSelCom = true;
                            if ((state & 0x04) == 0x04)
                                data.IsLocked = true;
                            if ((state & 0x10) == 0x10)
                                data.IsSupOption = true;
                        }

                        if (receiveBytes.Length >= 5)
                        {
                            // Bytes from index 4 are ASCII fields separated by CR, with LF removed
                            // first. For example, "M1\r\nS9\r\nPN\r\n" becomes "M1\rS9\rPN\r" and
                            // splits into model M1, serial S9, series PN and a trailing empty
                            // part.
                            string asciiStr = Encoding.GetEncoding("ASCII").GetString(receiveBytes, 4, receiveBytes.Length - 4);
                            // remove char (0x0a)
                            asciiStr = asciiStr.Replace("\n", "");


                            string[] nameParams = asciiStr.Split('\r');
                            if (nameParams.Length > 0)
                            {
                                data.ModelName = nameParams[0];
                            }
                            if (nameParams.Length > 1)
                            {
                                data.SerialNumber = nameParams[1];
                            }
                            if (nameParams.Length > 2)
                            {
                                data.SeriesId = nameParams[2];
                            }
                        }



                    }

                    data.IpAddrStr = RemoteIpEndPoint.Address.ToString();
                    // A filter version of 0 accepts any version. With 1, a 2-byte reply (version
                    // 0) is dropped.
                    if ((_bDataVer == 0) || (data.bDataVersion == _bDataVer))
                    {
                        // check series id
                        if ((_strSeriedId.Length > 0) && (data.SeriesId.StartsWith(_strSeriedId, StringComparison.OrdinalIgnoreCase)))
                        {
                            if (_bSupOpt)
                            {
                                if (data.IsSupOption)
                                {
                                    tr.AddMonitorData(data);
                                }
                            }
                            else
                            {
                                tr.AddMonitorData(data);
                            }
                        }
                        else if (_strSeriedId.Length == 0)
                        {
                            if (_bSupOpt)
                            {
                                if (data.IsSupOption)
                                {
                                    tr.AddMonitorData(data);
                                }
                            }
                            else
                            {
                                tr.AddMonitorData(data);
                            }
                        }
                    }

                    // This loop shares nPoll with the first wait, so the whole search waits at
                    // most 50 polls in total. For example, if the first reply came at poll 10,
                    // later replies are awaited for up to 40 more polls, about 4 seconds.
                    while (client.Available == 0 && ++nPoll < 50)
                    {
                        Thread.Sleep(100);
                        cancelSearchTaskSouce.Token.ThrowIfCancellationRequested();
                    }
                }
                // Nulling the client keeps the finally block from closing it a second time.
                client.Close();
                client = null;
                // read LAN setting
                if (tr.getMonitorList().Count() > 0)
                {
                    // getMonitorList returns a new array holding the same MonitorData objects, so
                    // the names set below change the entries that tr keeps.
                    foreach (MonitorData data in tr.getMonitorList())
                    {
                        if (!data.IsnewVerData)
                        {
                            // try to get device and serial No
                            TcpClient lanclient = new TcpClient();
                            try
                            {
                                generalSockControl GSC = new generalSockControl();
                                lanclient.NoDelay = true;
                                lanclient.Connect(data.IpAddrStr, data.PortId);
                                // Logs in with an empty user and password before sending the two
                                // query commands.
                                GSC.login(lanclient, "", "");
                                // get device name/Serial number
                                data.ModelName = GSC.sendcommand(lanclient, "INF1????");
                                data.SerialNumber = GSC.sendcommand(lanclient, "SRNO????");
                            }
                            catch (Exception ex)
                            {
                                // Any failure in connect, login or either command leaves this text
                                // in both fields, and the monitor stays in the result.
                                data.ModelName = "Need Authentication";
                                data.SerialNumber = "Need Authentication";
                                System.Diagnostics.Trace.WriteLine(ex.Message);
                            }
                            finally
                            {
                                lanclient.Close();
                            }
                        }

                    }
                }
                tr.bResult = true;
            }
            catch (Exception ex) when (!(ex is OperationCanceledException))
            {
                // Cancellation exceptions skip this catch because of the filter and leave the
                // task, which marks it cancelled. Any other failure is returned as an unsuccessful
                // result with its message.
                tr.bResult = false;
                tr.strMsg = ex.Message;

                Trace.WriteLine(ex.Message);
            }
            finally
            {
                if (client != null)
                {
                    client.Close();
                }
            }

            return tr;
        }

        #endregion function proc
    }

    // result data
    public class MonitorData
    {
        public UInt16 PortId;
        public Byte bDataVersion;
        public bool IsnewVerData;
        public bool IsAuthEn;
        public bool IsSelCom;
        public bool IsLocked;
        public bool IsSupOption;

        /// <summary>
        /// True only when the authentication, serial/LAN select and lock flags are all clear.
        /// </summary>
        public bool IsConnectLanNormally()
        {
            if (IsAuthEn == false && IsSelCom == false && IsLocked == false)
                return true;
            else
                return false;
        }

        public string IpAddrStr = "";
        public string ModelName = "";
        public string SerialNumber = "";
        public string SeriesId = "";

    }
    public class SearchTaskResult
    {
        /// <summary>
        /// Set by executeSearch, then changed by the doSearch continuation when the list is empty.
        /// </summary>
        public bool bResult;
        public string strMsg;
        List<MonitorData> MonitorList = new List<MonitorData>();


        public void AddMonitorData(MonitorData data)
        {
            MonitorList.Add(data);
        }

        public MonitorData[] getMonitorList()
        {
            // Builds a new array on each call. Adding monitors later does not change arrays
            // already returned.
            return MonitorList.ToArray();

        }
    }
}

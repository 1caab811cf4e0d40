/*
 * Splits incoming bytes into CR-terminated ASCII lines and routes each line either to a thread
 * waiting for a command reply or to DataReceiveEvent subscribers. AddRcvData is fed one byte at a
 * time. While a wait method runs, bSend is true, and each completed line is stored in _strRcvData
 * and signalled through mre; otherwise the line is raised as an event at once. The wait methods
 * set bSend and reset mre before waiting, collect and report the lines they are woken for, then
 * clear bSend and mre. lockObj guards the byte buffer and the stored line.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Communication
{
    /// <summary>
    /// Ascii受信データ解析クラス
    /// </summary>
    public class CtrlRcvAsciiData
    {
        /// <summary>
        /// Ascii受信完了データ
        /// </summary>
        public delegate void DataReceiveEventHandler(Object sender, string strRcv);
        
        /// <summary>
        /// Holds only the most recently completed line handed to a waiter; each new CR replaces it.
        /// </summary>
        private string _strRcvData = "";

        ///共有用オブジェクト
        private object lockObj = new object();
        ///受信用Buffer(0x0dの度にストリングに変換)
        private ArrayList arData = new ArrayList();
        /// <summary>
        /// True only while a wait method runs; volatile so AddRcvData sees the change without
        /// taking the lock.
        /// </summary>
        private volatile bool bSend = false;
        ///外の人と待ち合わせに使うオブジェクト
        private ManualResetEvent mre = new ManualResetEvent(false);

        /// <summary>
        /// 受信文字列
        /// </summary>
        public string RcvString
        {
            get
            {
                return (_strRcvData);
            }
        }

        /// <summary>
        /// コマンドに対する通信リアクションでWAIT及びNEXTが返ってきた場合は一括で返答する。
        /// 波線がコマンド自体に含まれていた場合動作を保証しない。
        /// 受信を待っている場合であちらからの受信が来た場合には実行を保証しない。
        /// </summary>
        /// <param name="tmo">１回目の待ち時間(1msまとめての受信では1行受信した後にはこの時間分待つ)</param>
        /// <param name="long_tmo">WAITにて返す時間(例:Cal-wで待ち時間が約9秒までかかるものが存在するため始めの待ち時間と違う値を提供する)</param>
        /// <returns>返答文字列</returns>
        public string[] waitRcvDataEx(int tmo, int long_tmo)
        {
            List<string> stArrray = new List<string>();
            // Set before the reset and wait so that lines completed from now on go to _strRcvData
            // instead of straight to the event.
            bSend = true;
            //マニュアルリセットのリセット
            mre.Reset();

            //mreが戻ってきたら
            if (mre.WaitOne(tmo))
            {

                //lockObjを共有資源とし、複数メッセージが選手を奪い合わないように排他処理
                System.Threading.Monitor.Enter(lockObj);

                string strRet = _strRcvData;

                System.Threading.Monitor.Exit(lockObj);

                // Checks the first reply's format and checksum; its status field decides whether
                // more lines are awaited.
                AsciiExtRcvCmdData rcvData = new AsciiExtRcvCmdData(strRet);

                //チェックサムとコードエンドチェック
                if (!rcvData.SUM_ERROR && !rcvData.FRMT_ERROR)
                {
                    OnDataReceived(strRet);

                    stArrray.Add(strRet);

                    // After a WAIT status, one further line is awaited for up to long_tmo and
                    // added without parsing. If none arrives, nothing more is added and no timeout
                    // marker is appended.
                    if (rcvData.STATUS.Equals("WAIT", StringComparison.OrdinalIgnoreCase))
                    {
                        //マニュアルリセットのリセット
                        mre.Reset();

                        //mreが戻ってきたら
                        if (mre.WaitOne(long_tmo))
                        {
                            //lockObjを共有資源とし、複数メッセージが選手を奪い合わないように排他処理
                            System.Threading.Monitor.Enter(lockObj);

                            strRet = _strRcvData;

                            System.Threading.Monitor.Exit(lockObj);

                            OnDataReceived(strRet);

                            stArrray.Add(strRet);
                        }
                    }
                    else if (rcvData.STATUS.Equals("NEXT", StringComparison.OrdinalIgnoreCase))
                    {
                        // Each NEXT line is followed by another wait of up to long_tmo. The loop
                        // stops at the first status that is not NEXT, at a line failing the format
                        // or checksum test, or at a timeout, which appends Resources.TIMEOUT. For
                        // replies NEXT, NEXT, OK the result holds those three lines.
                        while (rcvData.STATUS.Equals("NEXT", StringComparison.OrdinalIgnoreCase))
                        {
                            //マニュアルリセットのリセット
                            mre.Reset();

                            //mreが戻ってきたら
                            if (mre.WaitOne(long_tmo))
                            {
                                //lockObjを共有資源とし、複数メッセージが選手を奪い合わないように排他処理
                                System.Threading.Monitor.Enter(lockObj);

                                strRet = _strRcvData;

                                System.Threading.Monitor.Exit(lockObj);

                                rcvData = new AsciiExtRcvCmdData(strRet);

                                OnDataReceived(strRet);

                                stArrray.Add(strRet);

                                if (rcvData.SUM_ERROR)
                                {
                                    break;
                                }
                                else if (rcvData.FRMT_ERROR)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                stArrray.Add(Resources.TIMEOUT);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A first line that fails parsing is still reported and returned as received,
                    // with no further waiting.
                    OnDataReceived(strRet);

                    stArrray.Add(strRet);
                }
            }
            else
            {
                // No line within tmo: the result holds only the timeout marker.
                stArrray.Add(Resources.TIMEOUT);
            }

            // Clearing bSend sends later lines back to the event path, and the final reset leaves
            // mre unsignalled for the next call.
            bSend = false;
            //mreのリセット
            mre.Reset();

            return (stArrray.ToArray());
        }

        /// <summary>
        /// 返答文字列受信待ち
        /// </summary>
        /// <param name="bMultiLine">返答が複数行のコマンドかどうか</param>
        /// <param name="tmo">1msあたりほとんど文字が入っていない場合のタイムアウト値</param>
        /// <param name="long_tmo">waitの構造が1行目の返答にあった場合の通信相手の受信終了待ち時間</param>
        /// <returns>返答文字列</returns>
        public string[] waitRcvData(bool bMultiLine, int tmo, int long_tmo)
        {
            List<string> stArrray = new List<string>();
            bSend = true;
            //マニュアルリセットのリセット
            mre.Reset();
            // In multi-line mode, every line arriving within tmo of the previous one is collected.
            // The first silence of tmo ends the wait with no timeout marker, so no reply at all
            // yields an empty array.
            if (bMultiLine)
            {
                while (mre.WaitOne(tmo))
                {
                    //lockObjを共有資源とし、複数メッセージが選手を奪い合わないように排他処理
                    System.Threading.Monitor.Enter(lockObj);

                    string strRet = _strRcvData;

                    System.Threading.Monitor.Exit(lockObj);

                    OnDataReceived(strRet);

                    stArrray.Add(strRet);
                    //mreのリセット
                    mre.Reset();
                }
            }
            else
            {
                bool bTimeOut = true;
                while (mre.WaitOne(tmo))
                {
                    //lockObjを共有資源とし、複数メッセージが選手を奪い合わないように排他処理
                    System.Threading.Monitor.Enter(lockObj);

                    string strRet = _strRcvData;

                    System.Threading.Monitor.Exit(lockObj);

                    OnDataReceived(strRet);

                    stArrray.Add(strRet);
                    // Here WAIT is recognised only as the raw, case-sensitive start of the line,
                    // unlike waitRcvDataEx, which checks the parsed status field. Each WAIT line
                    // restarts the tmo wait.
                    if(strRet.StartsWith("WAIT"))
                    {             
                        //mreのリセット
                        mre.Reset();
                    }
                    else
                    {
                        bTimeOut = false;
                        break;
                    }
                }
                // Stays true unless a non-WAIT line arrived, so a run of WAIT lines ending in
                // silence also gets the timeout marker.
                if (bTimeOut)
                {
                    stArrray.Add(Resources.TIMEOUT);
                }
            }
            bSend = false;
            //mreのリセット
            mre.Reset();

            return (stArrray.ToArray());
        }

        /// <summary>
        /// ASCII受信イベント
        /// </summary>
        public event DataReceiveEventHandler DataReceiveEvent;

        /// <summary>
        /// ＡＳＣＩＩ受信完了イベント
        /// </summary>
        /// <param name="strRcv"></param>
        protected virtual void OnDataReceived(string strRcv)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call. The handler runs on whichever thread calls this
            // method.
            DataReceiveEventHandler hander = this.DataReceiveEvent;

            if (hander != null)
            {
                hander(this, strRcv);
            }
        }

        /// <summary>
        /// データ受信が出来たときに受信用Bufferに追加
        /// </summary>
        /// <param name="bData">受信データ</param>
        public void AddRcvData(byte bData)
        {
            //文字列終端
            if (bData == 0x0A)
            {
                //何もせず
            }
            //文字列終端
            else if (bData == 0x0D)
            {
                //取得
                System.Threading.Monitor.Enter(lockObj);

                // Reached on CR; LF bytes are dropped above, so CRLF and a bare CR both end a
                // line, e.g. bytes "OK\r\n" give "OK". The bytes are decoded and the buffer
                // cleared under the lock before the line is routed.
                byte[] bRcvData = (byte[])arData.ToArray(typeof(byte));
                string strRcv = System.Text.Encoding.ASCII.GetString(bRcvData);

                arData.Clear();
                
                System.Threading.Monitor.Exit(lockObj);

                //外部からの受信の中でコマンドに対する返答かどうか
                if (bSend)
                {
                    System.Threading.Monitor.Enter(lockObj);

                    _strRcvData = strRcv;

                    System.Threading.Monitor.Exit(lockObj);

                    // Wakes the waiting method, which then reads _strRcvData.
                    mre.Set();
                }
                else//外部からの受信
                {
                    OnDataReceived(strRcv);
                }
            }
            else
            {
                System.Threading.Monitor.Enter(lockObj);

                arData.Add(bData);

                System.Threading.Monitor.Exit(lockObj);
            }

        }

        /// <summary>
        /// 受信バッファの初期化
        /// </summary>
        public void ClearRcvData()
        {
            //取得
            System.Threading.Monitor.Enter(lockObj);

            // Discards only a partly received line; _strRcvData is left as it is.
            arData.Clear();

            System.Threading.Monitor.Exit(lockObj);
        }
    }
}

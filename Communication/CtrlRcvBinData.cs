/*
 * Reassembles binary frames from single bytes and hands each frame that passes its checksum either
 * to a thread waiting for that command or to DataReceiveEvent subscribers. A frame is the start
 * byte 0xAA, a command byte, a two-byte length, that many data bytes and a sum byte, and
 * AddRcvData walks these parts with a state machine. waitRcvBinData records the expected command
 * and sets bSend, so a matching frame is stored in _rcvBinData and signalled through mre. Any
 * other valid frame is raised as an event at once. RecievedBinData carries a frame's command,
 * length, data and receive state to the caller, and lockObj guards the parser state.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

namespace Communication
{
    /// <summary>
    /// 受信バッファー
    /// </summary>
    public class RecievedBinData
    {
        private UInt16 m_nDataLen;
        /// <summary>
        /// 受信時の状態
        /// </summary>
        public enum RCVED_STATE
        {

            /// <summary>
            /// 通信できました
            /// </summary>
            E_RCVED_STATE_NORMAL = 0,
            /// <summary>
            /// 通信できませんでした
            /// </summary>
            E_RCVED_STATE_TIMEOUT = 1,
            /// <summary>
            /// チェックストアム失敗
            /// </summary>
            E_RCVED_STATE_ERROR = 2
        }
        private object lockObj = new object();

        private UInt16 m_nCmdNo;
        private byte[] m_bDataBuf;

        private RCVED_STATE m_State;

        /// <summary>
        /// Used for a timeout result; command, length and data stay at 0, 0 and null.
        /// </summary>
        public RecievedBinData(RCVED_STATE state){
            m_State = state;
        }

        /// <summary>
        /// State is left at its default value, E_RCVED_STATE_NORMAL.
        /// </summary>
        public RecievedBinData(UInt16 nCmdNo, UInt16 nDataLen, byte[] bDataBuf)
        {
            // The array is stored as given; the parser allocates a new one for each frame that has
            // data.
            m_bDataBuf = bDataBuf;
            m_nCmdNo = nCmdNo;
            m_nDataLen = nDataLen;
        }

        /// <summary>
        /// 受信データ数
        /// </summary>
        public UInt16 nDataLen
        {
            get { return m_nDataLen; }
        }

        /// <summary>
        /// 返ってきたコマンド
        /// </summary>
        public UInt16 nCmdNo
        {
            get { return m_nCmdNo; }
        }

        /// <summary>
        /// 受信データ
        /// </summary>
        public byte[] abData
        {
            get { return m_bDataBuf; }
        }

        /// <summary>
        /// 受信時の状態
        /// </summary>
        public RCVED_STATE State
        {
            get { return m_State; }
        }
    }


    /// <summary>
    /// Binary受信データ解析クラス
    /// </summary>
    public class CtrlRcvBinData
    {
        /// <summary>
        /// Binary受信完了データ
        /// </summary>
        public delegate void DataReceiveEventHandler(Object sender, RecievedBinData binData);

        /// <summary>
        /// Start-of-frame byte; bytes before it are skipped while waiting for a frame.
        /// </summary>
        private byte bSOH = 0xAA;
        /// <summary>
        /// Number of length bytes that follow the command byte.
        /// </summary>
        private byte bLengthSize = 2;

        /// <summary>
        /// Counts bytes stored so far, first for the length field and then for the data.
        /// </summary>
        private int m_nRceivingLen = 0;

        private enum E_RCV_STATE
        {
            E_RCV_SOH,
            E_RCV_CMD,
            E_RCV_LEN,
            E_RCV_DATA,
            E_RCV_SUM
        };

        ///共有用オブジェクト
        private object lockObj = new object();

        private E_RCV_STATE eRcvState = E_RCV_STATE.E_RCV_SOH;
        private int m_nMaxBufSize = 4096;

        /// <summary>
        /// Running 8-bit sum of the current frame, reset to the start byte when one is seen. A
        /// frame is valid when the sum over all of its bytes, sum byte included, is 0xFF.
        /// </summary>
        byte m_Sum = 0x00;

        byte[] m_abData;
        byte[] m_abLenData = new byte[2];

        UInt16 m_nDataLen = 0;
        UInt16 m_nCmdNo = 0;

        private RecievedBinData _rcvBinData = null;
        private volatile bool bSend = false;
        /// <summary>
        /// Only a frame with this command number is handed to the waiter.
        /// </summary>
        private volatile byte SendCmd;
        //ストップウォッチ作るよ
        private Stopwatch sw = new Stopwatch();
        //外の人と待ち合わせに使うオブジェクト
        private ManualResetEvent mre = new ManualResetEvent(false);

        /// <summary>
        /// 送信したコマンドに対するバイナリ返答を待つ
        /// </summary>
        /// <param name="cmd">返答を待つコマンド番号</param>
        /// <param name="tmo">待ち時間</param>
        /// <returns>受信データ(タイムアウト時はタイムアウト状態のデータ)</returns>
        public RecievedBinData waitRcvBinData(byte cmd, int tmo)
        {
            RecievedBinData bData = null;
            // Set before bSend and the reset so that AddRcvData compares against the right command
            // once it sees bSend.
            SendCmd = cmd;
            bSend = true;

            //マニュアルリセットのリセット
            mre.Reset();

            //mreが戻ってきたら
            if (mre.WaitOne(tmo))
            {
                //lockObjを共有資源とし、複数メッセージが選手を奪い合わないように排他処理
                System.Threading.Monitor.Enter(lockObj);

                bData = _rcvBinData;

                System.Threading.Monitor.Exit(lockObj);

                // The event is also raised for a frame delivered to the waiter, on the waiter's
                // thread, so subscribers see every valid frame once.
                OnDataReceived(bData);
            }
            else
            {
                // A timeout returns a result with state E_RCVED_STATE_TIMEOUT instead of null.
                bData = new RecievedBinData(RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT);
            }
            // Clearing bSend sends later frames back to the event path, and the reset leaves mre
            // unsignalled for the next call.
            bSend = false;
            //mreのリセット
            mre.Reset();
            return bData;
        }


        /// <summary>
        /// D級ソフトバイナリ受信イベント
        /// </summary>
        public event DataReceiveEventHandler DataReceiveEvent;

        /// <summary>
        /// Binary受信完了イベント
        /// </summary>
        /// <param name="binData"></param>
        protected virtual void OnDataReceived(RecievedBinData binData)
        {
            DataReceiveEventHandler hander = this.DataReceiveEvent;

            if (hander != null)
            {
                hander(this, binData);
            }
        }

        /// <summary>
        /// Setting a value below 4 stores 4, e.g. 2 becomes 4; larger values are stored as given,
        /// under the lock.
        /// </summary>
        public int Max_BUF_SIZE
        {
            get
            {
                return (m_nMaxBufSize);
            }
            set
            {
                //排他処理開始
                System.Threading.Monitor.Enter(lockObj);
                //--------------------------------------------------
                //値は単位バイトだこら、特に調整の必要なし
                if (value < 4)
                {
                    //最小サイズは4byte
                    m_nMaxBufSize = 4;
                }
                else
                {
                    m_nMaxBufSize = value;
                }
                //----------------------------------------------------
                //排他処理完了
                System.Threading.Monitor.Exit(lockObj);
            }
        }

        /// <summary>
        /// データ受信が出来たときに受信用Bufferに追加
        /// </summary>
        /// <param name="bData">受信データ</param>
        public void AddRcvData(byte bData)
        {
            //排他処理開始
            System.Threading.Monitor.Enter(lockObj);
            //---------------------------------------
            //--------------ここから処理にて
            try
            {
                // A gap of more than 200 ms since the previous byte abandons any partial frame and
                // returns to waiting for the start byte. The stopwatch is then restarted for the
                // next byte, and the first byte ever received sees 0 ms.
                sw.Stop();
                if (sw.ElapsedMilliseconds > 200)
                {
                    eRcvState = E_RCV_STATE.E_RCV_SOH;
                }
                sw.Reset();
                sw.Start();

                //和取得
                m_Sum += bData;

                // Every byte is added to m_Sum before this switch, the sum byte included, which is
                // why the SUM case compares the total with 0xFF. Example: command 0x01 with length
                // 0 gives 0xAA + 0x01 + 0x00 + 0x00 = 0xAB, so the sum byte must be 0x54.
                switch (eRcvState)
                {
                    case E_RCV_STATE.E_RCV_SOH:
                        // Any other byte is ignored here; it enters m_Sum but is overwritten when
                        // 0xAA arrives.
                        if (bData == bSOH)
                        {
                            //和初期化
                            m_Sum = bSOH;
                            eRcvState = E_RCV_STATE.E_RCV_CMD;
                        }
                        break;
                    case E_RCV_STATE.E_RCV_CMD:
                        //コマンド取得
                        m_nCmdNo = bData;
                        eRcvState = E_RCV_STATE.E_RCV_LEN;

                        // Restarts the counter for the two length bytes.
                        m_nRceivingLen = 0;
                        break;
                    case E_RCV_STATE.E_RCV_LEN:
                        m_abLenData[m_nRceivingLen++] = bData;
                        if (m_nRceivingLen == bLengthSize)
                        {
                            // BitConverter reads the two bytes in the host's byte order and the
                            // value is reinterpreted as unsigned. For example, bytes 0x10 0x00 on
                            // a little-endian host give 16.
                            m_nDataLen = (UInt16)BitConverter.ToInt16(m_abLenData, 0);
                            if (m_nDataLen != 0)
                            {
                                eRcvState = E_RCV_STATE.E_RCV_DATA;

                                // A new array sized to the declared length, up to 65535 bytes, is
                                // made for each frame with data.
                                m_abData = new byte[m_nDataLen];
                                m_nRceivingLen = 0;
                            }
                            else
                            {
                                // A zero length skips the data state, so the next byte is taken as
                                // the sum byte.
                                eRcvState = E_RCV_STATE.E_RCV_SUM;
                            }
                        }
                        break;
                    case E_RCV_STATE.E_RCV_DATA:
                        m_abData[m_nRceivingLen++] = bData;
                        if (m_nRceivingLen == m_nDataLen)
                        {
                            eRcvState = E_RCV_STATE.E_RCV_SUM;
                        }
                        break;
                    case E_RCV_STATE.E_RCV_SUM:
                        // On a checksum mismatch the frame is dropped without notice; either way
                        // the parser then returns to waiting for 0xAA.
                        if (m_Sum == 0xFF)
                        {
                            //受信完了でーす
                            RecievedBinData rcvData = new RecievedBinData(m_nCmdNo, m_nDataLen, m_abData);

                            // Monitor is re-entrant, so taking lockObj again inside AddRcvData's
                            // own lock succeeds.
                            if (bSend && (SendCmd == (byte)m_nCmdNo))
                            {
                                //lockObjを共有資源とし、複数メッセージが選手を奪い合わないように排他処理
                                System.Threading.Monitor.Enter(lockObj);

                                _rcvBinData = rcvData;

                                System.Threading.Monitor.Exit(lockObj);

                                mre.Set();
                            }
                            else
                            {
                                OnDataReceived(rcvData);
                            }
                        }
                        eRcvState = E_RCV_STATE.E_RCV_SOH;
                        break;
                    default:
                        // Any other state value returns the parser to its start.
                        eRcvState = E_RCV_STATE.E_RCV_SOH;
                        break;
                }
            }
            finally
            { 
            //---------------------------------------
            //排他処理完了
                System.Threading.Monitor.Exit(lockObj);
            }
        }
        /// <summary>
        /// 受信Bufferの初期化
        /// </summary>
        public void ClearData()
        {
            // If the lock is not obtained within 100 ms, nothing is reset and no error is
            // reported. m_Sum is left as is, and the next 0xAA restarts it.
            if (System.Threading.Monitor.TryEnter(lockObj,100))
            {
                try
                {
                    eRcvState = E_RCV_STATE.E_RCV_SOH;
                    m_nDataLen = 0;
                }
                finally
                {
                    System.Threading.Monitor.Exit(lockObj);                    
                }
            }
        }

    }
}

/*
 * Holds the settings for a link that runs either over TCP, with host, two ports and login, or over
 * a serial COM port with a baud rate, plus the line ending and four timeouts. Each setting is a
 * plain field behind a get/set property with no validation, so any value is accepted. The debug
 * flag is the exception: it is read-only and only its initializer and Clone assign it. Clone
 * builds a new instance and copies every field across.
 */
using System;

namespace Communication
{
    /// <summary>
    /// 通信接続設定クラス
    /// </summary>
    public class CommunicationSetting
    {
        #region "変数"
        /// <summary>Debug用通信Logを出すかどうか</summary>
        private bool _bDebugMode = false;
        /// <summary>改行コードの種類</summary>
        private NewLineCode _eNewLine;
        /// <summary>通信速度</summary>
        private uint _nBaudrate = 0;
        #endregion

        #region "プロパティ"
        /// <summary>
        /// Debug用通信Log出力状態を取得
        /// </summary>
        public bool EnableDebgMsg
        {
            // The only writes to _bDebugMode are its false initializer and the copy in Clone, so
            // this property returns false for every instance.
            get { return _bDebugMode; }
        }

        /// <summary>
        /// TCPが接続されるように設定されているか
        /// </summary>
        public bool CanUseTcp
        {
            // The field starts as true, so a new instance selects TCP until this is set to false.
            get { return _bSelTcp; }
            set { _bSelTcp = value; }
        }

        /// <summary>
        /// Eth ホスト名かIP
        /// </summary>
        public string HostName
        {
            get { return _strHost; }
            set { _strHost = value; }
        }

        /// <summary>
        /// Eth ポート
        /// </summary>
        public UInt16 TcpPort
        {
            // Defaults to 10008 for text commands; TcpPortForBin keeps a separate port, defaulting
            // to 18081, for binary traffic.
            get { return _nTcpPort; }
            set { _nTcpPort = value; }
        }

        /// <summary>
        /// Eth ポート(Binary用)
        /// </summary>
        public UInt16 TcpPortForBin
        {
            get { return _nBinTcpPort; }
            set { _nBinTcpPort = value; }
        }

        /// <summary>
        /// Eth ログイン
        /// </summary>
        public string UserName
        {
            // Both login strings start empty rather than null, so callers can concatenate or
            // compare them without a null check.
            get { return _strUserName; }
            set { _strUserName = value; }
        }

        /// <summary>
        /// Eth パスワード
        /// </summary>
        public string Password
        {
            get { return _strPassword; }
            set { _strPassword = value; }
        }

        /// <summary>
        /// COM ポート
        /// </summary>
        public string ComPort
        {
            get { return _strComPort; }
            set { _strComPort = value; }
        }

        /// <summary>
        /// COM速度
        /// </summary>
        public uint Baudrate
        {
            // Starts at 0 and is stored without a range check, so a serial setup has to set a real
            // rate.
            get { return _nBaudrate; }
            set { _nBaudrate = value; }
        }

        /// <summary>
        /// 改行コード
        /// </summary>
        public NewLineCode NewLine
        {
            // _eNewLine has no initializer, so it starts at the enum's zero value, NEW_LINE_CR.
            get { return _eNewLine; }
            set { _eNewLine = value; }
        }
        /// <summary>
        /// TimeOutms
        /// </summary>
        public uint AsciiNormalTimeOut
        {
            // All four timeout setters accept any uint, including 0, without checking it.
            get { return _nAsciiNormalTimeOut; }
            set { _nAsciiNormalTimeOut = value; }
        }
        /// <summary>
        /// TimeOutms
        /// </summary>
        public uint AsciiLongTimeOut
        {
            get { return _nAsciiLongTimeOut; }
            set { _nAsciiLongTimeOut = value; }
        }
        /// <summary>
        /// TimeOutms
        /// </summary>
        public uint BinaryNormalTimeOut
        {
            get { return _nBinaryNormalTimeOut; }
            set { _nBinaryNormalTimeOut = value; }
        }
        /// <summary>
        /// TimeOutms
        /// </summary>
        public uint BinaryLongTimeOut
        {
            get { return _nBinaryLongTimeOut; }
            set { _nBinaryLongTimeOut = value; }
        }
        #endregion

        /// <summary>
        /// 設定値を複製
        /// </summary>
        /// <returns>複製した設定</returns>
        public object Clone()
        {
            // The new instance first gets the field initializer defaults; every field is then
            // overwritten below, so none of those defaults remain in the copy.
            CommunicationSetting NewSet = new CommunicationSetting();

            NewSet._bSelTcp = this._bSelTcp;
            NewSet._bDebugMode = this._bDebugMode;

            // Strings are copied by reference, but .NET strings are immutable, so later changes to
            // either object do not affect the other.
            NewSet._strHost = this._strHost;
            NewSet._nTcpPort = this._nTcpPort;
            NewSet._nBinTcpPort = this._nBinTcpPort;
            NewSet._strUserName = this._strUserName;
            NewSet._strPassword = this._strPassword;

            NewSet._strComPort = this._strComPort;
            NewSet._nBaudrate = this._nBaudrate;

            NewSet._eNewLine = this._eNewLine;

            // Timeouts are in milliseconds; the ASCII ones default to 10000 and 30000, the binary
            // ones to 500 and 30000.
            NewSet._nAsciiNormalTimeOut = this._nAsciiNormalTimeOut;
            NewSet._nAsciiLongTimeOut = this._nAsciiLongTimeOut;
            NewSet._nBinaryNormalTimeOut = this._nBinaryNormalTimeOut;
            NewSet._nBinaryLongTimeOut = this._nBinaryLongTimeOut;

            // The result is typed as object, so callers must cast it back to CommunicationSetting.
            return (NewSet);
        }
        #region "変数"
        /// <summary>T/Cとしてみなして接続するかどうか</summary>
        private bool _bSelTcp = true;
        /// <summary>IPアドレスまたはホスト名</summary>
        private string _strHost = "";
        /// <summary>TCPポート番号</summary>
        private UInt16 _nTcpPort = 10008;
        /// <summary>TCPポート番号18081</summary>
        private UInt16 _nBinTcpPort = 18081;
        /// <summary>ログイン名</summary>
        private string _strUserName = "";
        /// <summary>パスワード</summary>
        private string _strPassword = "";
        /// <summary>AsciiNormalTimeOut</summary>
        private uint _nAsciiNormalTimeOut = 10000;
        /// <summary>AsciiLongTimeOut</summary>
        private uint _nAsciiLongTimeOut = 30000;
        /// <summary>BinaryNormalTimeOut</summary>
        private uint _nBinaryNormalTimeOut = 500;
        /// <summary>BinaryLongTimeOut</summary>
        private uint _nBinaryLongTimeOut = 30000;
        /// <summary>COMポート名COM1等</summary>
        private string _strComPort = "";
        #endregion

        #region "改行コード列挙型"
        /// <summary>
        /// Selects the line ending for commands; the serial receive parser itself splits on CR and
        /// ignores LF either way.
        /// </summary>
        public enum NewLineCode
        {
            /// <summary>
            /// As the first member it has the value 0, which is the default for a NewLineCode field
            /// that is never assigned.
            /// </summary>
            NEW_LINE_CR,
            NEW_LINE_CRLF
        }
        #endregion

    }
}

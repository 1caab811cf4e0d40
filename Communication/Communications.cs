/*
 * Connects a PC tool to a device over a TCP socket or a serial port, in either a line-based ASCII
 * mode or a framed binary mode, and runs binary commands one at a time or from scripts. The
 * connect methods, synchronous or on a background task, set eConState and eComMethod, and every
 * send checks these first. Received bytes reach ctrlAsciiDat or ctrlBinaryDat from the SerialPort
 * event or from a socket polling task. Each binary command builds its data part, sends it through
 * SendBinCommand in an SOH, command, length, data and checksum frame, and judges the reply from
 * waitRcvBinData, most of them with up to three tries. Script lines go through ExecBinCommand,
 * which finds a handler in lstBatch by name prefix, and SendBianryCommand runs a list of lines on
 * a task whose cancel source the command methods poll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using NEW_LINE = Communication.CommunicationSetting.NewLineCode;

namespace Communication
{
    // 通信コントロールクラス
    // flash書き換えのバイナリ通信プロトコルを置き換え
    // コマンド・レスポンスを送っている箇所に、リトライを追加
	public class Communications
	{
		/// <summary>
		/// Frame and reply markers. SOH_DATA is the first byte of every frame SendBinCommand
		/// builds. The first data byte of a reply is compared with ACK_DATA or NACK_DATA, and for
		/// the user group and user data queries a lone OVR_DATA byte marks the end of the list.
		/// </summary>
		const byte SOH_DATA = 0xAA;
		const byte ACK_DATA = 0x01;
		const byte NACK_DATA = 0xFE;
		const byte OVR_DATA = 0x00;

		/// <summary>
		/// Command numbers go in the second byte of each frame built by SendBinCommand. The same
		/// number is also passed to waitRcvBinData together with the timeout.
		/// </summary>
		const byte TEST_CMD = 0;
		const byte BOOT_MODE_CMD = 1;
		const byte START_UPDATE_CMD = 2;
		const byte SELECT_UPDATE_DEVICE_CMD = 3;
		const byte UNSELECT_UPDATE_DEVICE_CMD = 4;
		const byte END_UPDATE_CMD = 5;
		const byte WRITE_PROGRAM_CMD = 6;
		const byte GO_SYSTEM_BOOT_CMD = 9;
		const byte MCU_RESET_CMD = 10;
		const byte SYS_RESET_CMD = 11;
		const byte DBG_MSG_CTRL_All_CMD = 12;
		const byte DBG_MSG_CTRL_CMD = 13;
		const byte KERNEL_INFO_CMD = 14;
		const byte MEM_READ_CMD = 16;
		const byte MEM_WRITE_CMD = 17;
		const byte EEPROM_READ_CMD = 32;
		const byte EEPROM_WRITE_CMD = 33;
		const byte EEPROM_MAP_CMD = 34;
		const byte I2C_DEV_READ_CMD = 35;
		const byte I2C_DEV_WRITE_CMD = 36;
		const byte I2C_DEV_CHECK_CMD = 37;
		const byte MAC_DATA_ACCESS_CMD = 38;
		const byte GET_USR_GRP_INF_CMD = 39;
		const byte GET_USR_DAT_INF_CMD = 40;
		const byte GET_MANI_DATA_CMD = 48;
		const byte START_NET_UP_CMD = 49;
		const byte SET_USER_OPE_CMD = 50;
		const byte START_GET_LOG = 64;
		const byte READ_LOG_DATA = 65;
		const byte END_GET_LOG = 66;
		const byte CLEAR_LOG_DATA = 67;

		/// <summary>
		/// Start, transfer and end commands for the main EEPROM image. START_GET_EEP and
		/// START_SET_EEP return the image size, the data then moves in pieces, and the END command
		/// closes the session. The system log uses the same pattern with START_GET_LOG,
		/// READ_LOG_DATA and END_GET_LOG.
		/// </summary>
		const byte START_GET_EEP = 68;
		const byte READ_EEP_DATA = 69;
		const byte END_GET_EEP = 70;
		const byte START_SET_EEP = 71;
		const byte WRITE_EEP_DATA = 72;
		const byte END_SET_EEP = 73;

		/// <summary>
		/// USR_CMD is sent by SendUserCommnad for the APPSTEST script command, and END_BIN_MODE_CMD
		/// is sent by ExitBinModeCommand for EXIT.
		/// </summary>
		const byte USR_CMD = 0xEF;
		const byte END_BIN_MODE_CMD = 0xF0;

		/// <summary>
		/// Pause in milliseconds between tries in the three-try command loops. A rejected try
		/// therefore costs up to the command timeout plus 700 ms before the next one starts.
		/// </summary>
		const int waitRetryTime = 700;

        # region メンバー変数
		/// <summary>
		/// One SerialPort object is reused for every serial connection. Its settings are rewritten
		/// on each connect, and its DataReceived event is given the ASCII handler or the binary
		/// handler depending on the mode.
		/// </summary>
		SerialPort sp = new System.IO.Ports.SerialPort();		// シリアルポートクラス
		
		/// <summary>
		/// Set by the connect methods and handed to the socket receive task. The receive task's
		/// continuation disposes the stream, closes the socket and sets both fields to null when
		/// the loop ends.
		/// </summary>
		private TcpClient objSck = null;						// ソケットクラス
		private NetworkStream objStream = null;

		bool _bIsOpen = false;									// 通信中フラグ
		/// <summary>
		/// Central state read by nearly every public method: sends need CONNECTED, while connects
		/// and the setting dialogs need NONE. It is written from the calling thread, from the
		/// connection task and from task continuations.
		/// </summary>
		private CONNECTION_STATE eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;	// 通信状態フラグ
		/// <summary>
		/// Set only when a connect succeeds. ASCII send methods refuse unless it is ASCII, and
		/// binary commands refuse unless it is BINARY.
		/// </summary>
		private COMMUNICATION_METHOD eComMethod = COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_NONE;	//通信方式

		/// <summary>
		/// Settings used by both connection paths and for the default timeouts. The connect methods
		/// overwrite host, port, COM port and baud rate with their arguments, and SETTIMEOUT
		/// changes the binary timeouts in place, so a later SaveCommunicationSetting writes those
		/// values too.
		/// </summary>
		private CommunicationSetting _cmcst = new CommunicationSetting();				// 通信設定情報

		/// <summary>
		/// Last error text, exposed through strLastErrorMsg. It is only assigned on failures, so
		/// after a later success it still holds the previous error.
		/// </summary>
		private string errorMsg = "";

		/// <summary>
		/// Collects bytes received in ASCII mode, fed by the serial handler or by the socket task.
		/// SendRcvAsciiMessageNrm clears it before sending, and both SendRcv paths then wait on it
		/// for the reply.
		/// </summary>
		private CtrlRcvAsciiData ctrlAsciiDat = new CtrlRcvAsciiData();
		# endregion

		# region イベント登録
		public event ErrorEventHandler ErrorEvent;						// エラーイベント
		/// <summary>
		/// MessageEvent and LogEvent start with an empty handler, so OnMessage and OnOutputLog can
		/// raise them with no subscriber. The other events stay null until a handler is added, and
		/// their On methods check for that.
		/// </summary>
		public event MessageEventHandler MessageEvent = (string name) => { };			// メッセージイベント
		public event OutputLogEventHandler LogEvent = (string name) => { };			// メッセージイベント
		public event ConnectedEventHandler ConnectedEvent;				// 接続完了
		public event ConnectionCancelHandler ConnectionCancelEvent;		// 接続キャンセル
		public event ConnectionErrorEventHandler ConnectionErrorEvent;	// 接続エラー
		public event ConnectionClosedEventHandler ConnectionClosedEvent;// 接続終了
		public event CommandSendEndEventHandler CommandSendEndEvent;	// コマンド送信終了
		public event DataReceivedEventHandler DataReceivedEvent;		// データ受信
		#endregion

        # region 非同期接続
		/// <summary>
		/// Background connect started by ConnectAscii or ConnectBinary. cancelConnectionSouce is
		/// created with it, read by TaskConnectionExecute and ConnectionCancel, and disposed and
		/// set to null by the continuation.
		/// </summary>
		private Task<ConnectionTaskResult> Connectiontask = null;
		private CancellationTokenSource cancelConnectionSouce = null;
		#endregion

		# region データ受信
		/// <summary>
		/// Socket polling task. SockReceiveTask ends up holding the continuation rather than the
		/// loop itself, so waiting on it also waits for the socket clean-up.
		/// </summary>
		private Task<SockReceiveTaskResult> SockReceiveTask = null;
		private CancellationTokenSource cancelSockReceiveSource = null;
       # endregion

		# region バッチファイルデータ
		/// <summary>
		/// Script command table built by LoadBinBatchData in both constructors. ExecBinCommand
		/// searches it in order, so the order of entries decides which handler gets a line.
		/// </summary>
		public List<BatchCmdData> lstBatch = null;					// コマンド一覧
		/// <summary>
		/// Non-null only while a command list runs. SendBianryCommand refuses a second list while
		/// it is set, and the command methods check its cancel source after each send.
		/// </summary>
		private Task<SendBinaryCmdTaskResult> SendBinaryCmdTask = null;
		private CancellationTokenSource cancelSendBinaryCmdTaskSouce = null;
		/// <summary>
		/// Folder that relative paths in script commands are resolved against. BATCH sets it to the
		/// running script's folder and puts the caller's value back when that script ends, so
		/// nested BATCH files resolve against their own folder.
		/// </summary>
		private string _strCurrentScriptPath = "";
        # endregion

		#region バイナリコマンド応答受信データ
		/// <summary>
		/// Collects binary reply bytes. SendBinCommand clears it right before each send,
		/// waitRcvBinData reads the reply from it, and its DataReceiveEvent goes to
		/// OnBinDataReceived while a binary link is open.
		/// </summary>
		private CtrlRcvBinData ctrlBinaryDat = new CtrlRcvBinData();
		#endregion

        # region ロック
        private object rcvDtLock = new object();			// 非同期受信時ロック
        #endregion

        # region パス操作

        /// <summary>
        /// Shell path helpers used to resolve script paths. PathCombine writes the joined path into
        /// the StringBuilder and returns IntPtr.Zero on failure, which the callers turn into an
        /// exception with INVALID_BATCH_FILE_PATH.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
        static extern IntPtr PathCombine([OutAttribute()] System.Text.StringBuilder lpszDest, String lpszDir, String lpszFile);

        /// <summary>
        /// True for a path with no drive or share root, so 'sub\run.txt' is joined to the script
        /// folder while 'C:\tool\run.txt' is used as given.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
        static extern Boolean PathIsRelative([InAttribute()] String lpszPath);
        # endregion

		#region 列挙型
		/// <summary>
		/// The chosen value is sent as the single data byte of GET_MANI_DATA_CMD by
		/// GetManifestData, so the numbering must match what the device expects.
		/// </summary>
		public enum E_GET_MANIFEST_MODE
		{
			GET_MANIFEST_MODE_DISPLAY = 0,
			GET_MANIFEST_MODE_OPTION,
			NUM_OF_GET_MANIFEST_MODE
		};
		#endregion

		#region コンストラクタ群
		// コンストラクタ
		public Communications(string strPath)
		{
			// Settings are loaded first. If the file is missing the default CommunicationSetting
			// stays in place, and if it exists but does not deserialize the exception leaves the
			// constructor.
			this.LoadCommunicationSetting(strPath);
			this.LoadBinBatchData();
		}
		public Communications()
		{
			// Keeps the default settings; only the script command table is built.
			this.LoadBinBatchData();
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// 通信状態フラグ 取得
		/// </summary>
		public Boolean Connected
		{
			// True only in CONNECTED; CONNECTING, CANCELING and CLOSEING all read as not
			// connected.
			get { return this.eConState == CONNECTION_STATE.CONNECTION_STATE_CONNECTED; }
		}

		public CONNECTION_STATE ConnectionState
		{
			get { return this.eConState; }
		}

		/// <summary>
		/// 通信メソッド 取得
		/// </summary>
		public COMMUNICATION_METHOD CommunicationMethod
		{
			get { return this.eComMethod; }
		}

		public Boolean ConnectionModeIsLan
		{
			// Reports the transport of the last connect attempt or of the loaded settings, because
			// every connect method stores CanUseTcp before it tries to open anything.
			get { return this._cmcst.CanUseTcp; }
		}

		/// <summary>
		/// Host名 取得
		/// </summary>
		public string Host
		{
			get { return this._cmcst.HostName; }
		}

		/// <summary>
		/// ポート番号 取得
		/// </summary>
		public ushort TcpPort
		{
			get { return this._cmcst.TcpPort; }
		}

		/// <summary>
		/// ポート番号 取得
		/// </summary>
		public string PortName
		{
			get { return this._cmcst.ComPort; }
		}
		/// <summary>
		/// ボーレート 取得
		/// </summary>
		public UInt32 Baudrate
		{
			get { return this._cmcst.Baudrate; }
		}

		/// <summary>
		/// 最終エラーメッセージ 取得
		/// </summary>
		public string strLastErrorMsg
		{
			get { return this.errorMsg; }
		}
		#endregion

		#region 各種イベント設定
		/// <summary>
		/// Main channel for progress and error text from commands and scripts. Handlers are called
		/// on whatever thread raises it, which includes the command task, the connect task and the
		/// receive threads.
		/// </summary>
		protected virtual void OnMessage(string strMsg)
		{
			if( this.MessageEvent != null )
			{
				this.MessageEvent(strMsg);
			}
		}

		/// <summary>
		/// Used for exception text and, through LogOutputSelect, for command results when bSilent
		/// is true.
		/// </summary>
		protected virtual void OnOutputLog(string strMsg)
		{
			if(this.LogEvent != null)
			{
				this.LogEvent(strMsg);
			}
		}

		/// <summary>
		/// Raised from the connect continuation with the text the task built, such as 'host : port'
		/// for TCP or 'COM port : rate bps' for serial.
		/// </summary>
		protected virtual void OnConnected(string strMsg)
		{
			if ( this.ConnectedEvent != null)
			{
				this.ConnectedEvent(this, strMsg);
			}
		}

		protected virtual void OnConnectionCancel(string strMsg)
		{
			if ( this.ConnectionCancelEvent != null )
			{
				this.ConnectionCancelEvent(this, strMsg);
			}
		}

		protected virtual void OnConnectionError(string strMsg)
		{
			if ( this.ConnectionErrorEvent != null )
			{
				this.ConnectionErrorEvent(this, strMsg);
			}
		}

		protected virtual void OnConnectionClosed(string strMsg)
		{
			if ( this.ConnectionClosedEvent != null)
			{
				this.ConnectionClosedEvent(this, strMsg);
			}
		}

		/// <summary>
		/// Raised once for each SendBianryCommand call, with SUCCESS, CANCELLED, an error text, or
		/// the reason the list was refused.
		/// </summary>
		protected virtual void OnCommandSendEnd(string Msg)
		{
			if ( this.CommandSendEndEvent != null )
			{
				this.CommandSendEndEvent(this, Msg);
			}
		}
		#endregion

		#region イベントデレゲート
		/// <summary>
		///  エラー表示イベントデレゲート
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="errMsg"></param>
		public delegate void ErrorEventHandler(object sender, string errMsg);

		/// <summary>
		/// メッセージ用イベントデレゲート
		/// </summary>
		/// <param name="Msg"></param>
		public delegate void MessageEventHandler(string Msg);

		/// <summary>
		/// メッセージ用イベントデレゲート
		/// </summary>
		/// <param name="Msg"></param>
		public delegate void OutputLogEventHandler(string Msg);

		/// <summary>
		/// 接続完了イベントデレゲート
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="Msg"></param>
		public delegate void ConnectedEventHandler(object sender, string Msg);

		/// <summary>
		/// 接続キャンセル用イベントデレゲート
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="Msg"></param>
		public delegate void ConnectionCancelHandler(object sender, string Msg);

		/// <summary>
		/// 接続エラー用イベントデレゲート
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="strMsg"></param>
		public delegate void ConnectionErrorEventHandler(object sender, string strMsg);

		/// <summary>
		/// 接続終了用イベントデレゲート
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="errMsg"></param>
		public delegate void ConnectionClosedEventHandler(object sender, string errMsg);

		/// <summary>
		/// コマンド送信終了用イベントデレゲート
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="Msg"></param>
		public delegate void CommandSendEndEventHandler(object sender, string Msg);

		/// <summary>
		/// データ受信デレゲート
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="errMsg"></param>
		public delegate void DataReceivedEventHandler(object sender, string errMsg);
		#endregion

		#region 初期化

		/// <summary>
		/// 通信設定ロード
		/// </summary>
		/// <param name="strPath"></param>
		private void LoadCommunicationSetting(string strPath)
		{

			// A missing file is not an error: the current settings stay as they are.
			if (File.Exists(strPath) == true)
			{
				//ファイルを開く
				XmlSerializer serializer = new XmlSerializer(typeof(CommunicationSetting));

				// Read as UTF-8 without a byte order mark, the same encoding
				// SaveCommunicationSetting writes.
				using ( StreamReader sr = new System.IO.StreamReader(strPath, new System.Text.UTF8Encoding(false)) )
				{
					this._cmcst = (CommunicationSetting)serializer.Deserialize( sr );
				}
			}
		}

		/// <summary>
		/// 通信設定セーブ
		/// </summary>
		/// <param name="strPath"></param>
		public void SaveCommunicationSetting(string strPath)
		{
			//ファイルを開く
			XmlSerializer serializer = new XmlSerializer(typeof(CommunicationSetting));

			// The false argument overwrites any existing file instead of appending to it.
			using (System.IO.StreamWriter w = new StreamWriter(strPath, false, new UTF8Encoding(false)))
			{
					serializer.Serialize(w, this._cmcst);
			}
		}
		#endregion

		/// <summary>
		/// 通信設定表示
		/// </summary>
		/// <returns></returns>
		public DialogResult ShowSettingDialog()
		{
			DialogResult rslt = DialogResult.Ignore;

			// Settings can only change while fully disconnected. In any other state no dialog
			// opens and Ignore is returned, so callers can tell a refused call from a cancelled
			// dialog.
			if ( this.eConState == CONNECTION_STATE.CONNECTION_STATE_NONE )
			{
				SettingForm frm = new SettingForm(this._cmcst);
				rslt = frm.ShowDialog();

				if ( rslt == DialogResult.OK )
				{
					// The dialog's copy replaces the settings only on OK; Cancel leaves the
					// current settings untouched.
					this._cmcst = frm.Setting;
				}
			}
			return rslt;
		}


		/// <summary>
		/// 通信方式設定
		/// </summary>
		/// <returns></returns>
		public DialogResult ShowMethodSettingDialog()
		{
			DialogResult rslt = DialogResult.Ignore;

			// Same rule as ShowSettingDialog: the method dialog opens only in NONE and replaces
			// the settings only on OK.
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_NONE)
			{
				MethodSettingForm frm = new MethodSettingForm(this._cmcst);
				rslt = frm.ShowDialog();

				if (rslt == DialogResult.OK)
				{
					this._cmcst = frm.SettingData;
				}
			}
			return rslt;
		}


		#region 通信処理
		/// <summary>
		/// ASCIIコマンドかどうか判断 frmMainのメンバ関数をコピー
		/// </summary>
		/// <param name="strCommnad"></param>
		/// <returns></returns>
		private bool IsAsciiCommandEx(string strCommnad)
		{
			try
			{
				// Extended ASCII command form: '+', an id of 1 to 3 digits or X, a 0 or 1 flag,
				// one of 0 1 2 3 R S C, a name of letters, digits or '*', a printable parameter
				// field, and two hex digits or X or XX, all separated by commas. The name and the
				// parameter may not end in a backslash. For example '+1,0,R,ABC,xyz,1F' matches
				// and takes the Ex path.
				Regex r = new System.Text.RegularExpressions.Regex
							(@"^[+](\d{1,3}|X|x),([01]),([0123RSCrsc]),([A-Za-z0-9*]+)(?<!\\),([!-~]+)(?<!\\),([A-Fa-f0-9]{2}|X{1,2}|x{1,2})$",
							RegexOptions.IgnoreCase | RegexOptions.Singleline);
				// The pattern is rebuilt on every call. Any exception is logged, stored in
				// errorMsg and treated as no match, so the text is then sent as a plain line.
				return r.IsMatch(strCommnad);
			}
			catch (Exception exc)
			{
				OnOutputLog(exc.Message);
				errorMsg = exc.Message;
				return false;
			}
		}

		/// <summary>
		/// Sends one line exactly as given and reports only whether it went out. The reply arrives
		/// later through ctrlAsciiDat and OnAsciiDataReceived.
		/// </summary>
		public bool SendAsciiMessageNrm(string cmd)
		{
			bool bRtn = false;

			// コネクションチェック
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_CONNECTED)
			{
				// コミュニケーションメソッドチェック
				if (this.eComMethod == COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII)
				{
					// The line is echoed before the write here, while the Ex variants echo after
					// it.
					OnMessage(Resources.COMM_DIRECTION_SEND + cmd);
					if (this._cmcst.CanUseTcp == true)
					{
						string strWorkData = cmd;
						// Over TCP the terminator is added by hand: CR for NEW_LINE_CR and CR LF
						// for any other setting. Encoding.ASCII turns characters outside ASCII
						// into '?'.
						if (_cmcst.NewLine == NEW_LINE.NEW_LINE_CR)
						{
							strWorkData = strWorkData + "\x0d";
						}
						else
						{
							strWorkData = strWorkData + "\x0d\x0a";
						}
						byte[] arMsg = Encoding.ASCII.GetBytes(strWorkData);

						SockWrite(arMsg, 0, arMsg.Length);
					}
					else
					{
						// On serial, WriteLine appends sp.NewLine, which the serial connect code
						// sets from the same NewLine setting.
						sp.WriteLine(cmd);
					}

					bRtn = true;
				}
				else
				{
					OnMessage(Resources.ERROR_COMM_METHOD);
					errorMsg = Resources.ERROR_COMM_METHOD;
				}
			}
			else
			{
				OnMessage(Resources.ERROR_NOT_CONNECTED);
				errorMsg = Resources.ERROR_NOT_CONNECTED;
			}

			return bRtn;
		}

		public string[] SendRcvAsciiMessageNrm(string cmd, int tmo)
		{
			// Returns null when the send is refused; otherwise it returns whatever waitRcvData
			// gives back.
			string[] strRet = null;
			// A tmo of 0 means the configured normal ASCII timeout. The long ASCII timeout is
			// always passed as well.
			if (tmo == 0)
			{
				tmo = (int)_cmcst.AsciiNormalTimeOut;
			}

			// Cleared before the send, so bytes left over from earlier traffic are not taken as
			// this command's reply.
			this.ctrlAsciiDat.ClearRcvData();
			if (SendAsciiMessageNrm(cmd) == true)
			{
				// 応答否定待機
				strRet = this.ctrlAsciiDat.waitRcvData(false, tmo, (int)_cmcst.AsciiLongTimeOut);
			}
			return strRet;
		}

		/// <summary>
		/// Routes by form. Text matching the extended pattern goes to SendAsciiMessageEx and all
		/// other text to SendAsciiMessageNrm. Both write the text unchanged, and the paths differ
		/// in when the echo is shown and in which wait SendRcvAsciiMessage uses.
		/// </summary>
		public bool SendAsciiMessage(string cmd)
		{
			if (IsAsciiCommandEx(cmd))
			{
				return SendAsciiMessageEx(cmd);
			}
			else
			{
				return SendAsciiMessageNrm(cmd);
			}
		}

		/// <summary>
		/// Extended commands wait with waitRcvDataEx and plain lines with waitRcvData; a tmo of 0
		/// selects the normal ASCII timeout in both paths.
		/// </summary>
		public string[] SendRcvAsciiMessage(string cmd, int tmo)
		{
			if ( IsAsciiCommandEx(cmd) )
			{
				return SendRcvAsciiMessageEx(cmd, tmo);
			}
			else
			{
				return SendRcvAsciiMessageNrm(cmd, tmo);
			}
		}


		/// <summary>
		/// Same write as SendAsciiMessageNrm. The echo is shown only after the write has returned.
		/// </summary>
		public bool SendAsciiMessageEx(string cmd)
		{
			bool bRtn = false;

			// コネクションチェック
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_CONNECTED)
			{
				// コミュニケーションメソッドチェック
				if (this.eComMethod == COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII)
				{
					if (this._cmcst.CanUseTcp == true)
					{

						string strWorkData = cmd;
						if (_cmcst.NewLine == NEW_LINE.NEW_LINE_CR)
						{
							strWorkData = strWorkData + "\x0d";
						}
						else
						{
							strWorkData = strWorkData + "\x0d\x0a";
						}
						byte[] arMsg = Encoding.ASCII.GetBytes(strWorkData);

						SockWrite(arMsg, 0, arMsg.Length);
					}
					else
					{
						sp.WriteLine(cmd);
					}
					
					OnMessage(Resources.COMM_DIRECTION_SEND + cmd);
					bRtn = true;
				}
				else
				{
					OnMessage(Resources.ERROR_COMM_METHOD);
					errorMsg = Resources.ERROR_COMM_METHOD;
				}
			}
			else
			{
				OnMessage(Resources.ERROR_NOT_CONNECTED);
				errorMsg = Resources.ERROR_NOT_CONNECTED;
			}

			return bRtn;
		}

		/// <summary>
		/// Builds the extended command text from its five parts without sending it, so a caller can
		/// show or edit the line first.
		/// </summary>
		public string createAsciiMessageEx(string id, string resp, string proc, string cmd, string param)
		{
			AsciiExtCmdData asciiExtCmdData = new AsciiExtCmdData(id, resp, proc, cmd, param);

			return asciiExtCmdData.getSendData();
		}


		/// <summary>
		/// Builds the line with AsciiExtCmdData and then writes it the same way as
		/// SendAsciiMessageEx(string). The echoed text has no terminator.
		/// </summary>
		public bool SendAsciiMessageEx(string id, string resp, string proc, string cmd, string param)
		{
			bool bRtn = false;
			// コネクションチェック
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_CONNECTED)
			{
				// コミュニケーションメソッドチェック
				if (this.eComMethod == COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII)
				{
					AsciiExtCmdData asciiExtCmdData = new AsciiExtCmdData(id, resp, proc, cmd, param);

					string strWorkData = asciiExtCmdData.getSendData();

					if (this._cmcst.CanUseTcp == true)
					{
						string strSendData = strWorkData;

						if (_cmcst.NewLine == NEW_LINE.NEW_LINE_CR)
						{
							strSendData = strSendData + "\x0d";
						}
						else
						{
							strSendData = strSendData + "\x0d\x0a";
						}
						byte[] arMsg = Encoding.ASCII.GetBytes(strSendData);

						SockWrite(arMsg, 0, arMsg.Length);
					}
					else
					{
						sp.WriteLine(strWorkData);
					}

					OnMessage(Resources.COMM_DIRECTION_SEND + strWorkData);
					bRtn = true;
				}
				else
				{
					OnMessage(Resources.ERROR_COMM_METHOD);
					errorMsg = Resources.ERROR_COMM_METHOD;
				}
			}
			else
			{
				OnMessage(Resources.ERROR_NOT_CONNECTED);
				errorMsg = Resources.ERROR_NOT_CONNECTED;
			}
			return bRtn;
		}

		/// <summary>
		/// Unlike SendRcvAsciiMessageNrm, this does not clear ctrlAsciiDat before sending, and the
		/// default timeout is applied only after the send has succeeded.
		/// </summary>
		public string[] SendRcvAsciiMessageEx(string id, string resp, string proc, string cmd, string param, int tmo)
		{
			string[] strRtn = null;
			if ( SendAsciiMessageEx(id, resp, proc, cmd, param) == true )
			{
				if (tmo == 0)
				{
					tmo = (int)_cmcst.AsciiNormalTimeOut;
				}

				strRtn = this.ctrlAsciiDat.waitRcvDataEx(tmo, (int)_cmcst.AsciiLongTimeOut);
			}
			return strRtn;
		}

		/// <summary>
		/// Same as the overload above, for a line the caller has already assembled.
		/// </summary>
		public string[] SendRcvAsciiMessageEx(string cmd, int tmo)
		{
			string[] strRtn = null;
			if ( SendAsciiMessageEx(cmd) == true )
			{
				if (tmo == 0)
				{
					tmo = (int)_cmcst.AsciiNormalTimeOut;
				}

				strRtn = this.ctrlAsciiDat.waitRcvDataEx(tmo, (int)_cmcst.AsciiLongTimeOut);
			}
			return strRtn;
		}

		/// <summary>
		/// ソケット送信処理
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="offset"></param>
		/// <param name="size"></param>
		private void SockWrite(byte[] buffer, int offset, int size)
		{
			// Any write failure is taken as a lost link: the message is shown, errorMsg is set and
			// ConnectionClose runs. The exception does not reach the caller.
			try
			{
				objStream.Write(buffer, offset, size);
			}
			catch (Exception exc)
			{
				// 切断が検知されていない自爆
				OnMessage(exc.Message);
				errorMsg = exc.Message;
				ConnectionClose();
			}
		}

		#endregion

		#region 接続終了処理

		/// <summary>
		/// 接続終了処理
		/// </summary>
		public void ConnectionClose()
		{
			// Acts only in CONNECTED. For TCP it cancels the receive task and waits for both the
			// loop and its clean-up continuation, which sets NONE and closes the socket. For
			// serial it closes the port here.
			if ( this.eConState == CONNECTION_STATE.CONNECTION_STATE_CONNECTED )
			{
				if (this._cmcst.CanUseTcp == true)
				{
					if (this.cancelSockReceiveSource != null)
					{
						cancelSockReceiveSource.Cancel();
						// Blocking wait. The receive loop checks the cancel flag after each byte
						// or each 100 ms idle sleep, so this returns shortly after the cancel plus
						// the clean-up.
						SockReceiveTask.Wait();
						OnConnectionClosed(Resources.DISCONNECTED);

						// Both collector handlers are removed, because this path does not record
						// which mode was connected.
						this.ctrlBinaryDat.DataReceiveEvent -= OnBinDataReceived;
						this.ctrlAsciiDat.DataReceiveEvent -= OnAsciiDataReceived;
					}

				}
				else
				{
					if (sp.IsOpen == true)
					{
						sp.Close();
						// The serial branch sets NONE itself; the TCP branch relies on the receive
						// continuation for that.
						this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;
					}

					this.ctrlAsciiDat.DataReceiveEvent -= OnAsciiDataReceived;
					this.ctrlBinaryDat.DataReceiveEvent -= OnBinDataReceived;

					this.sp.DataReceived -= serialPort_AsciiDataReceived;
					this.sp.DataReceived -= serialPort_BinaryDataReceived;

					OnConnectionClosed(Resources.DISCONNECTED);
				}
			}
		}

		/// <summary>
		/// 接続キャンセル処理
		/// </summary>
		public void ConnectionCancel()
		{
			// Only a connect in progress can be cancelled. The continuation in ConnectAscii reads
			// CANCELING to raise the cancel event rather than the close event.
			if (this.cancelConnectionSouce != null)
			{
				cancelConnectionSouce.Cancel();

				this.eConState = CONNECTION_STATE.CONNECTION_STATE_CANCELING;
			}
		}
		#endregion

		#region 変数受信関数

		/// <summary>
		/// ASCII読み取りデータ受信
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="strMsg"></param>
		public void OnAsciiDataReceived(object sender, string strMsg)
		{
			// Hooked to ctrlAsciiDat.DataReceiveEvent while an ASCII link is open, so each
			// received message is shown with the receive prefix.
			OnMessage(Resources.COMM_DIRECTION_RCV + strMsg);
		}

		#endregion

		#region TCP接続

		/// <summary>
		/// TCP接続 バイナリ通信
		/// </summary>
		/// <param name="Host"></param>
		public CONNECTION_ERROR_STATE ConnectSockBinary(string Host)
		{
			// Synchronous TCP connect for binary mode to TcpPortForBin; the caller is blocked
			// during the connect. The receive task starts before the state becomes CONNECTED.
			CONNECTION_ERROR_STATE eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_NONE;
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_NONE)
			{
				this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTING;
				// CanUseTcp and the host are stored before connecting, so later sends take the
				// socket path and the settings keep this host even if the connect fails.
				_cmcst.CanUseTcp = true;
				_cmcst.HostName = Host;

				this.objSck = new System.Net.Sockets.TcpClient();
				try
				{
					this.objSck.Connect(_cmcst.HostName, _cmcst.TcpPortForBin);
					this.objStream = objSck.GetStream();

					// Started before the event is hooked and before CONNECTED is set. Bytes that
					// arrive in between still go into ctrlBinaryDat.
					StartSockReceiveTask(COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_BINARY);

					this.ctrlBinaryDat.DataReceiveEvent += OnBinDataReceived;

					this.eComMethod = COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_BINARY;
					this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTED;
				}
				catch (Exception exc)
				{
					// Any failure resets the state to NONE so a new attempt is allowed, and it is
					// reported as CONNECTION_ERROR_PORT whether the connect or the stream failed.
					if (this.objStream != null)
					{
						this.objStream.Dispose();
						this.objStream = null;
					}

					this.objSck.Close();
					this.objSck = null;

					OnOutputLog(exc.Message);
					errorMsg = exc.Message;
					eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_PORT;

					this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;

					OnMessage(String.Format("\tDETECT ERROR : {0}", exc.Message));
				}
			}
			else
			{
				eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_ALREADY_OPEN;
			}
			return eRet;
		}

		/// <summary>
		/// TCP接続終了
		/// </summary>
		public void CloseSockBinary()
		{
			// Sets NONE first and then stops the receive task. The task's continuation closes the
			// socket and the stream.
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_CONNECTED)
			{
				this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;

				if (cancelSockReceiveSource != null)
				{
					// データ受信キャンセル
					cancelSockReceiveSource.Cancel();
					// Waits for the loop and its clean-up, as in ConnectionClose.
					SockReceiveTask.Wait();

					this.ctrlBinaryDat.DataReceiveEvent -= OnBinDataReceived;
				}
			}
		}

		/// <summary>
		/// TCP接続 ASCII通信
		/// </summary>
		/// <param name="Host"></param>
		/// <param name="nPort"></param>
		/// <returns></returns>
		public CONNECTION_ERROR_STATE ConnectSockAscii(string Host, ushort nPort)
		{
			// Synchronous TCP connect for ASCII mode that also logs in with generalSockControl. It
			// first tries an empty user and password; if that throws, the socket is rebuilt and
			// FormLogin asks for the credentials for one more try.
			CONNECTION_ERROR_STATE eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_NONE;
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_NONE)
			{
				this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTING;
				_cmcst.CanUseTcp = true;
				_cmcst.HostName = Host;
				_cmcst.TcpPort = nPort;

				this.objSck = new System.Net.Sockets.TcpClient();
				try
				{

					generalSockControl gcontrol = new generalSockControl();
					// NoDelay turns off Nagle's algorithm, so short command lines are sent at once
					// instead of being held back to be combined.
					this.objSck.NoDelay = true;
					this.objSck.Connect(_cmcst.HostName, _cmcst.TcpPort);
					this.objStream = objSck.GetStream();

					try
					{
						// Empty credentials first. A login failure goes to the catch below, which
						// asks the user for a name and password.
						gcontrol.login(this.objSck, "", "");

						StartSockReceiveTask( COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII );

						this.ctrlAsciiDat.DataReceiveEvent += OnAsciiDataReceived;

						this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTED;
						this.eComMethod = COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII;

						System.Threading.Thread.Sleep(500);
					}
					catch (Exception exc)
					{
						OnOutputLog(exc.Message);

						if (this.objStream != null)
						{
							this.objStream.Dispose();
							this.objStream = null;
						}

						// The first socket is closed and a new TcpClient is made, because the
						// failed login happened on the old connection.
						this.objSck.Close();

						// Shown modally from the calling thread. OK retries with the entered name
						// and password; any other result rethrows the login error.
						FormLogin frmLogin = new FormLogin();
						if (frmLogin.ShowDialog() == DialogResult.OK)
						{
							this.objSck = new System.Net.Sockets.TcpClient();
							this.objSck.NoDelay = true;
							this.objSck.Connect(_cmcst.HostName, _cmcst.TcpPort);
							this.objStream = objSck.GetStream();

							try
							{
								gcontrol.login(this.objSck, frmLogin.strUserName, frmLogin.strPassWord);

								StartSockReceiveTask( COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII );

								this.ctrlAsciiDat.DataReceiveEvent += OnAsciiDataReceived;

								this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTED;
								this.eComMethod = COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII;
								System.Threading.Thread.Sleep(500);
							}
							catch (Exception exc2)
							{
								// A second login failure ends here with CONNECTION_ERROR_PORT, and
								// the outer catch is not reached.
								if (this.objStream != null)
								{
									this.objStream.Dispose();
									this.objStream = null;
								}

								this.objSck.Close();
								this.objSck = null;

								OnOutputLog(exc2.Message);

								this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;

								eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_PORT;

								errorMsg = exc2.Message;
								OnMessage(String.Format("\tDETECT ERROR : {0}", exc2.Message));
							}
						}
						else
						{
							// A cancelled login ends like a refused one, in the catch below.
							throw;
						}
					}

				}
				catch (Exception exc)
				{
					// Reached on a connect or stream failure, or through the rethrow when the
					// login dialog is not confirmed.
					OnOutputLog(exc.Message);
					if (this.objStream != null)
					{
						this.objStream.Dispose();
						this.objStream = null;
					}

					this.objSck.Close();
					this.objSck = null;

					this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;
					eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_PORT;

					errorMsg = exc.Message;

					OnMessage(String.Format("\tDETECT ERROR : {0}", exc.Message));
				}
			}

			return eRet;
		}


		/// <summary>
		/// TCP接続終了
		/// </summary>
		public void CloseSockAscii()
		{
			// Same steps as CloseSockBinary for the ASCII collector.
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_CONNECTED)
			{
				this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;

				if (cancelSockReceiveSource != null)
				{
					// データ受信キャンセル
					cancelSockReceiveSource.Cancel();
					SockReceiveTask.Wait();

					this.ctrlAsciiDat.DataReceiveEvent -= OnAsciiDataReceived;
				}
			}
		}
		#endregion

		#region COM接続

		/// <summary>
		/// COM接続のバイナリ通信
		/// </summary>
		/// <param name="ComPort"></param>
		/// <returns></returns>
		public CONNECTION_ERROR_STATE ConnectComBinary(string ComPort)
		{
			// Serial binary connect at a fixed 115200, no parity, 8 data bits and 1 stop bit; the
			// Baudrate setting is ignored. The link only counts once a TEST command is answered,
			// with up to five silent tries, each using the normal binary timeout.
			CONNECTION_ERROR_STATE eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_NONE;
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_NONE)
			{
				this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTING;
				_cmcst.CanUseTcp = false;
				_cmcst.ComPort = ComPort;
				sp.PortName = ComPort;

				//パリティ：なし
				sp.Parity = System.IO.Ports.Parity.None;
				//ストップビット：1ビット
				sp.StopBits = System.IO.Ports.StopBits.One;
				//データビット：8ビット
				sp.DataBits = 8;
				//スプリームボード対策：ボーレートが一定の場合
				sp.BaudRate = (int)BAUD_RATE.E_BAUDRATE_115200;

				try
				{
					//シリアルポートを開く
					this.sp.Open();

					// CONNECTED and BINARY must be set before Test runs, because SendBinCommand
					// refuses to send in any other state.
					this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTED;

					eComMethod = COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_BINARY;

					//イベントハンドラ追加
					this.sp.DataReceived += serialPort_BinaryDataReceived;
					this.ctrlBinaryDat.DataReceiveEvent += OnBinDataReceived;

					// retry-- > 0 starting at 5 gives exactly five tries; the loop stops at the
					// first PASS.
					int retry = 5;
					bool bTestResult = false;

					while (retry-- > 0 && bTestResult == false)
					{
						bTestResult = this.Test(0, true);
					}

					// No answer: the port is closed and unhooked, and CONNECTION_ERROR_RESP is
					// returned, so the caller can tell a silent device from a port that would not
					// open.
					if (bTestResult == false)
					{
						sp.Close();
						this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;

						//イベントハンドラ削除
						this.sp.DataReceived -= serialPort_BinaryDataReceived;
						this.ctrlBinaryDat.DataReceiveEvent -= OnBinDataReceived;

						eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_RESP;
						this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;

					}
				}
				catch (Exception exc)
				{
					OnOutputLog(exc.Message);
					errorMsg = exc.Message;

					this.sp.Close();
					this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;
					eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_PORT;

					OnMessage(String.Format("\tDETECT ERROR : {0}", exc.Message));

				}
			}
			else
			{
				eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_ALREADY_OPEN;
			}
			return eRet;
		}

		/// <summary>
		/// COM接続終了
		/// </summary>
		public void CloseComBinary()
		{
			// Closes the port, removes the handlers and returns to NONE; no command is sent to the
			// device.
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_CONNECTED)
			{
				sp.Close();

				//イベントハンドラ削除
				this.sp.DataReceived -= serialPort_BinaryDataReceived;
				this.ctrlBinaryDat.DataReceiveEvent -= OnBinDataReceived;
				this.sp.DataReceived -= serialPort_BinaryDataReceived;
				this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;
			}
		}

		/// <summary>
		/// COM接続のASCII通信
		/// </summary>
		/// <param name="ComPort"></param>
		/// <returns></returns>
		public CONNECTION_ERROR_STATE ConnectComAscii(string ComPort, UInt32 nBaudRate)
		{
			// Serial ASCII connect. A baud rate of 0 asks for detection, where each candidate rate
			// is tried by sending empty lines and looking for a CR in the answer. Any other value
			// opens the port at that rate without checking the device.
			CONNECTION_ERROR_STATE eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_NONE;
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_NONE)
			{
				this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTING;
				_cmcst.CanUseTcp = false;
				_cmcst.ComPort = ComPort;
				// Stored before opening. A detected rate is only set on the port and not written
				// back, so Baudrate stays 0 and the next connect detects again.
				_cmcst.Baudrate = nBaudRate;

				//パリティ：なし
				sp.Parity = System.IO.Ports.Parity.None;
				//ストップビット：1ビット
				sp.StopBits = System.IO.Ports.StopBits.One;
				//データビット：8ビット
				sp.DataBits = 8;
				//行端子：CR
				if (_cmcst.NewLine == NEW_LINE.NEW_LINE_CR)
				{
					sp.NewLine = "\x0d";
				}
				else
				{
					sp.NewLine = "\x0d\x0a";
				}

				//受信待機
				sp.PortName = _cmcst.ComPort;

				// Cleared before the port opens, so the first wait after connecting starts empty.
				ctrlAsciiDat.ClearRcvData();

				try
				{
					if ( _cmcst.Baudrate == 0)
					{
						// 通信検出
						bool bConnect = false;

						// Walks the BAUD_RATE_INDEX values downward from E_BAUDRATE_INDEX_38400 to
						// 0 and stops at the first rate that answers. Each rate gets up to five
						// empty lines, each followed by up to five polls 100 ms apart, so a silent
						// rate costs about 2.5 s.
						for (BAUD_RATE_INDEX bdIndex = BAUD_RATE_INDEX.E_BAUDRATE_INDEX_38400; bdIndex >= 0 && bConnect == false; bdIndex--)
						{
							int retryConnect = 5;

							sp.BaudRate = (int)getBaudrateFromIndex(bdIndex);

							// The port is closed and reopened at each rate; the first Close, on a
							// port that is not yet open, does nothing.
							sp.Close();

							sp.Open();

							while ( retryConnect-- > 0 && bConnect == false)
							{
								// CRを送る
								sp.WriteLine("");

								for(int retry = 0; retry < 5 && bConnect == false; retry++)
								{
									// 応答を待つ
									System.Threading.Thread.Sleep(100);

									string strWork = sp.ReadExisting();

									// Any CR in what has arrived counts as an answer; the rest of
									// the text is not checked.
									if (strWork.IndexOf('\x0D') >= 0)
									{
										bConnect = true;
									}
								}
							}
							
						}

						if (bConnect == false)
						{
							eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_RESP;
							sp.Close();
							this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;
						}
						else
						{
							// One more empty line and a 500 ms pause, then everything pending is
							// read and dropped and ctrlAsciiDat is cleared, so detection traffic
							// does not reach the first real command.
							sp.WriteLine("");
							System.Threading.Thread.Sleep(500);
							sp.ReadExisting();

							ctrlAsciiDat.ClearRcvData();

							//イベントハンドラ追加
							this.sp.DataReceived += serialPort_AsciiDataReceived;
							// The handlers are hooked only after the flush, so detection bytes
							// never enter ctrlAsciiDat through the event.
							this.ctrlAsciiDat.DataReceiveEvent += OnAsciiDataReceived;

							this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTED;
							eComMethod = COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII;
						}
					} 
					else
					{
						// A fixed rate skips detection; an open failure goes to the catch and
						// returns CONNECTION_ERROR_PORT.
						sp.BaudRate = (int)_cmcst.Baudrate;

						//シリアルポートを開く
						this.sp.Open();

						//イベントハンドラ追加
						this.sp.DataReceived += serialPort_AsciiDataReceived;
						this.ctrlAsciiDat.DataReceiveEvent += OnAsciiDataReceived;
						
						this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTED;
						eComMethod = COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII;
					}

				}
				catch (Exception exc)
				{
					OnOutputLog(exc.Message);

					errorMsg = exc.Message;
					OnMessage(String.Format("\tDETECT ERROR : {0}", exc.Message));

					eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_PORT;

					this.sp.Close();
					this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;
				}
			}
			else
			{
				eRet = CONNECTION_ERROR_STATE.CONNECTION_ERROR_ALREADY_OPEN;
			}
			return eRet;
		}

		/// <summary>
		/// COM接続終了
		/// </summary>
		public void CloseComAscii()
		{
			// Mirrors CloseComBinary for the ASCII handlers.
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_CONNECTED)
			{
				sp.Close();

				//イベントハンドラ削除
				this.sp.DataReceived -= serialPort_AsciiDataReceived;
				this.ctrlAsciiDat.DataReceiveEvent -= OnAsciiDataReceived;
				this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;
			}
		}
		#endregion

        #region 非同期接続

		#region ASCII通信
		/// <summary>
		/// Asynchronous connect. It returns at once and reports the result through ConnectedEvent,
		/// ConnectionErrorEvent, ConnectionCancelEvent or ConnectionClosedEvent from the task
		/// continuation. Nothing happens unless the state is NONE.
		/// </summary>
		public void ConnectAscii()
		{
			if ( this.eConState == CONNECTION_STATE.CONNECTION_STATE_NONE )
			{
				this.cancelConnectionSouce = new CancellationTokenSource();
				ConnectionTaskArg arg = new ConnectionTaskArg();
				arg.CommMethod = COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII;
				// The argument carries the mode and the current settings, so the task uses the
				// host, ports, baud rate and credentials held at this moment.
				arg.ct = this._cmcst;

                // Passing the token to StartNew makes the task Canceled when cancellation comes
                // before it starts. A cancel during the connect is raised inside
                // TaskConnectionExecute, whose catch turns it into a failed result.
                Connectiontask = Task<ConnectionTaskResult>.Factory.StartNew(TaskConnectionExecute, arg, cancelConnectionSouce.Token);

                Connectiontask.ContinueWith((Task<ConnectionTaskResult> t) =>
                    {
                        // IsCanceled is checked before t.Result, because reading Result of a
                        // cancelled task throws.
                        if (t.IsCanceled)
                        {
                            // キャンセル終了
                            if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_CANCELING)
                            {
                                OnConnectionCancel(Resources.CANCELLED);
                            }
                            else if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_CLOSEING)
                            {
                                OnConnectionClosed(Resources.PORT_CLOSED);
                            }

                            // Every branch returns the state to NONE except the success branch, so
                            // a new connect can start after a cancel or a failure.
                            this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;

                            if (this.objStream != null)
                            {
                                this.objStream.Dispose();
                                this.objStream = null;
                            }

                            this.objSck = null;

                            if (this.sp.IsOpen)
                            {
                                sp.Close();

                                this.sp.DataReceived -= serialPort_AsciiDataReceived;
                                this.sp.DataReceived -= serialPort_BinaryDataReceived;
                            }
                        }
                        else if (t.Result.bResult)
                        {
                            // taskが正常終了終了
                            this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTED;
                            // On success the receive side is started here, not in the task: a
                            // socket polling task for TCP, or the DataReceived handler for serial.
                            if (this._cmcst.CanUseTcp == true)
                            {
                                StartSockReceiveTask(COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII);
                                
                            }
                            else
                            {
                                 //イベントハンドラ追加
                                 this.sp.DataReceived += serialPort_AsciiDataReceived;
                            }

                            this.ctrlAsciiDat.DataReceiveEvent += OnAsciiDataReceived;

                            OnConnected(t.Result.strMsg);
                        }
                        else
                        {
                            // taskが異常終了
                            this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;

                            if (this.objStream != null)
                            {
                                this.objStream.Dispose();
                                this.objStream = null;
                            }

                            // Clean-up for whatever the task managed to open. Stream, socket and
                            // port are each closed only if present, so this branch serves both
                            // transports.
                            if (this.objSck != null)
                            {
                                this.objSck.Close();
                            }
                            this.objSck = null;

                            if (this.sp.IsOpen)
                            {
                                sp.Close();

                                this.sp.DataReceived -= serialPort_AsciiDataReceived;
                                this.sp.DataReceived -= serialPort_BinaryDataReceived;
                            }


                            OnConnectionError(t.Result.strMsg);
                        }

                        // Disposed and set to null last, which ends the window in which
                        // ConnectionCancel can act.
                        cancelConnectionSouce.Dispose();
                        cancelConnectionSouce = null;
                    });
			}
 		}
		#endregion

		#region バイナリ通信
		/// <summary>
		/// Binary counterpart of ConnectAscii using the same task. Unlike ConnectComBinary it sends
		/// no TEST command, so success means only that the port or socket opened.
		/// </summary>
		public void ConnectBinary()
		{
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_NONE)
			{
				this.cancelConnectionSouce = new CancellationTokenSource();
				ConnectionTaskArg arg = new ConnectionTaskArg();
				arg.CommMethod = COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_BINARY;
				arg.ct = this._cmcst;

                Connectiontask = Task<ConnectionTaskResult>.Factory.StartNew(TaskConnectionExecute, arg, cancelConnectionSouce.Token);

                Connectiontask.ContinueWith((Task<ConnectionTaskResult> t) =>
                    {
                        if (t.IsCanceled)
                        {
                            // キャンセル終了
                            this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;

                            // The transport in the settings decides what to release: the socket
                            // reference for TCP, or the port and both handlers for serial.
                            if (this._cmcst.CanUseTcp == true)
                            {
                                //TCP/IP
                                this.objSck = null;
                            }
                            else
                            {
                                // シリアル
                                if (this.sp.IsOpen)
                                {
                                    sp.Close();
                                }

                                this.sp.DataReceived -= serialPort_AsciiDataReceived;
                                this.sp.DataReceived -= serialPort_BinaryDataReceived;
                            }

                            OnConnectionCancel(Resources.CANCELLED);
                        }
                        else if (t.Result.bResult)
                        {
                            // taskが正常終了終了
                            this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTED;
                            if (this._cmcst.CanUseTcp == true)
                            {
                                StartSockReceiveTask(COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_BINARY);
                            }
                            else
                            {
                                //イベントハンドラ追加
                                this.sp.DataReceived += serialPort_BinaryDataReceived;
                            }
                            this.ctrlBinaryDat.DataReceiveEvent += OnBinDataReceived;

                            OnConnected(t.Result.strMsg);
                        }
                        else
                        {
                            // taskが異常終了
                            this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;

                            // Failure clean-up split by transport, the same way as the cancel
                            // branch.
                            if (this._cmcst.CanUseTcp == true)
                            {
                                //TCP/IP
                                if (this.objStream != null)
                                {
                                    this.objStream.Dispose();
                                    this.objStream = null;
                                }

                                this.objSck.Close();
                                this.objSck = null;
                            }
                            else
                            {
                                // シリアル
                                if (this.sp.IsOpen)
                                {
                                    sp.Close();
                                }

                                this.sp.DataReceived -= serialPort_AsciiDataReceived;
                                this.sp.DataReceived -= serialPort_BinaryDataReceived;
                            }


                            OnConnectionError(t.Result.strMsg);
                        }

                        cancelConnectionSouce.Dispose();
                        cancelConnectionSouce = null;
                    });
			}
		}
		#endregion

		#endregion

        #region バイナリ通信コマンド送信

		/// <summary>
		/// バイナリコマンド送信
		/// </summary>
		/// <param name="arStrinCmd"></param>
		public void SendBianryCommand(string[] arStrinCmd)
		{
			// コネクションチェック
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_CONNECTED)
			{
				// Runs the given script lines on a background task and returns at once; the
				// outcome arrives through CommandSendEndEvent.
				if (this.eComMethod == COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_BINARY)
				{
					// Only one list runs at a time. A second call while one is running gets
					// ERROR_COMM_METHOD through both MessageEvent and CommandSendEndEvent.
					if (this.SendBinaryCmdTask == null)
					{
						this.cancelSendBinaryCmdTaskSouce = new CancellationTokenSource();
						SendBinaryCmdTaskArg arg = new SendBinaryCmdTaskArg();
						// Each element is one script line, handled by ExecBinCommand the same way
						// as a line of a BATCH file.
						arg.strBatches = arStrinCmd;

						// The token makes the task Canceled only if cancellation comes before it
						// starts. After that, the command methods see the cancel through
						// cancelSendBinaryCmdTaskSouce and return false, which stops the list.
						this.SendBinaryCmdTask = Task<SendBinaryCmdTaskResult>.Factory.StartNew(TaskSendBinaryCmd, arg, cancelSendBinaryCmdTaskSouce.Token);

						this.SendBinaryCmdTask.ContinueWith( (Task<SendBinaryCmdTaskResult> t) =>
							{
								// Clearing these allows the next command list, also one sent from
								// CommandSendEnd, and turns off the cancel checks in the command methods.
								this.SendBinaryCmdTask = null;
								this.cancelSendBinaryCmdTaskSouce = null;

								if (t.IsCanceled)
								{
									// メッセージ表示
									OnMessage(Resources.CANCELLED);

									// キャンセル終了
									OnCommandSendEnd(Resources.CANCELLED);
								}
								else if (t.IsFaulted)
								{
									// A line that throws ends the list with its exception's message.
									OnMessage(t.Exception.InnerException.Message);
									// InnerException holds the exception thrown inside
									// TaskSendBinaryCmd, because a faulted task wraps it in an
									// AggregateException.
									OnCommandSendEnd(t.Exception.InnerException.Message);
								}
								else if (t.Result.bResult == true)
								{
									// 通常終了
									OnCommandSendEnd(Resources.SUCCESS);
								}
								else
								{
									// メッセージ表示
									OnMessage(t.Result.strMsg);

									// 異常終了
									OnCommandSendEnd(t.Result.strMsg);
								}
							});
					}
					else
					{
						OnMessage(Resources.ERROR_COMM_METHOD);
						OnCommandSendEnd(Resources.ERROR_COMM_METHOD);
					}
				}
				else
				{
					OnMessage(Resources.ERROR_COMM_METHOD);
					OnCommandSendEnd(Resources.ERROR_COMM_METHOD);
				}
			}
			else
			{
				OnMessage(Resources.ERROR_NOT_CONNECTED);
				OnCommandSendEnd(Resources.ERROR_NOT_CONNECTED);
			}
		}

        #endregion

        #region ネットワーク用ユーティリティ
		/// <summary>
		/// 処理キャンセル対応待ち処理
		/// </summary>
		/// <param name="tmo"></param>
		/// <returns></returns>
		private bool Wait(int tmo)
		{
			// Sleeps in slices of at most 500 ms and checks the command-list cancel source after
			// each slice, so a cancel is noticed within 500 ms. For 1200 the slices are 500, 500
			// and 200. Returns false on cancel and true otherwise, and returns true at once for 0
			// or less.
			while (tmo > 0)
			{
				if (tmo > 500)
				{
					System.Threading.Thread.Sleep(500);
					tmo -= 500;
				}
				else
				{
					System.Threading.Thread.Sleep(tmo);
					tmo = 0;
				}

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.OnMessage(Resources.DETECT_CANCEL);
						return false;
					}
				}
			}
			return true;
		}
		#endregion

        #region Task Executeコード
		/// <summary>
		/// 接続処理Task
		/// </summary>
		/// <param name="o"></param>
		private ConnectionTaskResult TaskConnectionExecute(object o)
		{
			// 関数終了用時変数
			ConnectionTaskResult connctRslt = new ConnectionTaskResult();

			// 状態設定
			this.eConState = CONNECTION_STATE.CONNECTION_STATE_CONNECTING;
			// Runs on the connect task. It opens the socket or serial port described by the
			// argument and fills a ConnectionTaskResult; the continuation in ConnectAscii or
			// ConnectBinary starts the receive side when bResult is true.
			OnMessage(Resources.CONNECTING);

			Thread.Sleep(100);

	
			// o is the ConnectionTaskArg built by the caller, carrying the mode and the settings.
			ConnectionTaskArg argWork = o as ConnectionTaskArg;
			if (argWork.ct.CanUseTcp == true)
			{
				// TCP通信
				this.objSck = new TcpClient();

				if (argWork.CommMethod == COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII)
				{
					// ASCII通信

					try
					{
						generalSockControl gcontrol = new generalSockControl();
						this.objSck.NoDelay = true;
						this.objSck.Connect(argWork.ct.HostName, argWork.ct.TcpPort);
						this.objStream = objSck.GetStream();

						// Checked after the TCP connect but before the login. The catch below
						// turns the cancellation into a failed result carrying its message.
						this.cancelConnectionSouce.Token.ThrowIfCancellationRequested();

						// Uses the user name and password from the settings, with no dialog,
						// unlike ConnectSockAscii.
						gcontrol.login(this.objSck, argWork.ct.UserName, argWork.ct.Password);

						connctRslt.strMsg = String.Format("{0} : {1}", argWork.ct.HostName, argWork.ct.TcpPort.ToString());

					}
					catch (Exception exc)
					{
						connctRslt.bResult = false;
						connctRslt.strMsg = exc.Message;
						return connctRslt;
					}
				}
				else
				{
					// バイナリ通信
					try
					{
						// Binary over TCP needs no login; only the connect and the stream are set
						// up.
						this.objSck.Connect(argWork.ct.HostName, argWork.ct.TcpPortForBin);


						this.cancelConnectionSouce.Token.ThrowIfCancellationRequested();

						this.objStream = objSck.GetStream();
						connctRslt.strMsg = String.Format("{0} : {1}", argWork.ct.HostName, argWork.ct.TcpPortForBin.ToString());
					}
					catch (Exception exc)
					{
						connctRslt.strMsg = exc.Message;
						connctRslt.bResult = false;
						return connctRslt;
					}
				}

			}
			else
			{
				//行端子：CR
				sp.Parity = System.IO.Ports.Parity.None;
				sp.StopBits = System.IO.Ports.StopBits.One;
				sp.DataBits = 8;
				if (argWork.ct.NewLine == NEW_LINE.NEW_LINE_CR)
				{
					sp.NewLine = "\x0d";
				}
				else
				{
					sp.NewLine = "\x0d\x0a";
				}
				//受信待機
				sp.PortName = argWork.ct.ComPort;
				ctrlAsciiDat.ClearRcvData();

				if (argWork.CommMethod == COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII)
				{
					// ASCII通信

					try
					{
						// Overrides the NewLine setting applied just above, so ASCII over serial
						// always ends lines with CR LF on this path.
						sp.NewLine = "\x0d\x0a";

						if (argWork.ct.Baudrate == 0)
						{
							// 通信検出
							bool bConnect = false;

							for (BAUD_RATE_INDEX bdIndex = BAUD_RATE_INDEX.E_BAUDRATE_INDEX_38400; bdIndex >= 0 && bConnect == false; bdIndex--)
							{
								int retryConnect = 5;

								sp.BaudRate = (int)getBaudrateFromIndex(bdIndex);

								sp.Close();

								sp.Open();

								while (retryConnect-- > 0 && bConnect == false)
								{
									// CRを送る
									sp.WriteLine("");

									for (int retry = 0; retry < 5 && bConnect == false; retry++)
									{
										// 応答を待つ
										System.Threading.Thread.Sleep(100);

										// Checked at every 100 ms poll, so a cancel stops
										// detection quickly. The exception is caught below and
										// reported as a failed result.
										this.cancelConnectionSouce.Token.ThrowIfCancellationRequested();

										string strWork = sp.ReadExisting();

										if (strWork.IndexOf('\x0D') >= 0)
										{
											bConnect = true;
										}
									}
								}

							}

							if (bConnect == false)
							{
								// No rate answered. The TimeoutException goes to the catch and its
								// message becomes the failure text.
								throw new TimeoutException(Resources.CANNOT_DETECT_CONNECTION);
							}

							connctRslt.strMsg = argWork.ct.ComPort + " : " + sp.BaudRate.ToString() + "bps";


							sp.WriteLine("");
							System.Threading.Thread.Sleep(500);
							sp.ReadExisting();

							ctrlAsciiDat.ClearRcvData();

						}
						else
						{
							sp.BaudRate = (int)argWork.ct.Baudrate;

							//シリアルポートを開く
							this.sp.Open();
							connctRslt.strMsg = argWork.ct.ComPort + " : " + sp.BaudRate.ToString() + "bps";
						}
					}
					catch (Exception exc)
					{
						connctRslt.strMsg = exc.Message;
						connctRslt.bResult = false;
						return connctRslt;
					}
				}
				else
				{
					// バイナリ通信
					//スプリームボード対策：ボーレートが一定の場合
					sp.BaudRate = (int)BAUD_RATE.E_BAUDRATE_115200;

					// In binary mode, opening the port at 115200 is the only check; no TEST
					// command is sent.
					try
					{
						this.sp.Open();

						connctRslt.strMsg = argWork.ct.ComPort + " : " + sp.BaudRate.ToString() + "bps";
					}
					catch (Exception exc)
					{
						connctRslt.strMsg = exc.Message;
						connctRslt.bResult = false;
						return connctRslt;
					}
				}
			}
			// eComMethod is set here on the task thread, while CONNECTED is set later by the
			// continuation.
			connctRslt.bResult = true;
			this.eComMethod = argWork.CommMethod;

			return connctRslt;
		}

		/// <summary>
		/// ボーレート インデックス値からBaudRate取得
		/// </summary>
		/// <param name="bdIndex"></param>
		/// <returns></returns>
		private BAUD_RATE getBaudrateFromIndex(BAUD_RATE_INDEX bdIndex)
		{
			// Any index without a case below, including a value outside the enum, gives 38400.
			BAUD_RATE baud = BAUD_RATE.E_BAUDRATE_38400;
			switch (bdIndex)
			{
				case BAUD_RATE_INDEX.E_BAUDRATE_INDEX_9600:
					{
						baud = BAUD_RATE.E_BAUDRATE_9600;
						break;
					}
				case BAUD_RATE_INDEX.E_BAUDRATE_INDEX_38400:
					{
						baud = BAUD_RATE.E_BAUDRATE_38400;
						break;
					}
				case BAUD_RATE_INDEX.E_BAUDRATE_INDEX_19200:
					{
						baud = BAUD_RATE.E_BAUDRATE_19200;
						break;
					}
				case BAUD_RATE_INDEX.E_BAUDRATE_INDEX_115200:
					{
						baud = BAUD_RATE.E_BAUDRATE_115200;
						break;
					}
			}
			return baud;
		}
		#endregion

        #region COM受信処理
		/// <summary>
		/// Fed from the SerialPort's DataReceived event, which runs on a thread of its own. The
		/// port may close between the event and this call, so IsOpen is checked first; read errors
		/// are only shown. Bytes go into ctrlAsciiDat one at a time until none are waiting.
		/// </summary>
		private void serialPort_AsciiDataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
		{
			if (sp.IsOpen == false)
			{
				return;
			}

			try
			{
				while (sp.BytesToRead > 0)
				{
					ctrlAsciiDat.AddRcvData((byte)(sp.ReadByte()));
				}
			}
			catch (Exception exc)
			{
				OnMessage(exc.Message);
			}
		}

		/// <summary>
		/// Binary twin of the ASCII handler, feeding ctrlBinaryDat.
		/// </summary>
		private void serialPort_BinaryDataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
		{
			if (sp.IsOpen == false)
			{
				return;
			}

			try
			{

				while (sp.BytesToRead > 0)
				{
					ctrlBinaryDat.AddRcvData((byte)(sp.ReadByte()));
				}
			}
			catch (Exception exc)
			{
				OnMessage(exc.Message);
			}
		}

		#endregion

        #region ソケット受信処理
        /// <summary>
		/// ソケット受信Taskの起動
		/// </summary>
		/// <param name="CommMethod"></param>
		private void StartSockReceiveTask(COMMUNICATION_METHOD CommMethod)
		{
			// A new source for each connection. The continuation disposes it and sets the field to
			// null, which is how ConnectionClose and the CloseSock methods tell whether a receive
			// task is running.
			this.cancelSockReceiveSource = new CancellationTokenSource();

			// 引数
			SockReceiveTaskArg arg = new SockReceiveTaskArg();
			arg.tc = this.objSck;
			arg.ns = this.objStream;
			arg.CommMethod = CommMethod;

			// Task起動: started without the token, so that a close before the task runs still lets
			// the loop end normally and the continuation release the socket.
			this.SockReceiveTask = Task<SockReceiveTaskResult>.Factory.StartNew(SockReceive, arg);

			// 後処理: SockReceiveTask becomes the continuation, so that a close that waits for it
			// returns only after the old link's clean-up is done.
			this.SockReceiveTask = this.SockReceiveTask.ContinueWith( (Task<SockReceiveTaskResult> t) =>
				{
					// Any end of the receive loop, requested or not, sets NONE, closes the socket
					// and shows a failure text if there was one.
					this.eConState = CONNECTION_STATE.CONNECTION_STATE_NONE;

					if (t.Result.bResult == false)
					{
						OnMessage(t.Result.strMsg);
					}

					this.objStream.Dispose();
					this.objStream = null;
					this.objSck.Close();
					this.objSck = null;

					this.cancelSockReceiveSource.Dispose();
					this.cancelSockReceiveSource = null;
					// Returns the loop's result, so anyone waiting on SockReceiveTask can read it.
					return t.Result;
				} );
		}

		/// <summary>
		/// ソケット受信非同期処理TASK
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		private SockReceiveTaskResult SockReceive(object obj)
		{
			// 関数終了用時変数
			SockReceiveTaskResult taskRet = new SockReceiveTaskResult();

			// 引数取得
			SockReceiveTaskArg argTask = (SockReceiveTaskArg)obj;

			// Polls instead of blocking in Read: one byte is read while DataAvailable is true,
			// otherwise the loop sleeps 100 ms, and the cancel flag is checked on every pass. The
			// mode chosen at start decides which collector gets the bytes.
			try
			{
				// The using blocks dispose the client and the stream as the loop ends, before the
				// continuation runs.
				using (argTask.tc)
				{
					using (NetworkStream objStream = argTask.ns)
					{
						// Reads the field on each pass, so the field must still refer to this
						// task's source while the loop runs; the continuation clears it only after
						// the loop has ended.
						while (this.cancelSockReceiveSource.IsCancellationRequested == false)
						{
							if (objStream.DataAvailable)
							{
								int bData = objStream.ReadByte();

								if (argTask.CommMethod == COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_ASCII)
								{
									ctrlAsciiDat.AddRcvData((byte)(bData));
								}
								else
								{
									ctrlBinaryDat.AddRcvData((byte)(bData));
								}
							}
							else
							{
								System.Threading.Thread.Sleep(100);
							}
						}
					}
				}

				taskRet.bResult = true;
				taskRet.strMsg = Resources.FINISH;
			}
			catch (Exception exc)
			{
				// An exception, such as a reset from the peer, ends the loop with bResult false
				// and the message, which the continuation shows.
				taskRet.bResult = false;
				taskRet.strMsg = exc.Message;
			}

			return taskRet;
		}
        #endregion

        #region UI処理
		/// <summary>
		/// 型番候補表示
		/// </summary>
		/// <param name="frm">親フォーム</param>
		/// <param name="bDataVer">検索条件：0x10</param>
		/// <param name="seriesId">検索条件：0x05</param>
		/// <param name="IsSupportOpt"></param>
		/// <returns></returns>
		public MonitorList SearchMonitor(Form frm, byte bDataVer, string seriesId, bool IsSupportOpt)
		{
			// The dialog is built and shown inside the lambda, which ControlUtil.SafelyOperated
			// runs with the parent form. Any dialog result other than OK gives null.
			Func<MonitorList> method = () =>
            {
                FormSearching frmSearch = new FormSearching();
                frmSearch.SearchConditionDataVer = bDataVer;
                frmSearch.SearchConditionSeriesId = seriesId;
                frmSearch.SearchConditionSupportOpt = IsSupportOpt;
                if (frmSearch.ShowDialog() == DialogResult.OK)
                {
                    return new MonitorList(frmSearch.getResultList(), "");
                }
                else
                {
                    return null;
                }
            };
			return (MonitorList)ControlUtil.SafelyOperated(frm, method);
		}

		/// <summary>
		/// 候補表示
		/// </summary>
		/// <param name="frm"></param>
		/// <param name="ml"></param>
		/// <returns></returns>
		public MonitorData ShowSelectMonitorForm(Form frm, MonitorList ml)
		{
			Func<MonitorData> method;
			// A null list gives null without showing anything.
			if (ml != null)
			{
				method = () =>
				{
					if (ml.ShowDialog() == DialogResult.OK)
					{
						return ml.SelectData;
					}
					else
					{
						return null;
					}
				};
				return (MonitorData)ControlUtil.SafelyOperated(frm, method);
			}
			else
			{
				return null;
			}
		}

        #endregion

        #region バッチコマンドの為の部品関数

        /// <summary>
        /// bSilent true sends the text to the log event only, and false shows it as a message.
        /// ConnectComBinary passes true, so its TEST probes do not fill the message view.
        /// </summary>
        private void LogOutputSelect(string strMsg, bool bIsLogFile)
        {
            //ログファイル出力指定をされた場合(frmMainより呼ばれた場合)にログ出力
            if (bIsLogFile == true)
            {
                OnOutputLog(strMsg);
            }
            else
            {
                OnMessage(strMsg);
            }
        }

        #endregion

		#region バッチファイルデータ

		/// <summary>
		/// バイナリ通信用バッチ定義
		/// </summary>
		private void LoadBinBatchData()
		{
			// Order matters: ExecBinCommand takes the first entry whose name starts the line,
			// ignoring case, so a name that is a prefix of another must come after the longer one.
			// Each entry pairs the name, the usage text, a description and the handler that
			// receives the whole line.
			this.lstBatch = new List<BatchCmdData>();

			{ this.lstBatch.Add(new BatchCmdData("WAIT", "(wait time)", "Exec delay", ExecBatchWait)); }
			{ this.lstBatch.Add(new BatchCmdData("ECHO", "(output string)", "Output the message", ExecBatchEcho)); }
			{ this.lstBatch.Add(new BatchCmdData("SETTIMEOUT", "(normal timeout) [(long timeout)]", "Change for timeout setting", ExecBatchSetTimeOut)); }
			{ this.lstBatch.Add(new BatchCmdData("APPSTEST", "(param1) [(param2) [(param3) [...]]]", "Execute User command", ExecBatchAppstest)); }
			{ this.lstBatch.Add(new BatchCmdData("BATCH", "(batch file path)", "Execute batch file", ExecBatchBatch)); }
			{ this.lstBatch.Add(new BatchCmdData("TEST", "(test times) [(timeout)]", "Test for connection", ExecBatchTest)); }
			{ this.lstBatch.Add(new BatchCmdData("DEBUG", "(ENABLE or DISABLE)", "Control output debug message", ExecBatchDebug)); }
			{ this.lstBatch.Add(new BatchCmdData("CTRLDBG", "(0/1[IN]/2[OUT]/3[TELNET]) (32bit control data) (ENABLE/DISABLE[FUNC LOG]) (ENABLE/DISABLE[SOCK BIN]) (0-255[Enable Count])", "Control output debug message", ExecBatchCtrlDebug)); }
			{ this.lstBatch.Add(new BatchCmdData("DBGMSG", "(APL or SCA) (32bit control data)" + Environment.NewLine + "(PWR) (level) (24bit control data)", "Control debug message by device", ExecBatchDbgMsg)); }
			{ this.lstBatch.Add(new BatchCmdData("MACADDR", "(READ)" + Environment.NewLine + "(WRITE) (64bit mac address data)", "Read or Write the Mac Address", ExecBatchMacAddr)); }
			{ this.lstBatch.Add(new BatchCmdData("STARTNETUP", "(Server Address)", "Request update from network", ExecBatchStartNetUp)); }
			{ this.lstBatch.Add(new BatchCmdData("RESET", "none", "Request system reset", ExecBatchReset)); }
			{ this.lstBatch.Add(new BatchCmdData("SYSMEMBOOT", "none", "Request change to Sytem Memory Boot", ExecBatchSysMemBoot)); }
			{ this.lstBatch.Add(new BatchCmdData("BOOTMODE", "none", "Get boot mode code", ExecBatchBootMode)); }
			{ this.lstBatch.Add(new BatchCmdData("I2CREAD", "(PORT1 or PORT2) (device addr) (BIT8 or BIT16 or BIT32) (slave addr) (read length)", "I2C device read register", ExecBatchI2cDevRead)); }
			{ this.lstBatch.Add(new BatchCmdData("I2CWRITE", "(PORT1 or PORT2) (device addr) (BIT8 or BIT16 or BIT32) (slave addr) (8bit write data1) [(8bit write data2) ...]", "I2C device write register", ExecBatchI2cDevWrite)); }
			{ this.lstBatch.Add(new BatchCmdData("I2CDEVCHK", "(PORT1 or PORT2)", "I2C device check.", ExecBatchI2cDevChk)); }
			{ this.lstBatch.Add(new BatchCmdData("EEPMAP", "(APL or PWR) (block number) <CSV file name>", "Get EEPROM MAP information data.", ExecBatchEepromMap)); }
			{ this.lstBatch.Add(new BatchCmdData("USRGRP", "<CSV file name>", "Get User Group information.", ExecBatchGetUsrGrpInf)); }
			{ this.lstBatch.Add(new BatchCmdData("USRDATA", "<CSV file name>", "Get User Data information.", ExecBatchGetUsrDatInf)); }
			{ this.lstBatch.Add(new BatchCmdData("GETSYSLOG", "(save system log file path)", "Get system log dta.", ExecBatchGetSysLogData)); }
			{ this.lstBatch.Add(new BatchCmdData("CLEARSYSLOG", "none", "Clear system log data.", ExecBatchClearSysLogData)); }
			{ this.lstBatch.Add(new BatchCmdData("GETEEPROM", "(save main eeprom data file path)", "Get main eeprom dta.", ExecBatchGetEepromData)); }
			{ this.lstBatch.Add(new BatchCmdData("SETEEPROM", "(load main eeprom data file path)", "Set main eeprom dta.", ExecBatchSetEepromData)); }
			{ this.lstBatch.Add(new BatchCmdData("USEROPE", "(operation) (code)", "Set user operation", ExecBatchUserOperation)); }

			{ this.lstBatch.Add(new BatchCmdData("EXIT", "[(id)]", "Request exit from binary mode", ExecBatchExitBinaryMode)); }
		}

		/// <summary>
		/// バイナリ通信コマンド送信の本体（TASK用実行部）
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		private SendBinaryCmdTaskResult TaskSendBinaryCmd(object o)
		{

			// Runs the lines in order on the command task and stops at the first one that fails,
			// returning ON_ERROR_FORMAT filled with that line. Each line is echoed before it runs.
			SendBinaryCmdTaskResult ret = new SendBinaryCmdTaskResult();

			SendBinaryCmdTaskArg arg = o as SendBinaryCmdTaskArg;

			foreach (string strBatch in arg.strBatches)
			{
				// コマンド送信
				OnMessage(strBatch);

				if ( ExecBinCommand(strBatch) == false)
				{
					// 終了
					ret.bResult = false;
					ret.strMsg = String.Format(Resources.ON_ERROR_FORMAT, strBatch);
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// 入力値を数値へ（コンテナ内処理）
		/// </summary>
		/// <param name="strNumber"></param>
		/// <returns></returns>
		public UInt64 getStringToNumber(string strNumber)
		{
			// A lowercase '0x' prefix means hex and anything else means decimal. Text that does
			// not parse, such as '0X1F', '-1' or an empty token, gives 0; '0x1F' gives 31 and '12'
			// gives 12. Callers cast the result down, so '0x1FF' passed on as a byte becomes 0xFF.
			UInt64 ret = 0;
			if (strNumber.StartsWith("0x"))
			{
				if (UInt64.TryParse(strNumber.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out ret) == false)
				{
					ret = 0;
				}
			}
			else
			{
				if (UInt64.TryParse(strNumber, out ret) == false)
				{
					ret = 0;
				}
			}
			return ret;
		}

		/// <summary>
		/// バッチコマンドWAIT
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchWait(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			if (arrayBatch.Length > 1)
			{
				// Milliseconds, so 'WAIT 0x3E8' waits 1000 ms. A value that does not parse gives 0
				// and no wait.
				int nWaitTime = (int)getStringToNumber(arrayBatch[1]);
				OnMessage(String.Format(Resources.START_DELAY_FORMAT, nWaitTime.ToString()));
				// Wait returns false only when the command list is cancelled, which ends the whole
				// script with false.
				if (Wait(nWaitTime))
				{
					OnMessage(Resources.END_DELAY);
				}
				else
				{
					OnMessage("\t" + Resources.CANCELLED);
					return false;
				}
			}
			else
			{
				// WAIT without a value fails the line.
				OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
				return false;
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドECHO
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchEcho(string strBatch)
		{
			// Drops the five characters "ECHO " and shows the rest unchanged; ECHO alone shows an
			// empty line.
			OnMessage(strBatch.Length > 5 ? strBatch.Substring(5) : "");

			return true;
		}

		/// <summary>
		/// バッチコマンドSETTIMEOUT
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchSetTimeOut(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			if (arrayBatch.Length > 1)
			{
				// The new normal timeout applies to every later command called with tmo 0. A zero
				// or unparsable normal value is an error, while a zero long value is ignored and
				// only the normal one changes.
				UInt32 nNormalTmo = (UInt32)getStringToNumber(arrayBatch[1]);
				if (nNormalTmo != 0)
				{
					this._cmcst.BinaryNormalTimeOut = nNormalTmo;

					
					if (arrayBatch.Length > 2)
					{
						UInt32 nLongTmo = (UInt32)getStringToNumber(arrayBatch[2]);
						if (nLongTmo != 0)
						{
							this._cmcst.BinaryLongTimeOut = nLongTmo;
							OnMessage(String.Format("Change Timeout [NORMAL] => {0}, [LONG] => {1}", nNormalTmo.ToString(), nLongTmo.ToString()));
						}
						else
						{
							OnMessage(String.Format("Change Timeout [NORMAL] => {0}", nNormalTmo.ToString()));
						}
					}
					else
					{
						OnMessage(String.Format("Change Timeout [NORMAL] => {0}", nNormalTmo.ToString()));
					}
				}
				else
				{
					OnMessage("Timeout Setting Parameter Error.");
					bRtn = false;
				}
			}
			else
			{
				OnMessage("Timeout Setting Parameter Error.");
				bRtn = false;
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドAPPS
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchAppstest(string strBatch)
		{
			bool bRtn = true;
			ArrayList lstParam = new ArrayList();
			ushort nCmd = 0;

			string[] arrayBatch = strBatch.Split(' ');

			if (arrayBatch.Length > 1)
			{
				// The first token is the 16-bit user command and the rest are 32-bit parameters;
				// the casts cut larger values. 'APPSTEST 0x10 1 2' sends command 16 with
				// parameters 1 and 2.
				nCmd = (ushort)getStringToNumber(arrayBatch[1]);

				for (int n = 2; n < arrayBatch.Length; n++)
				{
					int nVal = (int)getStringToNumber(arrayBatch[n]);

					lstParam.Add(nVal);
				}

				// Uses the normal binary timeout. The ArrayList of boxed ints is turned into an
				// int[] for SendUserCommnad.
				bRtn = SendUserCommnad(nCmd, (int[])(lstParam.ToArray(typeof(int))), (int)_cmcst.BinaryNormalTimeOut);
			}
			else
			{
				OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
				bRtn = false;
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドBATCH
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchBatch(string strBatch)
		{
			bool bRtn = true;

			// Everything after "BATCH " is taken as the path, spaces included; BATCH alone gives
			// an empty path, which fails below.
			string strPath = strBatch.Length > 6 ? strBatch.Substring(6) : "";

			// The caller's base folder, restored when this script ends.
			string strCallerScriptPath = _strCurrentScriptPath;

			try
			{
				// デフォルトスクリプトパスが無効な場合実行パス起点で検索
				if (_strCurrentScriptPath.Length == 0 || !Directory.Exists(_strCurrentScriptPath))
				{
					// Fallback base is the Batch folder beside the entry executable, used when no
					// script is running or the stored folder no longer exists.
					Assembly myAssem = Assembly.GetEntryAssembly();
					_strCurrentScriptPath = Path.GetDirectoryName(myAssem.Location);

					_strCurrentScriptPath = Path.Combine(_strCurrentScriptPath, "Batch");
				}

				// 相対パスだった場合、スクリプトルートのバッチフォルダ下とみなし配置
				if (PathIsRelative(strPath))
				{
					// Example: base C:\Tool\Batch and 'sub\run.txt' give
					// C:\Tool\Batch\sub\run.txt. An absolute path skips this step.
					StringBuilder SBNewPath = new StringBuilder(2048);

					IntPtr ptr = PathCombine(SBNewPath, _strCurrentScriptPath, strPath);
					if (ptr == IntPtr.Zero)
					{
						throw new System.Exception(Resources.INVALID_BATCH_FILE_PATH);
					}
					else
					{
						strPath = SBNewPath.ToString();
					}
				}

				// 実行中のバッチファイルを起点として保存
				_strCurrentScriptPath = Path.GetDirectoryName(strPath);

				// The folder has already been switched to this script's own, so BATCH lines inside
				// it resolve against it; the caller's folder is put back at the end on every path.
				string strScrpt;

				// Shift JISで読み込む
				using (StreamReader reader = new StreamReader(strPath, Encoding.GetEncoding("Shift_JIS")))
				{
					// The whole file is read at once and decoded as Shift_JIS. A missing file
					// throws, and the catch ends this BATCH with false.
					strScrpt = reader.ReadToEnd();
				}

				// コメント部分の削除
				strScrpt = System.Text.RegularExpressions.Regex.Replace(strScrpt, "/\\*[\\s\\S]*?\\*/|//.*", "");

				// スペースの圧縮
				strScrpt = System.Text.RegularExpressions.Regex.Replace(strScrpt, " +", " ");

				// Logging Start
				OnMessage(Resources.START_BATCH_PROC);

				// Read the script line by line.
				using (StringReader sr = new StringReader(strScrpt))
				{
					// Block comments were removed from the whole text, so they may span lines.
					// Each remaining line, blank ones included, goes to ExecBinCommand, which
					// skips empty ones. strBatch is reused as the loop variable.
					while ((strBatch = sr.ReadLine()) != null)
					{
						if (ExecBinCommand(strBatch) == false)
						{
							// The first failing line aborts this script and, through the false
							// return, also the script or list that called it.
							throw new System.Exception(Resources.ON_ERROR_BATCH_PROC);
						}
					}
					// Logging End
					OnMessage(Resources.FINISH_BATCH_PROC);
				}

			}
			catch (System.Exception exc)
			{
				OnMessage(exc.Message);
				bRtn = false;
			}

			// Restored after both success and failure, so a failed nested script does not leave
			// its folder in place for the caller.
			_strCurrentScriptPath = strCallerScriptPath;

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドTEST
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchTest(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');
			// 'TEST' alone runs five tests with the normal timeout, and 'TEST 10 500' runs ten
			// with 500 ms each. A count or timeout of 0 also means the default.
			int tmo = 0;
			int nTestCount = 0;

			if (arrayBatch.Length > 1)
			{
				// テスト回数指定 指定なしなら5回
				nTestCount = (int)getStringToNumber(arrayBatch[1]);

				if (arrayBatch.Length > 2)
				{
					tmo = (int)getStringToNumber(arrayBatch[2]);
				}
			}

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			if (nTestCount == 0)
			{
				nTestCount = 5;
			}

			OnMessage("Start Test");
			while (nTestCount-- > 0)
			{
				// Results are only shown. The command always returns true, so a device that fails
				// the tests does not stop a script.
				Test(tmo, false);
			}

			OnMessage("End Test");

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドDEBUG
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchDebug(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			if (arrayBatch.Length > 1)
			{
				// ON or ENABLE and OFF or DISABLE are accepted in any case, and they send the
				// one-byte form of DBG_MSG_CTRL_All_CMD.
				if (arrayBatch[1].Equals("ON", StringComparison.OrdinalIgnoreCase) 
					|| arrayBatch[1].Equals("ENABLE", StringComparison.OrdinalIgnoreCase))
				{
					return DbgMsgCtrlAllCommand(true, 0);
				}
				else if (arrayBatch[1].Equals("OFF", StringComparison.OrdinalIgnoreCase) 
					|| arrayBatch[1].Equals("DISABLE", StringComparison.OrdinalIgnoreCase))
				{
					return DbgMsgCtrlAllCommand(false, 0);
				}
				else
				{
					OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
					bRtn = false;
				}
			}
			else
			{
				OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
				bRtn = false;
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドCTRLDBG
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchCtrlDebug(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			// Needs all five arguments: output selector, 32-bit pattern, two ON/OFF flags and a
			// count. 'CTRLDBG 1 0xFFFFFFFF ON OFF 3' sends the data part 01, FF FF FF FF, 01, 00,
			// 03.
			if (arrayBatch.Length > 5)
			{
				byte bOut = (byte)getStringToNumber(arrayBatch[1]);
				UInt32 ptn = (UInt32)getStringToNumber(arrayBatch[2]);
				byte bCnt = (byte)getStringToNumber(arrayBatch[5]);

				bool bPtn1 = false;
				bool bPtn2 = false;

				if (arrayBatch[3].Equals("ON", StringComparison.OrdinalIgnoreCase)
					|| arrayBatch[3].Equals("ENABLE", StringComparison.OrdinalIgnoreCase))
				{
					bPtn1 = true;
				}
				else if (arrayBatch[3].Equals("OFF", StringComparison.OrdinalIgnoreCase)
					|| arrayBatch[3].Equals("DISABLE", StringComparison.OrdinalIgnoreCase))
				{
					bPtn1 = false;
				}
				else
				{
					bRtn = false;
				}

				if (arrayBatch[4].Equals("ON", StringComparison.OrdinalIgnoreCase)
					|| arrayBatch[4].Equals("ENABLE", StringComparison.OrdinalIgnoreCase))
				{
					bPtn2 = true;
				}
				else if (arrayBatch[4].Equals("OFF", StringComparison.OrdinalIgnoreCase)
					|| arrayBatch[4].Equals("DISABLE", StringComparison.OrdinalIgnoreCase))
				{
					bPtn2 = false;
				}
				else
				{
					bRtn = false;
				}


				// Both flags are parsed before any check, and a bad value in either one rejects
				// the line.
				if (bRtn == true)
				{
					return DbgMsgCtrlAllCommand( bOut, ptn, bPtn1, bPtn2, bCnt, 0);
				}
				else
				{
					OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
					bRtn = false;
				}
			}
			else
			{
				OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
				bRtn = false;
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドDBGMSG
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchDbgMsg(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			// APL and SCA take the pattern as the third token and send device 0 or 2. PWR takes a
			// level and a 24-bit pattern and packs them as pattern shifted left 8 plus level, so
			// 'DBGMSG PWR 3 0x1234' sends device 1 with 0x123403.
			if (arrayBatch.Length > 2)
			{
				if (arrayBatch[1].Equals("APL", StringComparison.OrdinalIgnoreCase))
				{
					UInt32 ptn = (UInt32)getStringToNumber(arrayBatch[2]);

					return DbgMsgCtrlCommand(0, ptn, 0);
				}
				else if (arrayBatch[1].Equals("PWR", StringComparison.OrdinalIgnoreCase))
				{
					if (arrayBatch.Length > 3)
					{
						byte bLvl = (byte)getStringToNumber(arrayBatch[2]);
						UInt32 ptn = (UInt32)getStringToNumber(arrayBatch[3]);
						ptn = ptn << 8;
						ptn += bLvl;

						return DbgMsgCtrlCommand(1, ptn, 0);
					}
					else
					{
						OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
						bRtn = false;
					}
				}
				else if (arrayBatch[1].Equals("SCA", StringComparison.OrdinalIgnoreCase))
				{
					UInt32 ptn = (UInt32)getStringToNumber(arrayBatch[2]);

					return DbgMsgCtrlCommand(2, ptn, 0);
				}
				else
				{
					OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
					bRtn = false;
				}
			}
			else
			{
				OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
				bRtn = false;
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドMACADDR
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchMacAddr(string strBatch)
		{
			bool bRtn = true;

			bool bWrite = false;

			string[] arrayBatch = strBatch.Split(' ');

			// 'MACADDR READ' shows the address and 'MACADDR WRITE 0x001122334455' writes it; the
			// value read is only shown, not kept.
			if (arrayBatch.Length > 1)
			{
				if (arrayBatch[1].Equals("READ", StringComparison.OrdinalIgnoreCase))
				{
					UInt64 readDat = 0;
					return MacAdrReadWriteCommand(bWrite, 0, 0, out readDat);
				}
				else if (arrayBatch[1].Equals("WRITE", StringComparison.OrdinalIgnoreCase))
				{
					bWrite = true;

					if (arrayBatch.Length > 2)
					{
						UInt64 WriteDat = getStringToNumber(arrayBatch[2]);

						UInt64 readDat = 0;
						return MacAdrReadWriteCommand(bWrite, WriteDat, 0, out readDat);
					}
					else
					{
						OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
						bRtn = false;
					}
				}
				else
				{
					OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
					bRtn = false;
				}
			}
			else
			{
				OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
				bRtn = false;
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドSTARTNETUP
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchStartNetUp(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			if (arrayBatch.Length > 1)
			{
				arrayBatch[1] = arrayBatch[1].Replace("http://", "");

				return SendStartNetUpdate(arrayBatch[1], 0);
			}
			else
			{
				OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
				bRtn = false;
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドRESET
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchReset(string strBatch)
		{
			// RESET, SYSMEMBOOT and BOOTMODE ignore any arguments and use the normal timeout.
			return SystemResetCommand(0);
		}

		private bool ExecBatchSysMemBoot(string strBatch)
		{
			return SystemMemoryBootCommand(0);
		}

		private bool ExecBatchBootMode(string strBatch)
		{
			byte bBootMode = 0;
			// The mode read is shown by GetBootMode and then discarded.
			return GetBootMode(0, out bBootMode);
		}

		private bool ExecBatchExitBinaryMode(string strBatch)
		{
			byte bDispId = 0;

			string[] arrayBatch = strBatch.Split(' ');

			if (arrayBatch.Length > 1)
			{
				// Optional display id, 0 when absent or unparsable.
				bDispId = (byte)getStringToNumber(arrayBatch[1]);
			}

			return ExitBinModeCommand(bDispId, 0);
		}

		/// <summary>
		/// バッチコマンドUSEROPE
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchUserOperation(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			if (arrayBatch.Length > 2)
			{
				// Two byte values, so 'USEROPE 1 0x20' sends the data part 01 20.
				byte Ope = (byte)getStringToNumber(arrayBatch[1]);
				byte Code = (byte)getStringToNumber(arrayBatch[2]);

				return SetUserOperation(Ope, Code, 0);
			}
			else
			{
				OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
				bRtn = false;
			}

			return bRtn;
		}

		private bool ExecBatchI2cDevChk(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			if (arrayBatch.Length > 1)
			{
				byte bPort = 0;

				if (arrayBatch[1].Equals("PORT1", StringComparison.OrdinalIgnoreCase))
				{
					bPort = 1;
				}
				else if (arrayBatch[1].Equals("PORT2", StringComparison.OrdinalIgnoreCase))
				{
					bPort = 2;
				}
				else
				{
					OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
					return false;
				}

				// A fixed 60 s timeout is used instead of the configured ones, with up to three
				// tries.
				bRtn = I2cDevChkCommand(bPort, 60000);
			}
			else
			{
				OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
				bRtn = false;
			}

			return bRtn;

		}

		/// <summary>
		/// バッチコマンドI2CREAD
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchI2cDevRead(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			// Tokens are port, device address, register width, register address and length.
			// 'I2CREAD PORT1 0xA0 BIT16 0x10 4' sends port 1, device 0xA0, width 2, address 0x10
			// and length 4, and on success shows the four bytes as hex pairs.
			if (arrayBatch.Length > 5)
			{
				byte bPort = 0;

				if (arrayBatch[1].Equals("PORT1", StringComparison.OrdinalIgnoreCase))
				{
					bPort = 1;
				}
				else if (arrayBatch[1].Equals("PORT2", StringComparison.OrdinalIgnoreCase))
				{
					bPort = 2;
				}
				else
				{
					OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
					return false;
				}

				byte bDevAdr = (byte)getStringToNumber(arrayBatch[2]);
				byte bSlvType = 0;

				if (arrayBatch[3].Equals("BIT8", StringComparison.OrdinalIgnoreCase))
				{
					bSlvType = 1;
				}
				else if (arrayBatch[3].Equals("BIT16", StringComparison.OrdinalIgnoreCase))
				{
					bSlvType = 2;
				}
				else if (arrayBatch[3].Equals("BIT32", StringComparison.OrdinalIgnoreCase))
				{
					bSlvType = 4;
				}
				else
				{
					OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
					return false;
				}

				UInt32 nAddress = (UInt32)getStringToNumber(arrayBatch[4]);
				UInt16 nReadLen = (UInt16)getStringToNumber(arrayBatch[5]);

				byte[] arReadData;

				bRtn = this.I2cReadCommand(bPort, bDevAdr, bSlvType, nAddress, nReadLen, 0, out arReadData);

				// On failure, bRtn stays false and reaches the return below; the command method
				// has already shown why.
				if (bRtn == true)
				{
					OnMessage(string.Format("Read Data: {0}", BitConverter.ToString(arReadData)));

					return true;
				}
			}
			else
			{
				OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
				bRtn = false;
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドI2CWRITE
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchI2cDevWrite(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			if (arrayBatch.Length > 5)
			{
				byte bPort = 0;

				if (arrayBatch[1].Equals("PORT1", StringComparison.OrdinalIgnoreCase))
				{
					bPort = 1;
				}
				else if (arrayBatch[1].Equals("PORT2", StringComparison.OrdinalIgnoreCase))
				{
					bPort = 2;
				}
				else
				{
					OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
					return false;
				}

				byte bDevAdr = (byte)getStringToNumber(arrayBatch[2]);
				byte bSlvType = 0;

				if (arrayBatch[3].Equals("BIT8", StringComparison.OrdinalIgnoreCase))
				{
					bSlvType = 1;
				}
				else if (arrayBatch[3].Equals("BIT16", StringComparison.OrdinalIgnoreCase))
				{
					bSlvType = 2;
				}
				else if (arrayBatch[3].Equals("BIT32", StringComparison.OrdinalIgnoreCase))
				{
					bSlvType = 4;
				}
				else
				{
					OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
					return false;
				}

				UInt32 nAddress = (UInt32)getStringToNumber(arrayBatch[4]);

				List<byte> arrWriteData = new List<byte>();

				// Every token from the sixth on is one data byte, and the length check above
				// requires at least one.
				for (int n = 5; n < arrayBatch.Count(); n++)
				{
					arrWriteData.Add((byte)getStringToNumber(arrayBatch[n]));
				}

				bRtn = this.I2cWriteCommand(bPort, bDevAdr, bSlvType, nAddress, arrWriteData.ToArray(), 0);
			}
			else
			{
				OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
				bRtn = false;
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドEEPMAP
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchEepromMap(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			byte bDev = 0;
			byte bBlockNum = 0;

			// Tokens are APL or PWR, a block number and an optional CSV path. Fewer than two
			// arguments return false without a message.
			if (arrayBatch.Length > 2)
			{
				if (arrayBatch[1].Equals("APL", StringComparison.OrdinalIgnoreCase))
				{
					bDev = 0;
				}
				else if (arrayBatch[1].Equals("PWR", StringComparison.OrdinalIgnoreCase))
				{
					bDev = 1;
				}
				else
				{
					OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
					bRtn = false;
				}

				if (bRtn == true)
				{
					bBlockNum = (byte)getStringToNumber(arrayBatch[2]);
					StreamWriter fs = null;
					if (arrayBatch.Length > 3)
					{
						// The CSV file is created or overwritten before any command is sent, so a
						// failed read leaves it empty or partial.
						fs = new StreamWriter(arrayBatch[3]);
					}

					// Block 0 asks for all blocks. Numbers are read from 1 upward until the device
					// answers a block with start FFFFFFFF, size FFFF and sum address FFFFFFFF,
					// which ends the list.
					if (bBlockNum == 0)
					{
						bBlockNum = 1;
						while (true)
						{
							EepromMapInfomation emi;

							if (GetEepromMapInformation(bDev, bBlockNum, 0, out emi, true) == false)
							{
								bRtn = false;
								break;
							}

							if (emi == null)
							{
								bRtn = false;
								break;
							}

							if (emi.nStartAddress == 0xFFFFFFFF
							  && emi.nSize == 0xFFFF
							  && emi.nSumAddress == 0xFFFFFFFF)
							{
								OnMessage("Finish get EEPROM Map Information.");
								break;
							}
							else
							{
								OnMessage(String.Format("{0,0:X8}, {1,0:X4}, {2,0:X8}", emi.nStartAddress, emi.nSize, emi.nSumAddress));

								if (fs != null)
								{
									// CSV line: the block number in decimal, then start, size and
									// sum address in hex, for example '001, 00000100, 0040,
									// 00000140'.
									fs.WriteLine(String.Format("{0,0:D3}, {1,0:X8}, {2,0:X4}, {3,0:X8}", bBlockNum, emi.nStartAddress, emi.nSize, emi.nSumAddress));
								}
							}


							bBlockNum++;
						}
					}
					else
					{
						EepromMapInfomation emi;
						if (GetEepromMapInformation(bDev, bBlockNum, 0, out emi, true))
						{
							OnMessage(String.Format("{0,0:X8}, {1,0:X4}, {2,0:X8}", emi.nStartAddress, emi.nSize, emi.nSumAddress));

							if (fs != null)
							{
								fs.WriteLine(String.Format("{0,0:D3}, {1,0:X8}, {2,0:X4}, {3,0:X8}", bBlockNum, emi.nStartAddress, emi.nSize, emi.nSumAddress));
							}

						}
						else
						{
							bRtn = false;
						}
					}

					if (fs != null)
					{
						fs.Close();
					}
				}
			}
			else
			{
				bRtn = false;
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドUSRGRP
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchGetUsrGrpInf(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			ushort nUsrIndex = 0;

			// The optional CSV path is the only argument. Indices are read from 0 until the device
			// answers with the lone OVR_DATA byte, which GetUsrGrpInf returns as true with a null
			// info.
			StreamWriter fs = null;
			if (arrayBatch.Length > 1)
			{
				fs = new StreamWriter(arrayBatch[1]);
			}


			while (true)
			{
				UserGroupDataInfo ugi = null;

				if (GetUsrGrpInf(nUsrIndex, 0, out ugi, true) == false)
				{
					bRtn = false;
					break;
				}

				if (ugi == null)
				{
					OnMessage("Finish get User Group Information.");
					break;
				}
				else
				{
					OnMessage(String.Format("{0,0:D4}, {1,0:D4}, {2,0:D4}, {3,0:D4}, {4,0:D4}, {5,0:D4}, {6,0:D4}, {7,0:D4}", 
						ugi.nMaxIndex, ugi.nCtrlType, ugi.nCtrlSize, ugi.nGroupSize, ugi.nEepromId1, ugi.nEepromId2, ugi.nResetType, ugi.nCopyType));

					if (fs != null)
					{
						// The CSV line puts the index first, then the eight fields shown on
						// screen.
						fs.WriteLine(String.Format("{0,0:D3}, {1,0:D4}, {2,0:D4}, {3,0:D4}, {4,0:D4}, {5,0:D4}, {6,0:D4}, {7,0:D4}, {8,0:D4}",
							nUsrIndex, ugi.nMaxIndex, ugi.nCtrlType, ugi.nCtrlSize, ugi.nGroupSize, ugi.nEepromId1, ugi.nEepromId2, ugi.nResetType, ugi.nCopyType));
					}

					// 次の情報
					nUsrIndex++;
				}
			}

			if (fs != null)
			{
				fs.Close();
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドUSRDATA
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchGetUsrDatInf(string strBatch)
		{
			bool bRtn = true;

			string[] arrayBatch = strBatch.Split(' ');

			ushort nUsrIndex = 0;

			// Same walk as USRGRP with GetUsrDataInf: four fields per entry, the index added in
			// the CSV, and the list ended by the OVR_DATA reply.
			StreamWriter fs = null;
			if (arrayBatch.Length > 1)
			{
				fs = new StreamWriter(arrayBatch[1]);
			}

			while (true)
			{
				UserDataInfo udi = null;

				if (GetUsrDataInf(nUsrIndex, 0, out udi, true) == false)
				{
					bRtn = false;
					break;
				}

				if (udi == null)
				{
					OnMessage("Finish get User Data Setting Information.");
					break;
				}
				else
				{
					OnMessage(String.Format("{0,0:D4}, {1,0:D4}, {2,0:D4}, {3,0:D4}",
						udi.nOffset, udi.nVarType, udi.nVarSize, udi.nCyclic));
					

					if (fs != null)
					{
						fs.WriteLine(String.Format("{0,0:D4}, {1,0:D4}, {2,0:D4}, {3,0:D4}, {4,0:D4}",
							nUsrIndex, udi.nOffset, udi.nVarType, udi.nVarSize, udi.nCyclic));
					}

					// 次の情報
					nUsrIndex++;
				}
			}

			if (fs != null)
			{
				fs.Close();
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドGETSYSLOG
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchGetSysLogData(string strBatch)
		{
			bool bRtn = false;

			string[] arrayBatch = strBatch.Split(' ');

			string strPath = "";

			if (arrayBatch.Length > 1)
			{
				try
				{
					// デフォルトスクリプトパスが無効な場合実行パス起点で検索
					if (_strCurrentScriptPath.Length == 0 || !Directory.Exists(_strCurrentScriptPath))
					{
						// The fallback here is the executable's folder itself, without the Batch
						// subfolder that BATCH uses, and it stays in _strCurrentScriptPath for
						// later lines.
						Assembly myAssem = Assembly.GetEntryAssembly();
						_strCurrentScriptPath = Path.GetDirectoryName(myAssem.Location);
					}
					
					// 相対パスだった場合、スクリプトルートのバッチフォルダ下とみなし配置
					if (PathIsRelative(arrayBatch[1]))
					{
						StringBuilder SBNewPath = new StringBuilder(2048);

						IntPtr ptr = PathCombine(SBNewPath, _strCurrentScriptPath, arrayBatch[1]);
						if (ptr == IntPtr.Zero)
						{
							throw new System.Exception(Resources.INVALID_BATCH_FILE_PATH);
						}
						else
						{
							strPath = SBNewPath.ToString();
						}
					}
					else
					{
						strPath = arrayBatch[1];
					}

					ushort nSysLogSize = 0;
					UInt16 nSysLogOffset = 0;
					List<byte> lstSysLog = new List<byte>();

					bool bReadResult = true;
					// The START reply gives the total size. The log is then read in pieces of at
					// most 1024 bytes, the limit ReadSysLogData accepts, and END is sent whether
					// or not every piece arrived. A 2500-byte log is read as 1024 at 0, 1024 at
					// 1024 and 452 at 2048.
					if (StartGetLog(0, out nSysLogSize, true) == true)
					{
						while (nSysLogSize > 0)
						{
							UInt16 nReadSize = 0;

							if (nSysLogSize > 1024)
							{
								nReadSize = 1024;
							}
							else
							{
								nReadSize = nSysLogSize;
							}

							byte[] bReadDat;
							if (this.ReadSysLogData(0, nSysLogOffset, nReadSize, out bReadDat, true) == true)
							{
								// The offset equals the number of bytes collected so far, so
								// InsertRange appends.
								lstSysLog.InsertRange(nSysLogOffset, bReadDat);
							}
							else
							{
								bReadResult = false;
								break;
							}

							nSysLogOffset += nReadSize;
							nSysLogSize -= nReadSize;
						}

						this.EndGetLog(0, true);

						// The file is written only when every piece was read; nothing is saved
						// after a partial read.
						if (bReadResult == true)
						{
							File.WriteAllBytes(strPath, lstSysLog.ToArray());
							OnMessage(String.Format("Save System Log File to \"{0}\", size = {1}byte", strPath, lstSysLog.Count));
							OnMessage(Resources.COMMAND_SUCCESS);
							bRtn = true;
						}

					}
				}
				catch (System.Exception exc)
				{
					OnMessage(exc.Message);
				}
			}

			return bRtn;
		}


		/// <summary>
		/// バッチコマンドCLEARSYSLOG
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchClearSysLogData(string strBatch)
		{
			return ClearSysLogData(0);
		}


		/// <summary>
		/// バッチコマンドGETEEPROM
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchGetEepromData(string strBatch)
		{
			bool bRtn = false;

			string[] arrayBatch = strBatch.Split(' ');

			string strPath = "";

			if (arrayBatch.Length > 1)
			{
				try
				{
					// デフォルトスクリプトパスが無効な場合実行パス起点で検索
					if (_strCurrentScriptPath.Length == 0 || !Directory.Exists(_strCurrentScriptPath))
					{
						Assembly myAssem = Assembly.GetEntryAssembly();
						_strCurrentScriptPath = Path.GetDirectoryName(myAssem.Location);
					}

					// 相対パスだった場合、スクリプトルートのバッチフォルダ下とみなし配置
					if (PathIsRelative(arrayBatch[1]))
					{
						StringBuilder SBNewPath = new StringBuilder(2048);

						IntPtr ptr = PathCombine(SBNewPath, _strCurrentScriptPath, arrayBatch[1]);
						if (ptr == IntPtr.Zero)
						{
							throw new System.Exception(Resources.INVALID_BATCH_FILE_PATH);
						}
						else
						{
							strPath = SBNewPath.ToString();
						}
					}
					else
					{
						strPath = arrayBatch[1];
					}

					ushort nEepDataSize = 0;
					UInt16 nEepDataOffset = 0;
					List<byte> lstEepData = new List<byte>();

					bool bReadResult = true;
					// Same piece-by-piece read as GETSYSLOG, using the EEPROM read session
					// commands instead of the log ones.
					if (StartGetEep(0, out nEepDataSize, true) == true)
					{
						while (nEepDataSize > 0)
						{
							UInt16 nReadSize = 0;

							if (nEepDataSize > 1024)
							{
								nReadSize = 1024;
							}
							else
							{
								nReadSize = nEepDataSize;
							}

							byte[] bReadDat;
							if (this.ReadEepRomData(0, nEepDataOffset, nReadSize, out bReadDat, true) == true)
							{
								lstEepData.InsertRange(nEepDataOffset, bReadDat);
							}
							else
							{
								bReadResult = false;
								break;
							}

							nEepDataOffset += nReadSize;
							nEepDataSize -= nReadSize;
						}

						this.EndGetEep(0, true);

						if (bReadResult == true)
						{
							File.WriteAllBytes(strPath, lstEepData.ToArray());
							OnMessage(String.Format("Save EEPROM DATA File to \"{0}\", size = {1}byte", strPath, lstEepData.Count));
							OnMessage(Resources.COMMAND_SUCCESS);
							bRtn = true;
						}

					}
				}
				catch (System.Exception exc)
				{
					OnMessage(exc.Message);
				}
			}

			return bRtn;
		}

		/// <summary>
		/// バッチコマンドSETEEPROM
		/// </summary>
		/// <param name="strBatch">バッチコマンド全文字列</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBatchSetEepromData(string strBatch)
		{
			bool bRtn = false;

			string[] arrayBatch = strBatch.Split(' ');

			string strPath = "";

			if (arrayBatch.Length > 1)
			{
				try
				{
					// デフォルトスクリプトパスが無効な場合実行パス起点で検索
					if (_strCurrentScriptPath.Length == 0 || !Directory.Exists(_strCurrentScriptPath))
					{
						Assembly myAssem = Assembly.GetEntryAssembly();
						_strCurrentScriptPath = Path.GetDirectoryName(myAssem.Location);
					}

					// 相対パスだった場合、スクリプトルートのバッチフォルダ下とみなし配置
					if (PathIsRelative(arrayBatch[1]))
					{
						StringBuilder SBNewPath = new StringBuilder(2048);

						IntPtr ptr = PathCombine(SBNewPath, _strCurrentScriptPath, arrayBatch[1]);
						if (ptr == IntPtr.Zero)
						{
							throw new System.Exception(Resources.INVALID_BATCH_FILE_PATH);
						}
						else
						{
							strPath = SBNewPath.ToString();
						}
					}
					else
					{
						strPath = arrayBatch[1];
					}


					ushort nEepDataSize = 0;
					UInt16 nEepDataOffset = 0;
					// The whole file is loaded before the session starts; a missing file throws
					// and is reported by the catch.
					List<byte> lstEepData = new List<byte>(File.ReadAllBytes(strPath));

					// The file must fit within the size reported by START_SET_EEP. If it is
					// larger, no data is written, and the set mode is ended below.
					bool bStarted = StartSetEep(0, out nEepDataSize, true);
					if (bStarted == true
						&& lstEepData.Count() <= nEepDataSize)
					{
						bool bWriteResult = true;

						// 分割書き込み可能サイズごとに書き込む
						while (lstEepData.Count() > 0)
						{
							UInt16 nWriteSize = 0;

							// At most 1022 data bytes per write, the limit WriteEepRomData
							// accepts, since its two offset bytes bring the data part to 1024. A
							// 2500-byte file goes as 1022 at 0, 1022 at 1022 and 456 at 2044.
							if (lstEepData.Count() > 1022)
							{
								nWriteSize = 1022;
							}
							else
							{
								nWriteSize = (UInt16)lstEepData.Count();
							}

							if (this.WriteEepRomData(0, nEepDataOffset, lstEepData.GetRange(0, nWriteSize).ToArray(), true) == true)
							{
								lstEepData.RemoveRange(0, nWriteSize);
								nEepDataOffset += nWriteSize;
							}
							else
							{
								bWriteResult = false;
								break;
							}
						}

						// END is sent after the loop whether or not every write succeeded, and the
						// result is true only if all of them did.
						this.EndSetEep(0, true);

						if (bWriteResult == true)
						{
							bRtn = true;
						}

					}
					else if (bStarted == true)
					{
						OnMessage(String.Format(Resources.ON_ERROR_FORMAT, strBatch));
						this.EndSetEep(0, true);
					}
				}
				catch (System.Exception exc)
				{
					OnMessage(exc.Message);
				}
			}

			return bRtn;
		}

		/// <summary>
		/// バイナリ通信用コマンド単体実行用
		/// </summary>
		/// <param name="strLine">バッチ行</param>
		/// <returns>正常終了：true/異常終了：false</returns>
		private bool ExecBinCommand(string strLine)
		{
			//　行の解析
			bool bRtn = true;

			// コメント部分と前後のスペースを削除: a line that is empty after them is skipped
			strLine = System.Text.RegularExpressions.Regex.Replace(strLine, "/\\*[\\s\\S]*?\\*/|//.*", "").Trim();

			// A line that is empty after comment removal and trimming counts as success. The line
			// is passed whole to the handler, which splits it on single spaces. Lines sent
			// directly by SendBianryCommand are not space-compressed like BATCH files, so two
			// spaces in a row give an empty token that reads as 0.
			if( strLine.Length > 0)
			{
				bool bComplete = false;

				// 該当するコマンドを実行
				foreach (BatchCmdData cmdData in lstBatch)
				{
					// Prefix match, so 'test 3' and 'TESTING' both run TEST; the handler receives
					// the line in its original case.
					if ( strLine.StartsWith(cmdData.BatchCmdName, StringComparison.OrdinalIgnoreCase) )
					{
						// コマンド実行
						bRtn = cmdData.ExecuteCmd(strLine);
						bComplete = true;
						break;
					}
				}

				// コマンドが見つからなかった場合
				if ( bComplete == false )
				{
					// Unknown command text fails the line, and so the list or script that contains
					// it.
					OnMessage(String.Format(Resources.UNKOWN_COMMAND_ERROR_FORMAT, 0, strLine));
					bRtn = false;
				}
			}
			return bRtn;
		}
		#endregion

		#region バイナリ通信コマンド
        #region 共通
		/// <summary>
		/// バイナリデータの送信
		/// </summary>
		/// <param name="cmd">コマンド</param>
		/// <param name="data">データ部分</param>
		/// <param name="tmo">タイムアウト</param>
		/// <returns></returns>
		public RecievedBinData SendBinCommand(byte cmd, byte[] data, int tmo)
		{
			RecievedBinData rcvDat = null;

			// コネクションチェック
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_CONNECTED)
			{
				// コミュニケーションメソッドチェック
				if (this.eComMethod == COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_BINARY)
				{
					// Frame: SOH_DATA, command, 16-bit length, data, then the bitwise complement
					// of the byte sum of everything before it. TEST with no data gives AA 00 00 00
					// 55: the sum is AA and its complement is 55.
					List<byte> lstSnd = new List<byte>();
					lstSnd.Add(SOH_DATA);
					lstSnd.Add(cmd);

					byte bSum = 0;

					if (data != null)
					{
						// The length goes out in BitConverter byte order, 03 00 for three bytes on
						// a little-endian host. data.Length is cast to short, so only its low 16
						// bits are sent.
						byte[] bSize = BitConverter.GetBytes((short)data.Length);

						lstSnd.InsertRange(lstSnd.Count, bSize);
						lstSnd.InsertRange(lstSnd.Count, data);
					}
					else
					{
						// null data still carries a zero length, the same two zero bytes an empty
						// array gives.
						lstSnd.Add(0x00);
						lstSnd.Add(0x00);
					}

					foreach (byte dat in lstSnd)
					{
						bSum += dat;
					}
					// The byte additions wrap modulo 256, so bSum is the low byte of the true
					// total before it is complemented.
					bSum = (byte)(~bSum);

					lstSnd.Add(bSum);

					// デバッグログ変数が有効ならログを出力する
					if (_cmcst.EnableDebgMsg)
					{
						// バイナリダンプ
						OnMessage(string.Format("【S】: {0}", BitConverter.ToString(lstSnd.ToArray())));
					}

					// The collector is cleared just before the write, so only bytes that arrive
					// after this send can form the reply.
					ctrlBinaryDat.ClearData();
					if (_cmcst.CanUseTcp)
					{
						SockWrite(lstSnd.ToArray(), 0, lstSnd.Count);
					}
					else
					{
						sp.Write(lstSnd.ToArray(), 0, lstSnd.Count);
					}

					// waitRcvBinData gets the command number and the timeout in milliseconds. Each
					// caller decides from the returned State and data whether the command worked.
					rcvDat = ctrlBinaryDat.waitRcvBinData(cmd, tmo);
				}
				else
				{
					OnMessage(Resources.ERROR_COMM_METHOD);
					rcvDat = new RecievedBinData(RecievedBinData.RCVED_STATE.E_RCVED_STATE_ERROR);
				}
			}
			else
			{
				OnMessage(Resources.ERROR_NOT_CONNECTED);
				rcvDat = new RecievedBinData(RecievedBinData.RCVED_STATE.E_RCVED_STATE_ERROR);
			}

			return rcvDat;
		}

		/// <summary>
		/// バイナリデータの送信
		/// </summary>
		/// <param name="cmd">コマンド</param>
		/// <param name="data">データ部分</param>
		/// <param name="tmo">タイムアウト</param>
		/// <returns></returns>
		private RecievedBinData SendBinRawData(byte cmd, byte[] data, int tmo)
		{
			RecievedBinData rcvDat = null;

			// コネクションチェック
			if (this.eConState == CONNECTION_STATE.CONNECTION_STATE_CONNECTED)
			{
				// コミュニケーションメソッドチェック
				if (this.eComMethod == COMMUNICATION_METHOD.E_COMMUNICATION_METHOD_BINARY)
				{
					// Payload-only frame for the second phase of WRITE_PROGRAM: no SOH, command or
					// length, just the data and the complement of its byte sum, so 01 02 goes out
					// as 01 02 FC. cmd is used only for the reply wait.
					List<byte> lstSnd = new List<byte>();

					byte bSum = 0;

					if (data != null)
					{
						lstSnd.InsertRange(lstSnd.Count, data);
					}
					else
					{
						//書き込みデータがない場合送信しない
						rcvDat = new RecievedBinData(RecievedBinData.RCVED_STATE.E_RCVED_STATE_ERROR);
						// null data is refused before anything is sent.
						return rcvDat;
					}

					foreach (byte dat in lstSnd)
					{
						bSum += dat;
					}
					bSum = (byte)(~bSum);

					lstSnd.Add(bSum);

					// デバッグログ変数が有効ならログを出力する
					if (_cmcst.EnableDebgMsg)
					{
						// バイナリダンプ
						OnMessage(string.Format("【S】: {0}", BitConverter.ToString(lstSnd.ToArray())));
					}

					ctrlBinaryDat.ClearData();

					if (_cmcst.CanUseTcp)
					{
						SockWrite(lstSnd.ToArray(), 0, lstSnd.Count);
					}
					else
					{
						sp.Write(lstSnd.ToArray(), 0, lstSnd.Count);
					}

					rcvDat = ctrlBinaryDat.waitRcvBinData(cmd, tmo);
				}
				else
				{
					OnMessage(Resources.ERROR_COMM_METHOD);
					rcvDat = new RecievedBinData(RecievedBinData.RCVED_STATE.E_RCVED_STATE_ERROR);
				}
			}
			else
			{
				OnMessage(Resources.ERROR_NOT_CONNECTED);
				rcvDat = new RecievedBinData(RecievedBinData.RCVED_STATE.E_RCVED_STATE_ERROR);
			}

			return rcvDat;
		}

		#endregion

        #region Application

		/// <summary>
		/// ユーザーコマンド実行
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="param"></param>
		/// <returns></returns>
		public bool SendUserCommnad(ushort cmd, int[] param, int tmo)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// デバッグログ変数が有効ならログを出力する
			if (_cmcst.EnableDebgMsg)
			{
				OnMessage("Start User Command:");
			}

			byte[] data;

			if (param != null)
			{
				// The data part is the command as 2 bytes, then 4 bytes for each parameter, in
				// BitConverter order. Command 0x0102 with parameter 5 gives 02 01 05 00 00 00 on a
				// little-endian host.
				data = new byte[2 + (4 * param.Length)];
			}
			else
			{
				data = new byte[2];
			}

			byte[] byteVal = BitConverter.GetBytes(cmd);

			data[0] = byteVal[0];
			data[1] = byteVal[1];

			if (param != null)
			{
				for (int n = 0; n < param.Length; n++)
				{
					byteVal = BitConverter.GetBytes(param[n]);

					for (int x = 0; x < byteVal.Length; x++)
					{
						data[2 + (n * 4) + x] = byteVal[x];
					}
				}
			}

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			// Sent once, without the three-try loop most other commands use.
			rcvDat = SendBinCommand(USR_CMD, data, tmo);

			// デバッグログ変数が有効ならログを出力する
			if (_cmcst.EnableDebgMsg)
			{
				OnMessage(string.Format(Resources.SEND_USER_CMND_FORMAT, cmd));
			}

			// The cancel source exists only while a command list runs, so for direct calls this
			// check does nothing.
			if (cancelSendBinaryCmdTaskSouce != null)
			{
				if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
				{
					OnMessage(Resources.CANCELLED);
					return false;
				}
			}

			// A null result is reported as a timeout.
			if (rcvDat == null)
			{
				OnMessage(Resources.TIMEOUT);
				return false;
			}

			if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
			{
				if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == ACK_DATA)
				{
					OnMessage(Resources.COMMAND_SUCCESS);
					bRtn = true;
				}
				else if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == NACK_DATA)
				{
					OnMessage(Resources.DETECT_NACK_PACKET);
					bRtn = false;
				}
				else
				{
					OnMessage(Resources.UNKNOWN_RESPONSE);
					bRtn = false;
				}
			}
			else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
			{
				// タイムアウト
				OnMessage(Resources.TIMEOUT);
			}
			else
			{
				// エラー
				OnMessage(Resources.COMMAND_ERROR);
			}

			// デバッグログ変数が有効ならログを出力する
			if (_cmcst.EnableDebgMsg)
			{
				OnMessage("End User Command");
			}
			return bRtn;
		}

		public bool GetBootMode(int tmo, out byte mode, bool bSilent = false)
		{
			bool bRtn = false;
			mode = 0;
			RecievedBinData rcvDat = null;

			// ブートモード取得コマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			// Up to three tries. Only a reply that arrives but is not a valid ACK waits
			// waitRetryTime before the next try; a timeout retries at once.
			for (int n = 0; n < 3; n++)
			{
				rcvDat = SendBinCommand(BOOT_MODE_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				// A State of ERROR, as returned when not connected, neither logs nor waits, so all
				// three tries fail immediately.
				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					// Success is ACK plus one mode byte. 0x55 and 0xAA are named; any other value
					// is reported as unknown but still returned with true.
					if (rcvDat.nDataLen == 2
						&& rcvDat.abData[0] == ACK_DATA)
					{
						mode = rcvDat.abData[1];

						if (mode == 0x55)
						{
							this.LogOutputSelect("BootUp Main", bSilent);
						}
						else if (mode == 0xAA)
						{
							this.LogOutputSelect("BootUp Loader", bSilent);
						}
						else
						{
							this.LogOutputSelect("Unknown Boot Mode.", bSilent);
						}

						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						return true;

					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}

					Thread.Sleep(waitRetryTime);
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}
			}

			return bRtn;
		}

		public bool SystemMemoryBootCommand(int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// システムブート切り替えコマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			// Three tries, with a waitRetryTime pause after each failed try whatever the failure;
			// the first ACK returns at once. Most commands below follow this same loop.
			for (int n = 0; n < 3; n++)
			{

				rcvDat = SendBinCommand(GO_SYSTEM_BOOT_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						bRtn = true;
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

		public bool SystemResetCommand(int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// システムリセットコマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			// Same three-try ACK loop with SYS_RESET_CMD and an empty data part.
			for (int n = 0; n < 3; n++)
			{

				rcvDat = SendBinCommand(SYS_RESET_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

		public bool DbgMsgCtrlAllCommand(byte bOutPort, UInt32 ptn, bool bFuncLog, bool bEnSockBin, byte bOutCnt, int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// デバッグメッセージ出力制御コマンドのデータ部組み立て
			List<byte> data = new List<byte>();
			// Eight-byte data part: output selector, pattern in BitConverter order, function-log
			// flag, socket-binary flag and count.
			data.Add(bOutPort);
			data.InsertRange(data.Count, BitConverter.GetBytes(ptn));
			if (bFuncLog == true)
			{
				data.Add(0x01);
			}
			else
			{
				data.Add(0x00);
			}
			if (bEnSockBin == true)
			{
				data.Add(0x01);
			}
			else
			{
				data.Add(0x00);
			}
			data.Add(bOutCnt);

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{

				rcvDat = SendBinCommand(DBG_MSG_CTRL_All_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

		public bool DbgMsgCtrlAllCommand(bool bEnable, int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// デバッグメッセージ出力制御コマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			// Same command number with a one-byte data part, 01 to enable or 00 to disable
			// everything.
			if (bEnable == true)
			{
				data.Add(0x01);
			}
			else
			{
				data.Add(0x00);
			}

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{

				rcvDat = SendBinCommand(DBG_MSG_CTRL_All_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

		public bool DbgMsgCtrlCommand(byte bDev, UInt32 ptn, int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// デバッグメッセージ出力制御コマンドのデータ部組み立て
			List<byte> data = new List<byte>();
			// Five-byte data part: device number, then the pattern. ExecBatchDbgMsg uses device 0
			// for APL, 1 for PWR and 2 for SCA.
			data.Add(bDev);
			data.InsertRange(data.Count, BitConverter.GetBytes(ptn));

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{

				rcvDat = SendBinCommand(DBG_MSG_CTRL_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

		public bool MacAdrReadWriteCommand(bool bIsWrite, UInt64 WriteMac, int tmo, out UInt64 ReadMac, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// MACアドレス処理コマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			// For a write, the data part is the flag byte 1 followed by the low six bytes of
			// WriteMac, most significant first, so 0x001122334455 becomes 01 00 11 22 33 44 55. A
			// read sends the single byte 0.
			if (bIsWrite == true)
			{
				data.InsertRange(data.Count, BitConverter.GetBytes(WriteMac));
				//8Byte目をRemoveしても不定値が返ってくため、6byteで対応
				data.RemoveRange(data.Count - 2, 2);
				data.Add(1);
				data.Reverse();
			}
			else
			{
				data.Add(0);
			}

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{

				rcvDat = SendBinCommand(MAC_DATA_ACCESS_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						ReadMac = 0;
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if( bIsWrite == true )
					{
						if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
						{
							this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
							ReadMac = 0;
							return true;
						}
						else if (rcvDat.nDataLen == 1
							&& rcvDat.abData[0] == NACK_DATA)
						{
							this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
							bRtn = false;
						}
						else
						{
							this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
							bRtn = false;
						}
					}
					else
					{
						// A read reply is ACK plus six address bytes, most significant first. They
						// are reversed into the low six bytes of a UInt64, so 01 00 11 22 33 44 55
						// gives 0x001122334455.
						if (rcvDat.nDataLen == 7
							&& rcvDat.abData[0] == ACK_DATA)
						{
							this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
							List<byte> lstMacAddress = new List<byte>();

							for (int nIdx = rcvDat.abData.Count() - 1; nIdx > 0 ; nIdx--)
							{
								lstMacAddress.Add(rcvDat.abData[nIdx]);
							}
							// Padded to eight bytes, because ToUInt64 needs eight bytes from the
							// start index.
							while (lstMacAddress.Count < 8)
							{
								lstMacAddress.Add(0x00);
							}

							ReadMac = BitConverter.ToUInt64(lstMacAddress.ToArray(), 0);

							this.LogOutputSelect(String.Format("MAC ADDRESS : {0,0:X12}", ReadMac), bSilent);
							return true;
						}
						else if (rcvDat.nDataLen == 1
							&& rcvDat.abData[0] == NACK_DATA)
						{
							this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
							bRtn = false;
						}
						else
						{
							this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
							bRtn = false;
						}
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			// Every exit without a successful read sets ReadMac to 0.
			ReadMac = 0;
			return bRtn;
		}

		public bool GetUsrGrpInf(ushort nUsrGrpId, int tmo, out UserGroupDataInfo DataInfo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// ユーザーグループ設定取得コマンドのデータ部組み立て
			List<byte> data = new List<byte>();
			data.InsertRange(data.Count, BitConverter.GetBytes(nUsrGrpId));

			DataInfo = null;

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{

				rcvDat = SendBinCommand(GET_USR_GRP_INF_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					// Three reply forms. A lone OVR_DATA byte ends the list and returns true with
					// DataInfo still null. ACK plus 16 bytes fills DataInfo. A lone NACK is a
					// failed try.
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == OVR_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						return true;
					}
					else if (rcvDat.nDataLen == 17
						&& rcvDat.abData[0] == ACK_DATA)
					{
						// Skip(1) drops the ACK, so UserGroupDataInfo receives only the 16 data
						// bytes.
						DataInfo = new UserGroupDataInfo(rcvDat.abData.Skip(1).ToArray());

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

		public bool GetUsrDataInf(ushort nUsrDataId, int tmo, out UserDataInfo DataInfo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// ユーザーデータ設定取得コマンドのデータ部組み立て
			List<byte> data = new List<byte>();
			data.InsertRange(data.Count, BitConverter.GetBytes(nUsrDataId));

			DataInfo = null;

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{

				rcvDat = SendBinCommand(GET_USR_DAT_INF_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					// Same reply forms as GetUsrGrpInf, but the entry is ACK plus 8 data bytes.
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == OVR_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						return true;
					}
					else if (rcvDat.nDataLen == 9
						&& rcvDat.abData[0] == ACK_DATA)
					{
						DataInfo = new UserDataInfo(rcvDat.abData.Skip(1).ToArray());

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

		public bool GetManifestData(int tmo, Communications.E_GET_MANIFEST_MODE eManiMode, out string strManiData, out bool bAck, bool bSilent = false)
		{
			bool bRtn = false;
			bAck = false;
			strManiData = "";
			RecievedBinData rcvDat = null;

			// マニフェスト取得コマンドのデータ部組み立て
			List<byte> data = new List<byte>();
			data.Add((byte)eManiMode);

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{
				rcvDat = SendBinCommand(GET_MANI_DATA_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{

					// Text replies. ACK plus at least one byte gives bAck true. NACK plus at least
					// one byte also returns true but with bAck false, so callers must check bAck.
					// The text after the status byte is decoded as UTF-8.
					if (rcvDat.nDataLen >= 2
						&& rcvDat.abData[0] == ACK_DATA)
					{
						bAck = true;
						strManiData = Encoding.UTF8.GetString(rcvDat.abData, 1, (rcvDat.nDataLen - 1));

						this.LogOutputSelect(strManiData, bSilent);

						return true;
					}
					else if (rcvDat.nDataLen >= 2
						&& rcvDat.abData[0] == NACK_DATA)
					{
						bAck = false;
						strManiData = Encoding.UTF8.GetString(rcvDat.abData, 1, (rcvDat.nDataLen - 1));

						this.LogOutputSelect(strManiData, bSilent);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

        #endregion
        #region Update

		public bool SendStartUpdateCommand(int tmo, out ushort nBufSize, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// アップデート開始コマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			nBufSize = 0;

			// The update commands default to the long binary timeout.
			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryLongTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{
				rcvDat = SendBinCommand(START_UPDATE_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					// ACK plus a 16-bit buffer size, read from bytes 1 and 2 in BitConverter order
					// and returned in nBufSize.
					if (rcvDat.nDataLen == 3
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						nBufSize = BitConverter.ToUInt16(rcvDat.abData, 1);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						OnOutputLog(Resources.DETECT_NACK_PACKET);
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

		public bool SendEndUpdateCommand(int tmo, bool bSilent = false) 
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// アップデート終了コマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryLongTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{

				// Empty data part, three tries on the long timeout.
				rcvDat = SendBinCommand(END_UPDATE_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

		public bool SendSelectUpdateDeviceCommand(byte bDev, int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// アップデート対象デバイス指定コマンドのデータ部組み立て
			List<byte> data = new List<byte>();
			// One-byte device selector; SendUnselectUpdateDeviceCommand sends the same byte form.
			data.Add(bDev);

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryLongTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{
				rcvDat = SendBinCommand(SELECT_UPDATE_DEVICE_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

		public bool SendUnselectUpdateDeviceCommand(byte bDev, int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// アップデート対象デバイス指定解除コマンドのデータ部組み立て
			List<byte> data = new List<byte>();
			data.Add(bDev);

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryLongTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{
				rcvDat = SendBinCommand(UNSELECT_UPDATE_DEVICE_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

		public bool SendWriteProgramCommand(UInt32 nAddress, byte[] datas, int tmo, bool bSilent = false)
		{
			bool bRtn = false;

			// プログラム書き込みデータ送信コマンド
			UInt16 nLen = (UInt16)(datas.Count());

			// データ部切り替え
			// アドレス　４バイト
			// データ長　２バイト
			List<byte> data = new List<byte>();
			RecievedBinData rcvDat = null;

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryLongTimeOut;
			}

			// Header data part: start address in 4 bytes, then the data length in 2 bytes.
			// datas.Count() is cast to UInt16, so only lengths up to 65535 fit.
			data.InsertRange(data.Count, BitConverter.GetBytes(nAddress));
			data.InsertRange(data.Count, BitConverter.GetBytes(nLen));

			// WRITE PROGRAM出し
			for (int n = 0; n < 3; n++)
			{
				// Two-phase write. The header must be ACKed before the raw data is sent with
				// SendBinRawData, and the data reply must be ACK plus the same start address. A
				// failure in either phase repeats both phases from the header, up to three times.
				rcvDat = SendBinCommand(WRITE_PROGRAM_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{

						rcvDat = SendBinRawData(WRITE_PROGRAM_CMD, datas, tmo);

						if (cancelSendBinaryCmdTaskSouce != null)
						{
							if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
							{
								this.LogOutputSelect(Resources.CANCELLED, bSilent);
								return false;
							}
						}

						if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
						{
							if (rcvDat.nDataLen == 1 + 4				// 応答（ACK）＋先頭アドレス
								&& rcvDat.abData[0] == ACK_DATA)
							{

								// The echoed address is compared with the requested one; a
								// mismatch returns false at once without another try.
								UInt32 nAdrs = BitConverter.ToUInt32(rcvDat.abData, 1);
								if (nAddress == nAdrs)
								{
									this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
									Thread.Sleep(100);
									return true;
								}
								else
								{
									this.LogOutputSelect("Don't match Address.", bSilent);
									Thread.Sleep(100);
									return false;
								}
							}
							else if (rcvDat.nDataLen == 1
								&& rcvDat.abData[0] == NACK_DATA)
							{
								this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
							}
							else
							{
								this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
							}
						}
						else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
						{
							// タイムアウト
							this.LogOutputSelect(Resources.TIMEOUT, bSilent);
						}
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

		public bool ExitBinModeCommand(byte bDispId, int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// バイナリ通信終了コマンドのデータ部組み立て
			List<byte> data = new List<byte>();
			// One-byte display id with the normal timeout.
			data.Add(bDispId);

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{
				rcvDat = SendBinCommand(END_BIN_MODE_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{

						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

        #endregion
        #region Memory

		public bool MemReadCommand(byte bDev, UInt32 Address, UInt16 ReadLen, int tmo, out byte[] readDatas, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// メモリリードコマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			readDatas = null;

			// Data part: device, 4-byte address and 2-byte length.
			data.Add(bDev);
			data.InsertRange(data.Count, BitConverter.GetBytes(Address));
			data.InsertRange(data.Count, BitConverter.GetBytes(ReadLen));

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{
				rcvDat = SendBinCommand(MEM_READ_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					// Success needs ACK plus exactly ReadLen bytes, which are copied out without
					// the ACK.
					if (rcvDat.nDataLen == ReadLen + 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						readDatas = new byte[ReadLen];
						Array.Copy(rcvDat.abData, 1, readDatas, 0, ReadLen);
						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

		public bool MemWriteCommand(byte bDev, UInt32 Address, UInt16 WriteLen, int tmo, byte[] writeDatas, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			if (writeDatas == null)
			{
				return false;
			}

			// メモリライトコマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			data.Add(bDev);
			data.InsertRange(data.Count, BitConverter.GetBytes(Address));
			// Only the first WriteLen bytes of writeDatas are sent and no length field is added;
			// writeDatas must hold at least WriteLen bytes or the indexer throws.
			for (int n = 0; n < WriteLen; n++)
			{
				data.Add(writeDatas[n]);
			}

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			// Single send, with no retry loop.
			rcvDat = SendBinCommand(MEM_WRITE_CMD, data.ToArray(), tmo);

			if (cancelSendBinaryCmdTaskSouce != null)
			{
				if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
				{
					this.LogOutputSelect(Resources.CANCELLED, bSilent);
					return false;
				}
			}

			if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
			{
				if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == ACK_DATA)
				{
					this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
					bRtn = true;
				}
				else if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == NACK_DATA)
				{
					this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
					bRtn = false;
				}
				else
				{
					this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
					bRtn = false;
				}
			}
			else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
			{
				// タイムアウト
				this.LogOutputSelect(Resources.TIMEOUT, bSilent);
			}

			return bRtn;
		}

        #endregion
        #region I2C
		public bool I2cDevChkCommand(byte bPort, int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// I2Cデバイスチェックコマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			// One port byte; three tries on the long timeout unless the caller gives one.
			data.Add(bPort);

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryLongTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{

				rcvDat = SendBinCommand(I2C_DEV_CHECK_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;

		}

		public bool I2cReadCommand(byte bPort, byte bDevAdr, byte bSlvType, UInt32 Address, UInt16 ReadLen, int tmo, out byte[] readDatas, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// I2Cリードコマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			readDatas = null;

			// Nine-byte data part: port, device address, register width (1, 2 or 4), 4-byte
			// register address and 2-byte read length.
			data.Add(bPort);
			data.Add(bDevAdr);
			data.Add(bSlvType);
			data.InsertRange(data.Count, BitConverter.GetBytes(Address));
			data.InsertRange(data.Count, BitConverter.GetBytes(ReadLen));

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{
				rcvDat = SendBinCommand(I2C_DEV_READ_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == ReadLen + 1
						 && rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
						readDatas = new byte[ReadLen];
						Array.Copy(rcvDat.abData, 1, readDatas, 0, ReadLen);
						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

		public bool I2cWriteCommand(byte bPort, byte bDevAdr, byte bSlvType, UInt32 Address, byte[] writeDatas, int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			if (writeDatas == null)
			{
				return false;
			}

			// I2Cライトコマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			// Port, device address, width and 4-byte address, then all of writeDatas; the device
			// learns the data count only from the frame length.
			data.Add(bPort);
			data.Add(bDevAdr);
			data.Add(bSlvType);
			data.InsertRange(data.Count, BitConverter.GetBytes(Address));
			data.InsertRange(data.Count, writeDatas);

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}


			rcvDat = SendBinCommand(I2C_DEV_WRITE_CMD, data.ToArray(), tmo);

			if (cancelSendBinaryCmdTaskSouce != null)
			{
				if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
				{
					this.LogOutputSelect(Resources.CANCELLED, bSilent);
					return false;
				}
			}

			if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
			{
				if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == ACK_DATA)
				{
					this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
					bRtn = true;
				}
				else if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == NACK_DATA)
				{
					this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
					bRtn = false;
				}
				else
				{
					this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
					bRtn = false;
				}
			}
			else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
			{
				// タイムアウト
				this.LogOutputSelect(Resources.TIMEOUT, bSilent);
			}

			return bRtn;
		}

        #endregion
        #region EEPROM
		public bool EepromReadCommand(byte bDev, byte bKind, UInt16 Address, UInt16 ReadLen, int tmo, out byte[] readDatas, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// EEPROMリードコマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			readDatas = null;

			// Device, kind, 16-bit address and 16-bit length.
			data.Add(bDev);
			data.Add(bKind);
			data.InsertRange(data.Count, BitConverter.GetBytes(Address));
			data.InsertRange(data.Count, BitConverter.GetBytes(ReadLen));

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			// Sent once; success needs ACK plus exactly ReadLen bytes.
			rcvDat = SendBinCommand(EEPROM_READ_CMD, data.ToArray(), tmo);

			if (cancelSendBinaryCmdTaskSouce != null)
			{
				if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
				{
					this.LogOutputSelect(Resources.CANCELLED, bSilent);
					return false;
				}
			}

			if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
			{
				if (rcvDat.nDataLen == ReadLen + 1
					&& rcvDat.abData[0] == ACK_DATA)
				{
					this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
					readDatas = new byte[ReadLen];
					Array.Copy(rcvDat.abData, 1, readDatas, 0, ReadLen);
					bRtn = true;
				}
				else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
				{
					this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
					bRtn = false;
				}
				else
				{
					this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
					bRtn = false;
				}
			}
			else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
			{
				// タイムアウト
				this.LogOutputSelect(Resources.TIMEOUT, bSilent);
			}

			return bRtn;
		}

		public bool EepromWriteCommand(byte bDev, byte bKind, UInt16 Address, UInt16 WriteLen, int tmo, byte[] writeDatas, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// EEPROMライトコマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			// Device, kind and 16-bit address, then all of writeDatas. Sent once.
			data.Add(bDev);
			data.Add(bKind);
			data.InsertRange(data.Count, BitConverter.GetBytes(Address));
			data.InsertRange(data.Count, writeDatas);

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			rcvDat = SendBinCommand(EEPROM_WRITE_CMD, data.ToArray(), tmo);

			if (cancelSendBinaryCmdTaskSouce != null)
			{
				if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
				{
					this.LogOutputSelect(Resources.CANCELLED, bSilent);
					return false;
				}
			}

			if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
			{
				if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == ACK_DATA)
				{
					this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
					bRtn = true;
				}
				else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
				{
					this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
					bRtn = false;
				}
				else
				{
					this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
					bRtn = false;
				}
			}
			else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
			{
				// タイムアウト
				this.LogOutputSelect(Resources.TIMEOUT, bSilent);
			}

			return bRtn;
		}

        #endregion
        #region Network
		/// <summary>
		/// ネットワーク通信アップデート起動
		/// </summary>
		/// <param name="strServerAddr"></param>
		/// <param name="tmo"></param>
		/// <returns></returns>
		public bool SendStartNetUpdate(string strServerAddr, int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// ネットワークアップデート起動コマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			// The address text is sent as ASCII bytes with no terminator; its length appears only
			// in the frame header. Sent once.
			data.InsertRange(data.Count, Encoding.ASCII.GetBytes(strServerAddr));

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			rcvDat = SendBinCommand(START_NET_UP_CMD, data.ToArray(), tmo);

			if (cancelSendBinaryCmdTaskSouce != null)
			{
				if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
				{
					this.LogOutputSelect(Resources.CANCELLED, bSilent);
					return false;
				}
			}

			if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
			{
				if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == ACK_DATA)
				{
					this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

					return true;

				}
				else if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == NACK_DATA)
				{
					this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);

					// 失敗
					bRtn = false;
				}
				else
				{
					this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);

					// 失敗
					bRtn = false;
				}

			}
			else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
			{
				// タイムアウト
				this.LogOutputSelect(Resources.TIMEOUT, bSilent);
			}

			return bRtn;
		}
        #endregion
        #region User II Operation

		public bool SetUserOperation(byte Ope, byte code, int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			// ユーザー操作設定コマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			// Two bytes, operation then code. Sent once.
			data.Add(Ope);
			data.Add(code);

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			rcvDat = SendBinCommand(SET_USER_OPE_CMD, data.ToArray(), tmo);

			if (cancelSendBinaryCmdTaskSouce != null)
			{
				if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
				{
					this.LogOutputSelect(Resources.CANCELLED, bSilent);
					return false;
				}
			}

			if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
			{
				if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == ACK_DATA)
				{
					this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
					bRtn = true;
				}
				else if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == NACK_DATA)
				{
					this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
					bRtn = false;
				}
				else
				{
					this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
					bRtn = false;
				}

			}
			else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
			{
				// タイムアウト
				this.LogOutputSelect(Resources.TIMEOUT, bSilent);
			}

			return bRtn;
		}

        #endregion
        #region Map
		public bool GetEepromMapInformation(byte bDev, byte bBlockNum, int tmo, out EepromMapInfomation emi, bool bSilent = false)
		{
			bool bRtn = false;
			// emi is created before the first send, so callers never get null from this method
			// even when it fails.
			emi = new EepromMapInfomation();
			RecievedBinData rcvDat = null;

			// EEPROMマップ取得コマンドのデータ部組み立て
			List<byte> data = new List<byte>();

			data.Add(bDev);
			data.Add(bBlockNum);

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{
				rcvDat = SendBinCommand(EEPROM_MAP_CMD, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					// Reply: ACK, echoed block number, 4-byte start address, 2-byte size and
					// 4-byte sum address, 12 bytes in all. A different block number counts as a
					// failed try and is retried.
					if (rcvDat.nDataLen == 8 + 4
						&& rcvDat.abData[0] == ACK_DATA)
					{
						if (rcvDat.abData[1] == bBlockNum)
						{
							this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);
							emi.nStartAddress = BitConverter.ToUInt32(rcvDat.abData, 2);
							emi.nSize = BitConverter.ToUInt16(rcvDat.abData, 2 + 4);
							emi.nSumAddress = BitConverter.ToUInt32(rcvDat.abData, 2 + 4 + 2);
							return true;
						}
						else
						{
							this.LogOutputSelect("Block Number is wrong.", bSilent);
							bRtn = false;
						}
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						OnOutputLog(Resources.DETECT_NACK_PACKET);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}
        #endregion
        #region Log
		public bool ReadSysLogData(int tmo, UInt16 nOffsetAddr, UInt16 nReadSize, out byte[] ReadDatas, bool bSilent = false)
		{
			bool bRtn = false;

			List<byte> data = new List<byte>();
			RecievedBinData rcvDat = null;

			ReadDatas = null;

			// More than 1024 bytes per read is refused before sending, so callers split larger
			// reads.
			if (nReadSize > 1024)
			{
				return false;
			}

			// Data part: 16-bit offset, then 16-bit size. The reply must be ACK plus exactly
			// nReadSize bytes.
			data.InsertRange(data.Count, BitConverter.GetBytes(nOffsetAddr));
			data.InsertRange(data.Count, BitConverter.GetBytes(nReadSize));

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{
				rcvDat = SendBinCommand(READ_LOG_DATA, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1 + nReadSize
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						ReadDatas = new byte[nReadSize];
						Array.Copy(rcvDat.abData, 1, ReadDatas, 0, nReadSize);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

		public bool StartGetLog(int tmo, out ushort nLogDataSize, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			nLogDataSize = 0;

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryLongTimeOut;
			}

			// No data part. The reply is ACK plus a 16-bit log size; ExecBatchGetSysLogData
			// follows with ReadSysLogData calls and then EndGetLog.
			for (int n = 0; n < 3; n++)
			{
				// START LOG 送信
				rcvDat = SendBinCommand(START_GET_LOG, null, tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 2 + 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						nLogDataSize = BitConverter.ToUInt16(rcvDat.abData, 1);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect("\t" + Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect("\t" + Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}

				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect("\t" + Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

		public bool EndGetLog(int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			// Closes the log session with no data part, using the normal timeout.
			for (int n = 0; n < 3; n++)
			{
				// END LOG 送信
				rcvDat = SendBinCommand(END_GET_LOG, null, tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect("\t" + Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect("\t" + Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}

				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect("\t" + Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

		public bool ClearSysLogData(int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			// Same three-try loop with CLEAR_LOG_DATA and no data part.
			for (int n = 0; n < 3; n++)
			{
				// CLEAR LOG 送信
				rcvDat = SendBinCommand(CLEAR_LOG_DATA, null, tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect("\t" + Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect("\t" + Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}

				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect("\t" + Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

		/// <summary>
		/// メイン用EEPROMリードコマンドのデータ部組み立て
		/// </summary>
		/// <param name="tmo"></param>
		/// <param name="nOffsetAddr"></param>
		/// <param name="nReadSize"></param>
		/// <param name="ReadDatas"></param>
		/// <returns></returns>
		public bool ReadEepRomData(int tmo, UInt16 nOffsetAddr, UInt16 nReadSize, out byte[] ReadDatas, bool bSilent = false)
		{
			bool bRtn = false;

			List<byte> data = new List<byte>();
			RecievedBinData rcvDat = null;

			ReadDatas = null;

			// Same limit and layout as ReadSysLogData, for the main EEPROM image.
			if (nReadSize > 1024)
			{
				return false;
			}

			data.InsertRange(data.Count, BitConverter.GetBytes(nOffsetAddr));
			data.InsertRange(data.Count, BitConverter.GetBytes(nReadSize));

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{
				rcvDat = SendBinCommand(READ_EEP_DATA, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1 + nReadSize
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						ReadDatas = new byte[nReadSize];
						Array.Copy(rcvDat.abData, 1, ReadDatas, 0, nReadSize);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}
				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

		public bool StartGetEep(int tmo, out ushort nEepDataSize, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			nEepDataSize = 0;

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryLongTimeOut;
			}

			// Opens the EEPROM read session; the reply's 16-bit value is the image size in bytes.
			for (int n = 0; n < 3; n++)
			{
				// START GET EEP 送信
				rcvDat = SendBinCommand(START_GET_EEP, null, tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 2 + 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						nEepDataSize = BitConverter.ToUInt16(rcvDat.abData, 1);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect("\t" + Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect("\t" + Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}

				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect("\t" + Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

		public bool EndGetEep(int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			// Closes the EEPROM read session.
			for (int n = 0; n < 3; n++)
			{
				// END GET EEP 送信
				rcvDat = SendBinCommand(END_GET_EEP, null, tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect("\t" + Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect("\t" + Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}

				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect("\t" + Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

		public bool WriteEepRomData(int tmo, UInt16 nOffsetAddr, byte[] WriteDatas, bool bSilent = false)
		{
			bool bRtn = false;

			List<byte> data = new List<byte>();
			RecievedBinData rcvDat = null;

			// Up to 1022 data bytes, so with the 2-byte offset the data part is at most 1024.
			if (WriteDatas.Count() > 1022)
			{
				return false;
			}

			data.InsertRange(data.Count, BitConverter.GetBytes(nOffsetAddr));
			data.InsertRange(data.Count, WriteDatas);

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			for (int n = 0; n < 3; n++)
			{
				rcvDat = SendBinCommand(WRITE_EEP_DATA, data.ToArray(), tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect(Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect(Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}

				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect(Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}
			return bRtn;
		}

		public bool StartSetEep(int tmo, out ushort nEepDataSize, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			nEepDataSize = 0;

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryLongTimeOut;
			}

			// The size in the reply is the most the device takes. ExecBatchSetEepromData compares
			// the file length with it before writing.
			for (int n = 0; n < 3; n++)
			{
				// START SET EEP 送信
				rcvDat = SendBinCommand(START_SET_EEP, null, tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 2 + 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						nEepDataSize = BitConverter.ToUInt16(rcvDat.abData, 1);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect("\t" + Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect("\t" + Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}

				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect("\t" + Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

		public bool EndSetEep(int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			// Closes the EEPROM write session.
			for (int n = 0; n < 3; n++)
			{
				// END SET EEP 送信
				rcvDat = SendBinCommand(END_SET_EEP, null, tmo);

				if (cancelSendBinaryCmdTaskSouce != null)
				{
					if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
					{
						this.LogOutputSelect(Resources.CANCELLED, bSilent);
						return false;
					}
				}

				if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
				{
					if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == ACK_DATA)
					{
						this.LogOutputSelect(Resources.COMMAND_SUCCESS, bSilent);

						return true;
					}
					else if (rcvDat.nDataLen == 1
						&& rcvDat.abData[0] == NACK_DATA)
					{
						this.LogOutputSelect("\t" + Resources.DETECT_NACK_PACKET, bSilent);
						bRtn = false;
					}
					else
					{
						this.LogOutputSelect("\t" + Resources.UNKNOWN_RESPONSE, bSilent);
						bRtn = false;
					}

				}
				else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
				{
					// タイムアウト
					this.LogOutputSelect("\t" + Resources.TIMEOUT, bSilent);
				}

				Thread.Sleep(waitRetryTime);
			}

			return bRtn;
		}

        #endregion
        #region Test
		public bool Test(int tmo, bool bSilent = false)
		{
			bool bRtn = false;
			RecievedBinData rcvDat = null;

			if (tmo == 0)
			{
				tmo = (int)this._cmcst.BinaryNormalTimeOut;
			}

			// One TEST_CMD with no data and no retry; ConnectComBinary and ExecBatchTest supply
			// their own repeats. Only a lone ACK passes.
			rcvDat = SendBinCommand(TEST_CMD, null, tmo);

			if (cancelSendBinaryCmdTaskSouce != null)
			{
				if (cancelSendBinaryCmdTaskSouce.IsCancellationRequested)
				{
					this.LogOutputSelect(Resources.CANCELLED, bSilent);
					return false;
				}
			}

			if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_NORMAL)
			{
				if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == ACK_DATA)
				{
					this.LogOutputSelect("\tPASS", bSilent);
					bRtn = true;
				}
				else if (rcvDat.nDataLen == 1
					&& rcvDat.abData[0] == NACK_DATA)
				{
					this.LogOutputSelect("\t" + Resources.DETECT_NACK_PACKET, bSilent);
					bRtn = false;
				}
				else
				{
					this.LogOutputSelect("\t" + Resources.UNKNOWN_RESPONSE, bSilent);
					bRtn = false;
				}
			}
			else if (rcvDat.State == RecievedBinData.RCVED_STATE.E_RCVED_STATE_TIMEOUT)
			{
				// タイムアウト
				this.LogOutputSelect("\t" + Resources.TIMEOUT, bSilent);
			}

			return bRtn;
		}
        #endregion
        #region Debug

		public bool EepromRead()
		{
			bool bRtn = true;

			return bRtn;
		}
        #endregion

        #region バイナリ受信処理
		/// <summary>
		/// バイナリ受信データ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="data"></param>
		private void OnBinDataReceived(object sender, RecievedBinData data)
		{
			// デバッグログ変数が有効ならログを出力する
			if (_cmcst.EnableDebgMsg)
			{
				// バイナリダンプ
				OnMessage(string.Format("【R】: {0}-{1}-{2}-{3}", 
					SOH_DATA, data.nCmdNo, data.nDataLen, BitConverter.ToString(data.abData)));
			}

			// Replies with command number 0xFF carry text from the device, which is decoded as
			// Shift_JIS and shown. The debug dump above shows SOH, command and length as decimal
			// numbers and the data as hex pairs.
			if (data.nCmdNo == 0xFF)
			{
				// バッチコマンド応答

				Encoding enc = Encoding.GetEncoding("Shift_JIS");
				string strMsg = enc.GetString(data.abData, 0, data.nDataLen);

				OnMessage(strMsg);
			}

		}
		#endregion
		#endregion
	}
}

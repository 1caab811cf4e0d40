/*
 * Builds an outgoing ASCII extended command frame from five text fields and a one-byte checksum.
 * The constructor with arguments stores ID, response, process, command and parameter. getSendData
 * joins them as "+ID,Resp,Proc,Cmd,Param," and appends the checksum as two uppercase hex digits.
 * The checksum is chosen so that a receiver adding every byte plus the checksum value gets zero
 * mod 256.
 */
using System.Text;

namespace Communication
{
    public class AsciiExtCmdData
    {
        private string _strId = "";
        private string _strProc = "";
        private string _strResp = "";
        private string _strCmd = "";
        private string _strParam = "";
        /// <summary>
        /// The parameterless constructor leaves every field as an empty string, so getSendData
        /// yields "+,,,,," plus its checksum.
        /// </summary>
        public AsciiExtCmdData(){}
        public string ID
        {
            get
            {
                return (_strId);
            }
        }
        public string COMMAND
        {
            get
            {
                return (_strCmd);
            }
        }
        public string PARAM
        {
            get
            {
                return (_strParam);
            }
        }
        
        /// <summary>
        /// 送信用のコンストラクタ
        /// </summary>
        /// <param name="ID">ID(通信コマンドのため、相手に渡されない)</param>
        /// <param name="Resp">Resp</param>
        /// <param name="Proc">Proc</param>
        /// <param name="Cmd">Cmd</param>
        /// <param name="Param">Param</param>
        public AsciiExtCmdData(string ID, string Resp, string Proc, string Cmd, string Param)
        {
            _strId = ID;
            _strProc = Proc;
            _strResp = Resp;
            _strCmd = Cmd;
            _strParam = Param;
        }

        /// <summary>
        /// チェックサム付き送信文字列取得
        /// </summary>
        /// <returns>チェックサム付き送信文字列</returns>
        public string getSendData()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("+");
            sb.Append(_strId);
            sb.Append(",");
            sb.Append(_strResp);
            sb.Append(",");
            sb.Append(_strProc);
            sb.Append(",");
            sb.Append(_strCmd);
            sb.Append(",");
            sb.Append(_strParam);
            sb.Append(",");

            byte[] bData = System.Text.Encoding.ASCII.GetBytes(sb.ToString());
            byte bSum = 0x00;
            // The byte sum wraps mod 256 and covers every character up to and including the last
            // comma.
            foreach (byte b in bData)
            {
                bSum += b;
            }
            // Negating and adding one gives the two's complement of the 8-bit sum. For a sum of
            // 0x3A this yields 0xC6, and 0x3A + 0xC6 wraps to 0x00.
            bSum = (byte)((~bSum) + 1);
            sb.Append(string.Format("{0:X2}",bSum));

            return(sb.ToString());
        }
    }
}

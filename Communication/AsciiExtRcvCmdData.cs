/*
 * Parses one received ASCII extended reply line into ID, status, command and parameter. It also
 * flags whether the line failed the format check or the checksum. The constructor does all the
 * work, and the getters only expose its results, which stay empty strings when the format check
 * fails.
 */
using System.Text;
using System.Text.RegularExpressions;


namespace Communication
{
    public class AsciiExtRcvCmdData
    {
        private string _strId = "";
        private string _strStatus = "";
        private string _strCmd = "";
        private string _strParam = "";
        private bool _bSumError = false;
        private bool _bFrmtError = false;

        public string ID
        {
            get
            {
                return (_strId);
            }
        }

        public string STATUS
        {
            get
            {
                return (_strStatus);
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

        public bool SUM_ERROR
        {
            get
            {
                return (_bSumError);
            }
        }

        public bool FRMT_ERROR
        {
            get
            {
                return (_bFrmtError);
            }
        }

        /// <summary>
        /// 受信Ascii拡張コマンド解析コンストラクタ
        /// </summary>
        /// <param name="strRcv">受信文字列</param>
        public AsciiExtRcvCmdData(string strRcv)
        {
            // The line must be "+", then an ID of one to three digits or X, then status, command
            // and parameter separated by commas. Command and parameter may not end in a backslash.
            // The final field is two hex digits or one or two X, and IgnoreCase lets letters be
            // either case.
            Regex pa = new Regex(@"^[+](?<id>\d{1,3}|X|x),(?<status>[a-z0-9]+),(?<command>[A-Za-z0-9*]+)(?<!\\),(?<param>[!-~]+)(?<!\\),(?<cs>[A-Fa-f0-9]{2}|X{1,2}|x{1,2})$", RegexOptions.Singleline | RegexOptions.IgnoreCase);

            if (pa.IsMatch(strRcv))
            {
                MatchCollection mc = pa.Matches(strRcv);

                _strId = mc[0].Groups["id"].Value;
                _strStatus = mc[0].Groups["status"].Value;
                _strCmd = mc[0].Groups["command"].Value;
                _strParam = mc[0].Groups["param"].Value;
                string strCS = mc[0].Groups["cs"].Value;

                //チェックサム検査
                byte bSum;
                // A checksum of X or XX fails the hex parse, which sets bSum to 0, so such lines
                // pass the test below without any byte being added.
                if (byte.TryParse(strCS, System.Globalization.NumberStyles.HexNumber, null, out bSum))
                {
                    byte[] bData = System.Text.Encoding.ASCII.GetBytes(strRcv);

                    // Adds every byte up to and including the comma before the checksum field. For
                    // bytes summing to 0x3A with a received checksum of C6, the total wraps to 0
                    // and no error is flagged.
                    for (int i = 0; i < (strRcv.Length - strCS.Length); i++)
                    {
                        bSum += bData[i];
                    }
                }

                //比較
                if (bSum != 0)
                {
                    _bSumError = true;
                }
            }
            else
            {
                _bFrmtError = true;
            }
        }
    }
}

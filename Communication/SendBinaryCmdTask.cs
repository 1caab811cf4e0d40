/*
 * Carries a binary send's result (success flag defaulting to true, message) and its batch strings.
 */
using System.Net.Sockets;
using System.Windows.Forms;

namespace Communication
{
    #region "バイナリ送信スレッド"
    internal class SendBinaryCmdTaskResult
    {
        public bool bResult = true;
        public string strMsg;
    }
    internal class SendBinaryCmdTaskArg
    {
        public string[] strBatches;
    }
    #endregion



    
}

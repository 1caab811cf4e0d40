/*
 * Carries a socket receive step's result (success flag defaulting to true, message) and its
 * method, TcpClient and NetworkStream.
 */
using System.Net.Sockets;
using System.Windows.Forms;

namespace Communication
{
    #region "receive task"
    internal class SockReceiveTaskResult
    {
        public bool bResult = true;
        public string strMsg;
    }

    internal class SockReceiveTaskArg
    {
        public COMMUNICATION_METHOD CommMethod;
        public TcpClient tc;
        public NetworkStream ns;
    }
    #endregion

    
}

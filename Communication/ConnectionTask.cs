/*
 * Carries a connection step's result (success flag defaulting to true, message) and its method and
 * settings.
 */
using System.Net.Sockets;
using System.Windows.Forms;

namespace Communication
{
    internal class ConnectionTaskResult
    {
        public bool bResult = true;
        public string strMsg;
    }

    internal class ConnectionTaskArg
    {
        public COMMUNICATION_METHOD CommMethod;
        public CommunicationSetting ct;
    }
}

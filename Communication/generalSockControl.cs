/*
 * Drives a line-based text session over a connected TcpClient. login answers a "Login:" prompt
 * with the user name and a "Password:" prompt with the password, each followed by CRLF, and then
 * expects "OK". sendcommand discards pending input, writes one command line and returns the text
 * that arrived shortly after, with status endings stripped. Both throw when the client reports
 * that it is not connected.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace Communication
{
    public class generalSockControl
    {
        /// <summary>
        /// ログイン処理を行うメソッド
        /// </summary>
        /// <param name="client">ログインに使うTcpClient</param>
        /// <param name="username">ログインに使うユーザ名</param>
        /// <param name="password">ログインに使うパスワード</param>
        public void login(TcpClient client, string username, string password)
        {

            // Connected reflects the socket state as of its last operation, so a dropped peer may
            // only show up later as a failed read or write.
            if (client.Connected)
            {
                NetworkStream ns = client.GetStream();

                byte[] data = new byte[1024];

                // A single Read is expected to hold the whole prompt; a prompt split across
                // packets fails the check and throws. Each check reads only the bytes received.
                int nRead = ns.Read(data, 0, data.Length);

                // Each step reads once, blocking until data arrives. A reply missing the expected
                // text, including an empty read after the peer closes, throws "Login Incorrect".
                if (Encoding.GetEncoding("ASCII").GetString(data, 0, nRead).Contains("Login:"))
                {
                    byte[] usernameBytes = Encoding.GetEncoding("ASCII").GetBytes(username + "\r\n");

                    ns.Write(usernameBytes, 0, usernameBytes.Length);
                }
                else
                {
                    throw new System.Exception("Login Incorrect");
                }

                nRead = ns.Read(data, 0, data.Length);

                if (Encoding.GetEncoding("ASCII").GetString(data, 0, nRead).Contains("Password:"))
                {
                    byte[] passwordBytes = Encoding.GetEncoding("ASCII").GetBytes(password + "\r\n");
                    ns.Write(passwordBytes, 0, passwordBytes.Length);
                }
                else
                {
                    throw new System.Exception("Login Incorrect");
                }

                nRead = ns.Read(data, 0, data.Length);

                // Success needs only "OK" somewhere in the final reply.
                if (Encoding.GetEncoding("ASCII").GetString(data, 0, nRead).Contains("OK"))
                {
                    return;
                }
                else
                {
                    throw new System.Exception("Login Incorrect");
                }
            }
            else
            {
                throw new System.Exception("Client not connected.");
            }

        }

        /// <summary>
        /// TCP/IP通信でテストコマンドを送信するメソッド
        /// </summary>
        /// <param name="client">コマンドを送信するのに使うTCPClient</param>
        /// <param name="command">文字列で送信する通信コマンド</param>
        /// <returns></returns>
        public string sendcommand(TcpClient client, string command)
        {
            string returndata = "";
            if (client.Connected)
            {
                NetworkStream ns = client.GetStream();
                byte[] flushdata = new byte[1024];

                // Drains output already waiting so that it is not mistaken for this command's
                // reply.
                while (ns.DataAvailable)
                {
                    ns.Read(flushdata, 0, flushdata.Length);
                }

                byte[] senddata = Encoding.GetEncoding("ASCII").GetBytes(command + "\r\n");
                ns.Write(senddata, 0, senddata.Length);
                // The reply is collected only from what has arrived within 100 ms; each read
                // appends only the bytes that it received.
                System.Threading.Thread.Sleep(100);

                while(ns.DataAvailable)
                {
                    senddata = new byte[1024];
                    int nRead = ns.Read(senddata, 0, senddata.Length);
                    // Bytes above 0x7F decode as '?' with the ASCII encoding.
                    returndata += Encoding.GetEncoding("ASCII").GetString(senddata, 0, nRead);
                }

                // Removes each space, three digits and CRLF, e.g. "VALUE 12 200\r\n" becomes
                // "VALUE 12". Other line endings in the reply stay.
                returndata = Regex.Replace(returndata, " \\d\\d\\d\\r\\n", "");
            }
            else
            {
                throw new System.Exception("Client not connected.");
            }
            return returndata;
        }
    }
}

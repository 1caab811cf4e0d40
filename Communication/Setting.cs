/*
 * Defines the values used to describe a serial or LAN connection: baud rates, the communication
 * method, and connection errors and states. baud_rate holds a single rate in which 0 stands for
 * auto.
 */
using System.Windows.Forms;
using System.Xml.Serialization;




namespace Communication
{
    public enum BAUD_RATE
    {
        [System.ComponentModel.DescriptionAttribute("auto")]
        E_BAUDRATE_AUTO = 0,
        [System.ComponentModel.DescriptionAttribute("9600")]
        E_BAUDRATE_9600 = 9600,
        [System.ComponentModel.DescriptionAttribute("19200")]
        E_BAUDRATE_19200 = 19200,
        [System.ComponentModel.DescriptionAttribute("38400")]
        E_BAUDRATE_38400 = 38400,
        [System.ComponentModel.DescriptionAttribute("115200")]
        E_BAUDRATE_115200 = 115200,
    }

    public class baud_rate
    {
        private ushort nBaud;
        public baud_rate(ushort bd)
        {
            this.nBaud = bd;
        }
        public ushort Baudrate
        {
            set
            {
                this.nBaud = value;
            }
            get
            {
                return this.nBaud;
            }
        }

        public override string ToString()
        {
            // Zero shows as "Auto", and any other value shows as its number. For example, 9600
            // shows as "9600".
            if (this.nBaud == 0)
            {
                return "Auto";
            }
            return this.nBaud.ToString();
        }
    }

    public enum BAUD_RATE_INDEX
    {
        E_BAUDRATE_INDEX_9600 = 0,
        E_BAUDRATE_INDEX_19200,
        E_BAUDRATE_INDEX_38400,
        /// <summary>
        /// An alias of the 38400 index, so its value is 2 and the 115200 index that follows gets 3.
        /// </summary>
        E_BAUDRATE_INDEX_MAX_AUTO = E_BAUDRATE_INDEX_38400,
        E_BAUDRATE_INDEX_115200,
    }

    #region commDlgGlobalDefines
    public enum COMMUNICATION_METHOD
    {
        /// <summary>
        /// No method yet: the value before any connection.
        /// </summary>
        E_COMMUNICATION_METHOD_NONE = -1,
        /// <summary>
        /// After the explicit -1, ASCII is 0, Binary is 1 and E_MAX_COMMUNICATION_METHOD is 2. The
        /// last one is listed with the description "Binary(no BCC)".
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("ASCII")]
        E_COMMUNICATION_METHOD_ASCII = 0,
        [System.ComponentModel.DescriptionAttribute("Binary")]
        E_COMMUNICATION_METHOD_BINARY,
        [System.ComponentModel.DescriptionAttribute("Binary(no BCC)")]
        E_MAX_COMMUNICATION_METHOD,
    }

    public enum CONNECTION_ERROR_STATE
    {
        CONNECTION_ERROR_NONE = 0,    // No error

        CONNECTION_ERROR_PORT,        // In case of OPEN PORT error

        CONNECTION_ERROR_RESP,        // In case of RESPONSE error

        CONNECTION_ERROR_ALREADY_OPEN  // In case of already open
    };

    /// <summary>
    /// Values run from 0 for NONE to 4 for CLOSEING, in the order written.
    /// </summary>
    public enum CONNECTION_STATE { CONNECTION_STATE_NONE = 0, CONNECTION_STATE_CONNECTING, CONNECTION_STATE_CONNECTED, CONNECTION_STATE_CANCELING, CONNECTION_STATE_CLOSEING };
    #endregion // commDlgGlobalDefines

}

using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml.Serialization;


using System.Resources;

namespace FirmUpdater
{
	/// <summary>
	/// FirmwareUpdater 設定データ
	/// </summary>
	[XmlRoot("settings")]
	public class SettingData
	{
		private string LastComPortName = "";
		private string LastHostName = "";
		/// <summary>
		/// Defaults apply when the XML omits an element, since the serializer only calls setters
		/// for elements present.
		/// </summary>
		private string LastDataPortNumber = "10008";

		/// <summary>
		/// XML get/setシリアライザ定義 ComPortName
		/// </summary>
		[XmlElement("comPort")]
		public string ComPortName
		{
			get { return LastComPortName; }
			set { LastComPortName = value; }
		}
		
		/// <summary>
		/// XML get/setシリアライザ定義 HostName
		/// </summary>
		[XmlElement("hostName")]
		public string HostName
		{
			get { return LastHostName; }
			set { LastHostName = value; }
		}
        
        /// <summary>
        /// XML get/setシリアライザ定義 PortNumber
        /// </summary>
        [XmlElement("dataPort")]
        public string DataPort
        {
            // Kept as text, so the value is not checked as a port number here.
            get { return LastDataPortNumber; }
            set { LastDataPortNumber = value; }
        }
	}	
}

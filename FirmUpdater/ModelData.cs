/*
 * Describes a model and its updatable devices as XML read by XmlSerializer, with a model root
 * element, a devices wrapper and one device element per DeviceInformation. ModelData holds model
 * settings and derives SeriesId, DeviceData owns the device list, and each DeviceInformation pairs
 * its XML configuration with runtime fields for versions, checksums, CRC and flags.
 * DeviceData.ClearData resets those runtime fields across the list by calling each device's
 * ClearData.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace FirmUpdater
{
    [XmlRoot("model")]
    public class ModelData
    {
        public enum E_VERSION_UP_TYPE
        {
            VERSION_UP_TYPE_DISPLAY,
            VERSION_UP_TYPE_OPTION,
            NUM_OF_VERSION_UP_TYPE
        }
    
        [XmlElement("name")]
        public string Name { get; set; }
        [XmlElement("description")]
        public string Description { get; set; }
        /// <summary>
        /// The element text must match an enum member name exactly, such as VERSION_UP_TYPE_OPTION,
        /// or deserialization fails.
        /// </summary>
        [XmlElement("versionUpType")]
        public E_VERSION_UP_TYPE verUpType { get; set; }
        [XmlElement("defaultFolderPath")]
        public string DefaultFolderPath { get; set; }
        [XmlElement("seriesNumber")]
        public string SeriesNumber { get; set; }
        [XmlElement("panelSize")]
        public string PanelSize { get; set; }
        [XmlElement("monitorOption")]
        public string MonitorOption { get; set; }
        [XmlElement("devices")]
        public DeviceData devices { get; set; }

        /// <summary>
        /// Plain concatenation with no separator, where null parts count as empty; for example "A"
        /// + "27" + null gives "A27".
        /// </summary>
        public string SeriesId
        {
            get
            {
                return SeriesNumber + PanelSize + MonitorOption;
            }
        }

        /// <summary>
        /// Returns Name, which stays null if the XML had no name element.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class DeviceData
    {

        /// <summary>
        /// Because the list carries XmlElement, each repeated device element directly under devices
        /// becomes one entry, with no extra wrapper.
        /// </summary>
        [XmlElement("device")]
        public List<DeviceInformation> DeviceInformations { get; set; }

        /// <summary>
        /// Throws NullReferenceException if DeviceInformations was never set.
        /// </summary>
        public void ClearData()
        {
            for (int cnt = 0; cnt < DeviceInformations.Count; ++cnt)
            {
                DeviceInformations[cnt].ClearData();
            }
        }
    
    }

    public class DeviceInformation
    {
        public enum E_FIRM_DATA_TYPE
        {
            E_FIRM_DATA_FBN,
            E_FIRM_DATA_BIN
        }

        public enum E_VERSION_TYPE
        {
            VERSION_TYPE_INT,
            VERSION_TYPE_FLOAT,
            NUM_OF_VERSION_TYPE
        }

        [XmlElement("name")]
        public string Name { get; set; }
        [XmlElement("description")]
        public string Description { get; set; }
        /// <summary>
        /// Read as a byte, so the XML value must be an integer from 0 to 255 or deserialization
        /// fails.
        /// </summary>
        [XmlElement("deviceCode")]
        public byte DeviceCode { get; set; }
        [XmlElement("manifestDeviceCode")]
        public string ManifestDeviceCode { get; set; }
        [XmlElement("versionType")]
        public E_VERSION_TYPE verType { get; set; }
        /// <summary>
        /// Accepts the XML boolean forms true, false, 1 and 0.
        /// </summary>
        [XmlElement("needCompSum")]
        public bool IsNeedCompSum { get; set; }
        [XmlElement("isMainMicom")]
        public bool IsMainMaicom { get; set; }
        [XmlElement("firmFileName")]
        public string FirmFileName { get; set; }
        /// <summary>
        /// Element text must be E_FIRM_DATA_FBN or E_FIRM_DATA_BIN exactly, matching the enum
        /// member names.
        /// </summary>
        [XmlElement("firmFileType")]
        public E_FIRM_DATA_TYPE FirmFileType { get; set; }

        #region for internal usage
        /// <summary>
        /// whether to update the device.
        /// </summary>
        public bool IsNeedUpdate { get; set; }
        /// <summary>
        /// the version of firmware for updating in binary file
        /// </summary>
        public string strManiVer { get; set; }
        /// <summary>
        /// the version that you receive from panel
        /// </summary>
        public string strRealVer { get; set; }
        /// <summary>
        /// The checksum of update firmware data which is extracted from binary file.
        /// </summary>
        public uint nManiCS { get; set; }
        /// <summary>
        /// The checksum that user receives from panel.
        /// </summary>
        public uint nRealCS { get; set; }
        /// <summary>
        /// CRC32 of installation firmware.
        /// </summary>
        public uint nManiCRC { get; set; }
        /// <summary>
        /// flag for whether the data from etc or bin are received.
        /// </summary>
        public bool IsReceivedData { get; set; }
        #endregion

        /// <summary>
        /// Resets only the runtime fields and leaves the XML configuration alone; versions become
        /// empty strings rather than null.
        /// </summary>
        public void ClearData()
        {
            IsNeedUpdate = false;
            strManiVer = string.Empty;
            strRealVer = string.Empty;
            nManiCRC = 0x00;
            nRealCS = 0x00;
            nManiCS = 0x00;
            IsReceivedData = false;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

/*
 * Decodes a 16-byte group record into eight 16-bit unsigned fields, taken in order every two bytes
 * from offset 0x00 to 0x0E with BitConverter in host byte order. An array shorter than 16 bytes
 * leaves all eight fields at 0, the same as the parameterless constructor. Extra bytes are
 * ignored.
 */
using System;
using System.Linq;

namespace Communication
{
    /// <summary>
    /// GroupDef情報
    /// </summary>
    public class UserGroupDataInfo
    {
        public UserGroupDataInfo()
        {
            this.nMaxIndex = 0;
            this.nCtrlType = 0;
            this.nCtrlSize = 0;
            this.nGroupSize = 0;
            this.nEepromId1 = 0;
            this.nEepromId2 = 0;
            this.nResetType = 0;
            this.nCopyType = 0;
        }
        public UserGroupDataInfo(byte[] datas)
        {
            // A null array throws from the LINQ Count call before any field is set.
            if (datas.Count() >= 0x10)
            {//正常取得処理
                // Each signed read is reinterpreted as unsigned. For example, bytes 0x00 0x80 on a
                // little-endian host give 0x8000, which is 32768.
                this.nMaxIndex = (UInt16)BitConverter.ToInt16(datas, 0x00);
                this.nCtrlType = (UInt16)BitConverter.ToInt16(datas, 0x02);
                this.nCtrlSize = (UInt16)BitConverter.ToInt16(datas, 0x04);
                this.nGroupSize = (UInt16)BitConverter.ToInt16(datas, 0x06);
                this.nEepromId1 = (UInt16)BitConverter.ToInt16(datas, 0x08);
                this.nEepromId2 = (UInt16)BitConverter.ToInt16(datas, 0x0A);
                this.nResetType = (UInt16)BitConverter.ToInt16(datas, 0x0C);
                this.nCopyType = (UInt16)BitConverter.ToInt16(datas, 0x0E);
            }
            else
            {
                this.nMaxIndex = 0;
                this.nCtrlType = 0;
                this.nCtrlSize = 0;
                this.nGroupSize = 0;
                this.nEepromId1 = 0;
                this.nEepromId2 = 0;
                this.nResetType = 0;
                this.nCopyType = 0;

            }
        }
        public UInt16 nMaxIndex;
        public UInt16 nCtrlType;
        public UInt16 nCtrlSize;
        public UInt16 nGroupSize;
        public UInt16 nEepromId1;
        public UInt16 nEepromId2;
        public UInt16 nResetType;
        public UInt16 nCopyType;
    }
}

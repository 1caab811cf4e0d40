/*
 * Decodes an 8-byte record into four 16-bit unsigned fields at offsets 0, 2, 4 and 6, read with
 * BitConverter in host byte order. Bytes beyond the eighth are ignored, and a shorter array leaves
 * every field at 0.
 */
using System;
using System.Linq;

namespace Communication
{
    /// <summary>
    /// UserDef情報
    /// </summary>
    public class UserDataInfo
    {
        public UserDataInfo()
        {
            this.nOffset = 0;
            this.nVarType = 0;
            this.nVarSize = 0;
            this.nCyclic = 0;
        }
        public UserDataInfo(byte[] datas)
        {
            if (datas.Count() >= 8)
            {
                // The signed value is reinterpreted, so bytes 0xFF 0xFF give 65535, not -1.
                this.nOffset = (UInt16)BitConverter.ToInt16(datas, 0x00);
                this.nVarType = (UInt16)BitConverter.ToInt16(datas, 0x02);
                this.nVarSize = (UInt16)BitConverter.ToInt16(datas, 0x04);
                this.nCyclic = (UInt16)BitConverter.ToInt16(datas, 0x06);
            }
            else
            {
                this.nOffset = 0;
                this.nVarType = 0;
                this.nVarSize = 0;
                this.nCyclic = 0;
            }
        }
        public UInt16 nOffset;
        public UInt16 nVarType;
        public UInt16 nVarSize;
        public UInt16 nCyclic;
    }
}

/*
 * Computes the standard reflected CRC-32 over byte ranges, either in one static Calc call or
 * incrementally through an instance whose running value each Update passes back in as the start
 * value.
 */
namespace FirmUpdater
{
	public class CRC32
	{
		private static readonly uint[] CRC32_TABLE = InitCrcTable();

		private uint crc;

		public uint Value
		{
			get
			{
				return crc;
			}
		}

		public uint Update(byte[] buf, int off, int len)
		{
			crc = Calc(crc, buf, off, len);
			return crc;
		}

		public uint Update(byte[] buf)
		{
			return Update(buf, 0, buf.Length);
		}

		public uint Update(byte value)
		{
			return Update(new byte[] { value });
		}

		public void Reset()
		{
			crc = 0u;
		}

		/// <summary>
		/// Builds the lookup table once for the reflected polynomial: each entry is its index
		/// shifted right through eight bits, XOR-ing in the polynomial whenever the low bit was
		/// set.
		/// </summary>
		private static uint[] InitCrcTable()
		{
			uint[] table = new uint[256];
			for (uint index = 0u; index < 256u; index++)
			{
				uint entry = index;
				for (uint bit = 0u; bit < 8u; bit++)
				{
					entry = ((entry & 1u) != 0u ? 0xEDB88320u : 0u) ^ (entry >> 1);
				}
				table[index] = entry;
			}
			return table;
		}

		public static uint Calc(uint nCrcBegin, byte[] buf, int off, int len)
		{
			// Inverting the start value undoes the final inversion, so chained calls over
			// consecutive chunks give the same result as one pass; Reset's zero is the initial
			// value.
			uint value = nCrcBegin ^ uint.MaxValue;
			for (int end = off + len, pos = off; pos < end; pos++)
			{
				value = CRC32_TABLE[(value ^ buf[pos]) & 255u] ^ (value >> 8);
			}
			return value ^ uint.MaxValue;
		}
	}
}

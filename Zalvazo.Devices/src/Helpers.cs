namespace Zalvazo.Devices
{
	using System;

	/// <summary>
	/// Helpers
	/// </summary>
	internal static class Helpers
	{
		/// <summary>
		/// Truncates a string based on the first null
		/// </summary>
		/// <param name="str">String to truncate</param>
		/// <returns>Truncated string or null</returns>
		internal static string RemoveNulls(string str)
		{
			// A null input is returned as null and is not treated as an error.
			if (str == null)
				return null;

			int n;
			for (n = 0; n < str.Length; n++)
			{
				if (str[n] == '\0')
				{
					break;
				}
			}

			// Everything from the first null character on is cut off; with no null the whole
			// string is returned.
			return str.Substring(0, n);
		}

		/// <summary>
		/// Convert 4 bytes into a uint.  Bytes are considered to be in the order b1,b2,b3,b4
		/// order which should match whats on a intel box.
		/// </summary>
		/// <param name="b1">Byte 1</param>
		/// <param name="b2">Byte 2</param>
		/// <param name="b3">Byte 3</param>
		/// <param name="b4">Byte 4</param>
		/// <returns>a uint made from the four bytes</returns>
		internal static uint BytesTouint(byte b1, byte b2, byte b3, byte b4)
		{
			uint o1 = b1; uint o2 = b2; uint o3 = b3; uint o4 = b4;
			// b1 is the lowest byte. For example 0x01,0x02,0x03,0x04 gives 0x04030201.
			return (o4 << 24) | (o3 << 16) | (o2 << 8) | o1;
		}

		/// <summary>
		/// Convert a uint into 4 bytes
		/// </summary>
		/// <param name="value">value to convert</param>
		/// <param name="b1">Byte1</param>
		/// <param name="b2">Byte2</param>
		/// <param name="b3">Byte3</param>
		/// <param name="b4">Byte4</param>
		internal static void UInt32ToBytes(uint value, ref byte b1, ref byte b2, ref byte b3, ref byte b4)
		{
			byte[] o = BitConverter.GetBytes(value);
			// On a little-endian host b1 gets the highest byte, which is the reverse of
			// BytesTouint. For example 0x04030201 gives b1 = 0x04.
			b4 = o[0];
			b3 = o[1];
			b2 = o[2];
			b1 = o[3];
		}

		/// <summary>
		/// Convert a uint into 4 bytes
		/// </summary>
		/// <param name="value">value to convert</param>
		/// <returns>LittleEndian bytes</returns>
		internal static byte[] UInt32ToBytes_LittleEndian(uint value)
		{
			byte[] o = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
				return o;

			// This reverses on big-endian hosts only, so byte 0 is always the lowest.
			return new byte[] { o[3], o[2], o[1], o[0] };
		}

		/// <summary>
		/// Convert a byte array to a ushort
		/// </summary>
		/// <param name="bytes">only first two bytes used</param>
		/// <returns>Converted value</returns>
		internal static ushort BytesToUnsignedShort(byte[] bytes)
		{
			return Helpers.BytesToUnsignedShort(bytes, 0);
		}

		/// <summary>
		/// Convert a byte array to a ushort
		/// </summary>
		/// <param name="bytes">only first two bytes used</param>
		/// <param name="index">array offset</param>
		/// <returns>Converted value</returns>
		internal static ushort BytesToUnsignedShort(byte[] bytes, int index)
		{
			// Only the length is checked, not the index; an index past Length-2 throws. The host
			// byte order is used.
			if (bytes.Length < 2)
				return 0;

			return BitConverter.ToUInt16(bytes, index);
		}

		/// <summary>
		/// Convert a byte array to a uint
		/// </summary>
		/// <param name="bytes">only first four bytes used</param>
		/// <param name="index">array offset</param>
		/// <returns>Converted value</returns>
		internal static uint BytesToUint(byte[] bytes, int index)
		{
			// The index is not checked either; any index past Length-4 throws.
			if (bytes.Length < 4)
				return 0;

			return BitConverter.ToUInt32(bytes, index);
		}
	}
} // End of name space

// Stand-in for the WiiHexEdit library, which no registry serves: only the members PMPEditor calls.
using System;

namespace WiiHexEdit
{
	/// <summary>
	/// Reads and writes big-endian values, the byte order of PMP files.
	/// </summary>
	public static class ParameterConverter
	{
		public static ushort GetUShort(byte[] buffer, int offset)
		{
			return (ushort)((buffer[offset] << 8) | buffer[offset + 1]);
		}

		public static uint GetUInt(byte[] buffer, int offset)
		{
			return ((uint)buffer[offset] << 24) | ((uint)buffer[offset + 1] << 16) | ((uint)buffer[offset + 2] << 8) | buffer[offset + 3];
		}

		public static float GetFloat(byte[] buffer, int offset)
		{
			return BitConverter.ToSingle(BitConverter.GetBytes(GetUInt(buffer, offset)), 0);
		}

		public static byte[] GetBytes(ushort value)
		{
			return new byte[] { (byte)(value >> 8), (byte)value };
		}

		public static byte[] GetBytes(int value)
		{
			return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
		}

		public static byte[] GetBytes(float value)
		{
			return GetBytes(BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
		}
	}
}

/*
 * Wraps a ushort that converts implicitly back, needs an explicit cast in, and prints as 0x plus
 * four hex digits, e.g. 0x00FF.
 */
namespace PMPEditor
{
	internal struct HexUShort
	{
		public ushort value;

		public static implicit operator ushort (HexUShort hexUShort)
		{
			return hexUShort.value;
		}

		public static explicit operator HexUShort(ushort uShort)
		{
			return new HexUShort { value = uShort };
		}

		public override string ToString()
		{
			return "0x" + this.value.ToString("X4");
		}
	}
}

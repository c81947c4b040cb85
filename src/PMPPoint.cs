/*
 * Models one route point as a 20-byte record: a position of three floats at offsets 0, 4 and 8,
 * followed by 8 bytes kept raw for editing. Parsing reads the floats through ParameterConverter
 * and keeps the rest of the record, and ToByteArray writes both back in the same layout.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using WiiHexEdit;

namespace PMPEditor
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class PMPPoint
	{
		public const int POINT_LENGTH = 20;

		public PMPPoint Clone()
		{
			PMPPoint v = new PMPPoint(this.Position.Clone());
			this.ExtraParams.CopyTo(v.ExtraParams, 0);
			return v;
		}

		[DisplayName("Unknown"), Description("The use of this parameter is unknown."), Editor(typeof(ByteSegmentEditor), typeof(UITypeEditor))]
		public byte[] ExtraParams { get; set; }

		public Vector Position { get; set; }

		public PMPPoint(byte[] buffer)
		{
			this.Position = new Vector(ParameterConverter.GetFloat(buffer, 0x00), ParameterConverter.GetFloat(buffer, 0x04), ParameterConverter.GetFloat(buffer, 0x08));
			// This keeps every byte from offset 12 on, which is 8 bytes for a full 20-byte record;
			// a shorter buffer gives fewer.
			this.ExtraParams = buffer.Skip(12).ToArray();
		}

		public PMPPoint(Vector vector)
		{
			this.ExtraParams = new byte[8];
			this.Position = vector;
		}

		public PMPPoint()
		{
			this.ExtraParams = new byte[8];
			this.Position = new Vector(0f, 0f, 0f);
		}

		public override string ToString()
		{
			return Position.ToString();
		}

		public byte[] ToByteArray()
		{
			byte[] point = new byte[POINT_LENGTH];
			this.Position.ToByteArray().CopyTo(point, 0x00);
			// The extra bytes go in after the position and overwrite the zero tail of its 18-byte
			// array from offset 12.
			this.ExtraParams.CopyTo(point, 0x0C);
			return point;
		}
	}
}

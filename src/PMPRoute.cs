/*
 * Models a 32-byte route record: point count at 0, group ID at 6, a 16-byte code page 932 name at
 * 8, and the index of its first point at 26. The route's points are read from a separate table of
 * 20-byte point records. When writing, ToByteArray takes a running point index and advances it, so
 * routes written one after another get consecutive point ranges. The point records must then be
 * laid out in that same route order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using WiiHexEdit;

namespace PMPEditor
{
	public class PMPRoute
	{
		public const int ROUTE_LENGTH = 32;

		/// <summary>
		/// The encoding used for route names.
		/// </summary>
		private static readonly Encoding JPN_ENCODING = Encoding.GetEncoding(932, new EncoderExceptionFallback(), new DecoderExceptionFallback());

		public PMPRoute Clone()
		{
			PMPRoute route = new PMPRoute(this.Name, this.GroupID);

			foreach (PMPPoint point in this.Points)
			{
				route.Points.Add(point.Clone());
			}

			return route;
		}

		/// <summary>
		/// This gives false for a null or whitespace name, for a name with characters the exception
		/// fallback cannot encode, or for one longer than 16 encoded bytes.
		/// </summary>
		public static bool StringValidity(string str)
		{
			try
			{
				byte[] bytes = JPN_ENCODING.GetBytes(str);
				return !(string.IsNullOrWhiteSpace(str) || bytes.Length > 16);
			}
			catch
			{
				return false;
			}
		}

		[DisplayName("Group ID"), Description("The group identifier.")]
		public ushort GroupID { get; set; }

		[Browsable(false)]
		public string Name { get; set; }

		[Description("The ordered collection of points which the route uses.")]
		public List<PMPPoint> Points { get; set; }

		public PMPRoute(byte[] buffer, byte[] pointData)
		{
			if (buffer.Length != ROUTE_LENGTH)
			{
				throw new PMPFormatException("The buffer size is invalid.");
			}
			else
			{
				this.GroupID = ParameterConverter.GetUShort(buffer, 6);
				// All 16 bytes are decoded, so any trailing zero bytes stay in the name as '\0'
				// characters. Invalid bytes throw because of the decoder fallback.
				this.Name = JPN_ENCODING.GetString(buffer, 8, 16);
				ushort pointBegin = ParameterConverter.GetUShort(buffer, 26);
				// For example, with 10 at offset 26 and a count of 3, points 10, 11 and 12 are
				// read from byte offsets 200, 220 and 240 of pointData.
				int pointEnd = pointBegin + ParameterConverter.GetUShort(buffer, 0);
				this.Points = new List<PMPPoint>();

				for (int index = pointBegin; index < pointEnd; index++)
				{
					this.Points.Add(new PMPPoint(pointData.Skip(index * PMPPoint.POINT_LENGTH).Take(PMPPoint.POINT_LENGTH).ToArray()));
				}
			}
		}

		public PMPRoute(params Vector[] vectors)
		{
			this.Points = new List<PMPPoint>();

			foreach (Vector v in vectors)
			{
				this.Points.Add(new PMPPoint(v));
			}
		}

		public PMPRoute(string _Name, ushort _GroupID)
		{
			this.Name = _Name;
			this.GroupID = _GroupID;
			this.Points = new List<PMPPoint>();
		}

		public override string ToString()
		{
			return Name;
		}

		public byte[] ToByteArray(ref ushort index)
		{
			byte[] route = new byte[ROUTE_LENGTH];
			ushort pointCount = (ushort)this.Points.Count;
			ParameterConverter.GetBytes(pointCount).CopyTo(route, 0x00);
			ParameterConverter.GetBytes(this.GroupID).CopyTo(route, 0x06);

			byte[] nameBytes = JPN_ENCODING.GetBytes(this.Name);

			if (nameBytes.Length > 16)
			{
				throw new PMPFormatException("A route's name is too long.");
			}

			nameBytes.CopyTo(route, 0x08);
			// The current running index is stored as this route's first point, and then it moves
			// past this route's points. For example, index 5 with 4 points stores 5 and leaves 9
			// for the next route.
			ParameterConverter.GetBytes(index).CopyTo(route, 0x1A);
			index += pointCount;
			return route;
		}
	}
}

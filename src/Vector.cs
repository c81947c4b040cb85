/*
 * Holds a float vector, normally of three components, in one array that copies of the struct
 * share. Writing X on a copy therefore changes the original, and Clone duplicates the array. X, Y,
 * Z, ToString and ToByteArray all expect at least three elements.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace PMPEditor
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Editor(typeof(VectorEditor), typeof(UITypeEditor))]
	public struct Vector
	{
		private float[] Items { get; set; }

		public Vector Clone()
		{
			return new Vector((float[])Items.Clone());
		}

		public float this[int i]
		{
			get
			{
				return this.Items[i];
			}
			set
			{
				this.Items[i] = value;
			}
		}

		[Description("The X co-ordinate of the vector.")]
		public float X
		{
			get
			{
				return this.Items[0];
			}
			set
			{
				this.Items[0] = value;
			}
		}

		[Description("The Y co-ordinate of the vector.")]
		public float Y
		{
			get
			{
				return this.Items[1];
			}
			set
			{
				this.Items[1] = value;
			}
		}

		[Description("The Z co-ordinate of the vector.")]
		public float Z
		{
			get
			{
				return this.Items[2];
			}
			set
			{
				this.Items[2] = value;
			}
		}

		[Browsable(false)]
		public int Length
		{
			get
			{
				return this.Items.Length;
			}
		}

		/// <summary>
		/// The vector keeps the passed array itself, not a copy, so later changes to that array
		/// show through.
		/// </summary>
		public Vector(params float[] _Items)
		{
			this.Items = _Items;
		}

		/// <summary>
		/// Puts item i at [i, 0] of the matrix and zero everywhere else. The Matrix constructor
		/// reads a 3x3 block, so Length must be at least 3.
		/// </summary>
		public static implicit operator Matrix(Vector vec)
		{
			// For (1, 2, 3) this gives columns X = (1, 0, 0), Y = (2, 0, 0) and Z = (3, 0, 0),
			// because the first index picks the column.
			float[,] items = new float[vec.Length, 3];

			for (int i = 0; i < vec.Length; i++)
			{
				items[i, 0] = vec[i];
			}

			return new Matrix(items);
		}

		public override string ToString()
		{
			return string.Format("({0}, {1}, {2})", this.X, this.Y, this.Z);
		}

		public byte[] ToByteArray()
		{
			// The three floats fill only bytes 0 to 11, and the last six bytes stay zero.
			byte[] bytes = new byte[3 * 6];
			WiiHexEdit.ParameterConverter.GetBytes(this.X).CopyTo(bytes, 0);
			WiiHexEdit.ParameterConverter.GetBytes(this.Y).CopyTo(bytes, 4);
			WiiHexEdit.ParameterConverter.GetBytes(this.Z).CopyTo(bytes, 8);
			return bytes;
		}
	}
}

/*
 * Holds a 3x3 matrix as three column Vectors that can be edited in a property grid. Vector is a
 * struct around a float array, so copying a column shares that array. The indexer and the column
 * properties therefore read and write the same arrays the matrix holds. Clone is the way to get an
 * independent matrix.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace PMPEditor
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Editor(typeof(MatrixEditor), typeof(UITypeEditor))]
	public struct Matrix
	{
		private Vector xColumn;

		private Vector yColumn;

		private Vector zColumn;

		public Matrix Clone()
		{
			return new Matrix(new Vector[] { this.xColumn.Clone(), this.yColumn.Clone(), this.zColumn.Clone() });
		}

		/// <summary>
		/// The first index picks the column (0 = X, 1 = Y, 2 = Z) and the second picks the element
		/// inside it, so [2, 1] is the Y element of the Z column. A column index outside 0 to 2
		/// throws here; an element index out of range throws from the column's array.
		/// </summary>
		public float this[int i, int j]
		{
			get
			{
				switch (i)
				{
					case 0:
						return this.xColumn[j];
					case 1:
						return this.yColumn[j];
					case 2:
						return this.zColumn[j];
					default:
						throw new IndexOutOfRangeException();
				}
			}
			set
			{
				switch (i)
				{
					case 0:
						this.xColumn[j] = value;
						return;
					case 1:
						this.yColumn[j] = value;
						return;
					case 2:
						this.zColumn[j] = value;
						return;
					default:
						throw new IndexOutOfRangeException();
				}
			}
		}

		[DisplayName("X"), Description("The first column of the matrix.")]
		public Vector XColumn
		{
			get
			{
				return this.xColumn;
			}
			set
			{
				this.xColumn = value;
			}
		}

		[DisplayName("Y"), Description("The second column of the matrix.")]
		public Vector YColumn
		{
			get
			{
				return this.yColumn;
			}
			set
			{
				this.yColumn = value;
			}
		}

		[DisplayName("Z"), Description("The third column of the matrix.")]
		public Vector ZColumn
		{
			get
			{
				return this.zColumn;
			}
			set
			{
				this.zColumn = value;
			}
		}

		/// <summary>
		/// The first array index selects the column, matching the indexer, so _Items[1, 2] ends up
		/// at this[1, 2]. Only the 3x3 block from the origin is read, and a smaller array throws.
		/// </summary>
		public Matrix(float[,] _Items)
		{
			this.xColumn = new Vector(new float[] { _Items[0, 0], _Items[0, 1], _Items[0, 2] });
			this.yColumn = new Vector(new float[] { _Items[1, 0], _Items[1, 1], _Items[1, 2] });
			this.zColumn = new Vector(new float[] { _Items[2, 0], _Items[2, 1], _Items[2, 2] });
		}

		/// <summary>
		/// The first three vectors become the X, Y and Z columns without their arrays being copied.
		/// Fewer than three throws, and any extra ones are ignored.
		/// </summary>
		public Matrix(params Vector[] Items)
		{
			this.xColumn = Items[0];
			this.yColumn = Items[1];
			this.zColumn = Items[2];
		}

		public override string ToString()
		{
			return string.Format("{0}, {1}, {2}", this.XColumn, this.YColumn, this.ZColumn);
		}
	}
}

using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PMPEditor
{
	/// <summary>
	/// Text field holding one float for the vector and matrix dialogs. Text that is not a number
	/// keeps the last good value.
	/// </summary>
	public class SinglePrecisionControl : TextBox
	{
		private float singleValue;

		[DefaultValue(0F)]
		public float SingleValue
		{
			get
			{
				return this.singleValue;
			}
			set
			{
				this.singleValue = value;
				// "R" round-trips, so showing a value and reading it back never changes it.
				this.Text = value.ToString("R");
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			float value;
			if (float.TryParse(this.Text, out value))
			{
				this.singleValue = value;
			}
			base.OnTextChanged(e);
		}
	}
}

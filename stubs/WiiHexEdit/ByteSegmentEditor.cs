// Stand-in for the WiiHexEdit library, which no registry serves: only the members PMPEditor calls.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace WiiHexEdit
{
	/// <summary>
	/// Property-grid editor that edits a byte array as hex text in a modal dialog. The array keeps
	/// its length: cancelled edits and text that is not that many bytes keep the old value.
	/// </summary>
	public class ByteSegmentEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			byte[] bytes = value as byte[];
			if (service == null || bytes == null)
			{
				return value;
			}
			using (Form form = new Form())
			using (TextBox textBox = new TextBox())
			using (Button button = new Button())
			{
				textBox.Dock = DockStyle.Fill;
				textBox.Multiline = true;
				textBox.Text = BitConverter.ToString(bytes).Replace('-', ' ');
				button.Dock = DockStyle.Bottom;
				button.Text = "OK";
				button.DialogResult = DialogResult.OK;
				form.Controls.Add(textBox);
				form.Controls.Add(button);
				form.AcceptButton = button;
				form.Text = "Edit Bytes";
				if (service.ShowDialog(form) != DialogResult.OK)
				{
					return value;
				}
				string hex = Regex.Replace(textBox.Text, @"\s", "");
				byte[] result = new byte[bytes.Length];
				if (hex.Length != bytes.Length * 2)
				{
					return value;
				}
				for (int i = 0; i < result.Length; i++)
				{
					if (!byte.TryParse(hex.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out result[i]))
					{
						return value;
					}
				}
				return result;
			}
		}
	}
}

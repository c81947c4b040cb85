using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace PMPEditor
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

			MainForm form;

			try
			{
				// A missing argument or an unreadable file falls back to an empty editor instead
				// of stopping the program.
				form = new MainForm(File.ReadAllBytes(args[0]));
			}
			catch
			{
				form = new MainForm();
			}

			Application.Run(form);
		}

		/// <summary>
		/// The embedded WiiHexEdit library, loaded on its first request.
		/// </summary>
		private static Assembly wiiHexEdit;

		/// <summary>
		/// A request for WiiHexEdit gets the embedded library back, loaded once; any other name is left
		/// to the runtime.
		/// </summary>
		private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			if (new AssemblyName(args.Name).Name != "WiiHexEdit")
				return null;
			if (wiiHexEdit != null)
				return wiiHexEdit;
			using (Stream input = Assembly.GetExecutingAssembly().GetManifestResourceStream("PMPEditor.WiiHexEdit.dll")) {
				byte[] buffer = new byte[input.Length];
				// A single Read call may return fewer bytes than asked for. The return value is
				// not checked.
				input.Read(buffer, 0, buffer.Length);
				return wiiHexEdit = Assembly.Load(buffer); // This loads the dll in a byte array. 
				// Loading the dll this way keeps the dll in memory instead of writing the dll to the desk and than deleting it when the application closes
			}
		}
	}
}

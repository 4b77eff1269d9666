using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Core;
using ns1;

[assembly: InternalsVisibleTo("TerrainApp.Tests")]

namespace TerrainApp
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(Start());
		}

		/// <summary>
		/// Registers the program's services and creates its main window.
		/// </summary>
		internal static MainForm Start()
		{
			MainForm mainForm = new MainForm();
			ServiceLocator.Register<IMainWindow>(mainForm);
			ServiceLocator.Register<IMessageBoxService>(new MessageBoxService());
			return mainForm;
		}
	}
}

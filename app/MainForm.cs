using System.Drawing;
using System.Windows.Forms;
using ns1;

namespace TerrainApp
{
	/// <summary>
	/// The program's main window.
	/// </summary>
	public class MainForm : Form, IMainWindow
	{
		public MainForm()
		{
			Text = "Terrain Graph Editor";
			ClientSize = new Size(1024, 700);
		}

		Form IMainWindow.MainForm => this;
	}
}

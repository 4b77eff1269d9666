using System.Drawing;
using System.Windows.Forms;
using App.Diagram;
using ns1;

namespace TerrainApp
{
	/// <summary>
	/// The program's main window.
	/// </summary>
	public class MainForm : Form, IMainWindow
	{
		public MainForm(NodeFactory nodeFactory, ConfigurableLayoutCommands controller)
		{
			NodeFactory = nodeFactory;
			Controller = controller;
			Text = "Terrain Graph Editor";
			ClientSize = new Size(1024, 700);
		}

		/// <summary>
		/// The node types the documents can hold.
		/// </summary>
		public NodeFactory NodeFactory { get; }

		/// <summary>
		/// The graph editor's controller; its CurrentBoard is the open document.
		/// </summary>
		public ConfigurableLayoutCommands Controller { get; }

		Form IMainWindow.MainForm => this;
	}
}

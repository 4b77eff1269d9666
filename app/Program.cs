using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Diagram;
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
			ServiceLocator.Register(new SelectionHolder());
			ServiceLocator.Register(new CommandExecutor());
			ServiceLocator.Register<IMessageBus>(new MessageBus());
			ServiceLocator.Register<IEditorContext>(new EditorContext());
			NodeFactory nodeFactory = new NodeFactory(new List<NodeFactoryEntry>());
			ConfigurableLayoutCommands controller = new ConfigurableLayoutCommands(nodeFactory) { CurrentBoard = new Board() };
			MainForm mainForm = new MainForm(nodeFactory, controller);
			ServiceLocator.Register<IMainWindow>(mainForm);
			ServiceLocator.Register<IMessageBoxService>(new MessageBoxService());
			return mainForm;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Diagram;
using Core;
using NodeAssembly.Data.Nodes;
using TerrainNodes;
using NodeBase = TerrainNodes.NodeBase;

namespace TerrainApp.Tests.ImportExport
{
	/// <summary>
	/// The program as the start makes it, with a new document and a folder of files made for the
	/// try: the import and export nodes dropped, edited and computed as the user does it.
	/// </summary>
	public abstract class FileJobs : IDisposable
	{
		protected readonly MainForm app = TestApp.Start();

		protected readonly string folder = Path.Combine(Path.GetTempPath(), "ImportExport" + Guid.NewGuid().ToString("N"));

		protected FileJobs()
		{
			app.SetDocument(new Board(), null);
			Directory.CreateDirectory(folder);
		}

		public virtual void Dispose()
		{
			app.SetDocument(new Board(), null);
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// The scheduler's work and the watchers' and cache's expiry, as the registry's timer does it.
		/// </summary>
		protected static void Poll()
		{
			for (int i = 0; i < 100; i++)
			{
				((ExpiryRegistry)ServiceLocator.Resolve<IExpiryRegistry>()).Poll();
			}
		}

		protected NodeBase Drop(NodeModelId type)
		{
			NodeBase node = (NodeBase)app.NodeFactory.CreatePort((int)type);
			app.Controller.RemoveNode(node);
			return node;
		}

		protected NodeBase DropFedByGenerator(NodeModelId type)
		{
			NodeBase node = Drop(type);
			NodeBase generator = Drop(NodeModelId.PerlinNoiseGenerator);
			Link(generator, ConnectorId.PrimaryOutputTerrain, node, ConnectorId.PrimaryInputTerrain);
			return node;
		}

		protected void Link(NodeBase from, ConnectorId output, NodeBase to, ConnectorId input)
		{
			app.Controller.SelectPort(new SlotPair(new Slot(from, (int)output), new Slot(to, (int)input)));
		}

		/// <summary>
		/// An edit in the node's editor: one undoable step.
		/// </summary>
		protected void Edit<T>(NodeBase node, Action<T> change) where T : IGraphNode, new()
		{
			IExportExecution controller = app.GraphEditor.GetExecution(node);
			T settings = new T();
			settings.CopyFrom(node.NodeData);
			change(settings);
			controller.BeginEdit();
			controller.OnParameterChanged(settings);
			controller.EndEdit();
		}

		/// <summary>
		/// The node's file name typed in its editor.
		/// </summary>
		protected void SetFileName(NodeBase node, string path)
		{
			IGraphNode settings = (IGraphNode)Activator.CreateInstance(node.NodeData.GetType());
			settings.CopyFrom(node.NodeData);
			if (settings is IImportParameters import)
			{
				import.FileName = path;
			}
			else
			{
				((IFileSettings)settings).FileName = path;
			}
			app.GraphEditor.GetExecution(node).OnParameterChanged(settings);
		}

		protected string At(string name) => Path.Combine(folder, name);

		protected string Image(string name, int width, int height)
		{
			using (Bitmap image = new Bitmap(width, height))
			{
				image.Save(At(name), ImageFormat.Png);
			}
			return At(name);
		}

		/// <summary>
		/// The node's editor, and what it shows is wrong with the node.
		/// </summary>
		protected Control OpenEditor(NodeBase node) => (Control)app.GraphEditor.GetExecution(node).CreateControl(null, false);

		protected static string Problems(Control editor) => editor.Controls["Problems"].Text;
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Diagram;
using Core;
using NodeAssembly.Data.Nodes;
using ns1;
using TerrainNodes;
using NodeBase = TerrainNodes.NodeBase;

namespace TerrainApp.Tests
{
	/// <summary>
	/// The program as the start makes it, with a new document: nodes dropped from the palette,
	/// wired, edited, computed, saved and opened as the user does it.
	/// </summary>
	public abstract class NodeJobs
	{
		protected readonly MainForm app = TestApp.Start();

		protected NodeJobs()
		{
			app.SetDocument(new Board(), null);
		}

		protected static CommandExecutor History => ServiceLocator.Resolve<CommandExecutor>();

		protected Board Document => app.Controller.CurrentBoard;

		/// <summary>
		/// The scheduler's work and the watchers' and cache's expiry, as the registry's timer does it.
		/// </summary>
		protected static void Compute(int polls = 100)
		{
			for (int i = 0; i < polls; i++)
			{
				((ExpiryRegistry)ServiceLocator.Resolve<IExpiryRegistry>()).Poll();
			}
		}

		protected List<NodeFactoryEntry> Category(string name) => app.NodeTypesByCategory().Single(category => category.Key.Name == name).Value;

		/// <summary>
		/// A node dropped from the palette onto the canvas at the point.
		/// </summary>
		protected NodeBase Drop(NodeModelId type, float x = 0f, float y = 0f)
		{
			NodeBase node = (NodeBase)app.NewNodeData((int)type).GetData(typeof(WorldState).ToString());
			node.Position = new Point2(x, y);
			app.Controller.RemoveNode(node);
			return node;
		}

		/// <summary>
		/// A node of each type of the palette's category.
		/// </summary>
		protected NodeBase[] DropAll(string category) => Category(category).Select(entry => Drop((NodeModelId)entry.Node.Int32_0)).ToArray();

		/// <summary>
		/// A node fed the terrain of a generator dropped before it.
		/// </summary>
		protected NodeBase DropFed(NodeModelId type, NodeModelId generator = NodeModelId.PerlinNoiseGenerator)
		{
			NodeBase source = Drop(generator);
			NodeBase node = Drop(type);
			Wire(source, ConnectorId.PrimaryOutputTerrain, node, ConnectorId.PrimaryInputTerrain);
			return node;
		}

		protected void Wire(NodeBase from, ConnectorId output, NodeBase to, ConnectorId input)
		{
			app.Controller.SelectPort(new SlotPair(new Slot(from, (int)output), new Slot(to, (int)input)));
		}

		protected IExportExecution Controller(NodeBase node) => app.GraphEditor.GetExecution(node);

		/// <summary>
		/// An edit in the node's editor: its changes are one undo step.
		/// </summary>
		protected void Edit(NodeBase node, Action edit)
		{
			Controller(node).BeginEdit();
			edit();
			Controller(node).EndEdit();
		}

		/// <summary>
		/// A copy of the node's settings, as its editor makes one.
		/// </summary>
		protected static IGraphNode Settings(NodeBase node)
		{
			IGraphNode settings = (IGraphNode)Activator.CreateInstance(node.NodeData.GetType());
			settings.CopyFrom(node.NodeData);
			return settings;
		}

		/// <summary>
		/// An edit of the node's settings, shown at once (what shown checks) and one undo step.
		/// </summary>
		protected void Edit<T>(NodeBase node, Action<T> change, Action shown = null) where T : IGraphNode
		{
			Edit(node, () =>
			{
				T settings = (T)Settings(node);
				change(settings);
				Controller(node).OnParameterChanged(settings);
				shown?.Invoke();
			});
		}

		/// <summary>
		/// The node's editor, as its dialog holds it.
		/// </summary>
		protected Control Editor(NodeBase node) => (Control)Controller(node).CreateControl(null, false);

		/// <summary>
		/// The node's editor, shown filling its dialog.
		/// </summary>
		protected Control Shown(NodeBase node)
		{
			Form form = new Form();
			form.Controls.Add((Control)MainForm.CreateNodeControl(Controller(node), form, true));
			form.Controls[0].Dock = DockStyle.Fill;
			form.Show();
			return form;
		}

		/// <summary>
		/// The control of the shown editor of that name, or of that text.
		/// </summary>
		protected static T Find<T>(Control editor, string text) where T : Control => editor.Controls.Find(text, true).OfType<T>().FirstOrDefault() ?? (T)editor.Controls[0].Controls.OfType<T>().Single(control => control.Text == text);

		/// <summary>
		/// The document saved and opened again.
		/// </summary>
		protected Board SaveAndOpen()
		{
			string path = Path.GetTempFileName();
			app.Save(path);
			Board opened = app.Load(path);
			File.Delete(path);
			return opened;
		}
	}
}

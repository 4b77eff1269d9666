using System.IO;
using System.Linq;
using App.Diagram;
using Core;
using ns1;
using TerrainNodes;
using NodeBase = TerrainNodes.NodeBase;
using NodeState = TerrainNodes.NodeState;
using Xunit;

namespace TerrainApp.Tests.Nodes
{
	/// <summary>
	/// The terrain generators, as the start registers them and the main window's scheduler
	/// computes them through the engine's stand-in.
	/// </summary>
	public class GeneratorTests
	{
		private readonly MainForm app = TestApp.Start();

		private readonly Board board = new Board();

		public GeneratorTests()
		{
			app.SetDocument(board, null);
		}

		/// <summary>
		/// The scheduler's work, as the expiry registry's timer does it.
		/// </summary>
		private static void Compute()
		{
			for (int i = 0; i < 100; i++)
			{
				((ExpiryRegistry)ServiceLocator.Resolve<IExpiryRegistry>()).Poll();
			}
		}

		/// <summary>
		/// A node dropped from the palette onto the canvas.
		/// </summary>
		private NodeBase Drop(int type)
		{
			NodeBase node = (NodeBase)app.NewNodeData(type).GetData(typeof(WorldState).ToString());
			app.Controller.RemoveNode(node);
			return node;
		}

		[Fact]
		public void GeneratorsAreComputedEditedUndoneAndSavedWithTheirParameters()
		{
			var generators = app.NodeTypesByCategory().Single(category => category.Key.Name == "Terrain generation").Value;
			Assert.Equal(11, generators.Count);
			NodeBase[] nodes = generators.Select(entry => Drop(entry.Node.Int32_0)).ToArray();
			Compute();
			Assert.All(nodes, node => Assert.Equal(NodeState.Changed, node.State));
			Assert.All(nodes, node => Assert.Contains("Terrain: 1024 x 1024 x 1.00", node.Tooltip));
			// A changed parameter recomputes the node: its edit is one undoable step.
			NodeBase perlin = nodes[0];
			IExportExecution controller = app.GraphEditor.GetExecution(perlin);
			NoiseSettings settings = new NoiseSettings();
			settings.CopyFrom(perlin.NodeData);
			controller.BeginEdit();
			settings.Column = 512;
			controller.OnParameterChanged(settings);
			Assert.Equal(NodeState.Outdated, perlin.State);
			controller.EndEdit();
			Compute();
			Assert.Equal(NodeState.Changed, perlin.State);
			Assert.Contains("Terrain: 512 x 1024", perlin.Tooltip);
			ServiceLocator.Resolve<CommandExecutor>().Undo();
			Compute();
			Assert.Contains("Terrain: 1024 x 1024", perlin.Tooltip);
			ServiceLocator.Resolve<CommandExecutor>().Redo();
			Compute();
			Assert.Contains("Terrain: 512 x 1024", perlin.Tooltip);
			// A document is saved and opened again with its nodes' parameters.
			string path = Path.GetTempFileName();
			app.Save(path);
			Board opened = app.Load(path);
			File.Delete(path);
			Assert.Equal(512, ((NoiseSettings)((NodeBase)opened.Regions[0]).NodeData).Column);
			Assert.Equal(11, opened.Regions.Count);
		}
	}
}

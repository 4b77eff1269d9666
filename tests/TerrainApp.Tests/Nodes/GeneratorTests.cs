using App.Diagram;
using NodeAssembly.Data.Nodes;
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
	public class GeneratorTests : NodeJobs
	{
		[Fact]
		public void GeneratorsAreComputedEditedUndoneAndSavedWithTheirParameters()
		{
			NodeBase[] nodes = DropAll("Terrain generation");
			Assert.Equal(11, nodes.Length);
			Compute();
			Assert.All(nodes, node => Assert.Equal(NodeState.Changed, node.State));
			Assert.All(nodes, node => Assert.Contains("Terrain: 1024 x 1024 x 1.00", node.Tooltip));
			// A changed parameter recomputes the node: its edit is one undoable step.
			NodeBase perlin = nodes[0];
			Edit<NoiseSettings>(perlin, settings => settings.Column = 512, () => Assert.Equal(NodeState.Outdated, perlin.State));
			Compute();
			Assert.Equal(NodeState.Changed, perlin.State);
			Assert.Contains("Terrain: 512 x 1024", perlin.Tooltip);
			History.Undo();
			Compute();
			Assert.Contains("Terrain: 1024 x 1024", perlin.Tooltip);
			History.Redo();
			Compute();
			Assert.Contains("Terrain: 512 x 1024", perlin.Tooltip);
			// A document is saved and opened again with its nodes' parameters.
			Board opened = SaveAndOpen();
			Assert.Equal(512, ((NoiseSettings)((NodeBase)opened.Regions[0]).NodeData).Column);
			Assert.Equal(11, opened.Regions.Count);
		}

		// The curve generators' edits keep their curves (the stored copies' cleared curves are not copied onto them).
		[Fact]
		public void CurveGeneratorsAreEditedAndComputeAgain()
		{
			NodeBase translated = Drop(NodeModelId.TranslatedCurveGenerator);
			NodeBase circular = Drop(NodeModelId.CircularSymmetryGenerator);
			Compute();
			Edit<HeightCurveModifier>(translated, settings => settings.MaximumHeight = 50f);
			Edit<HeightCurveFilter>(circular, settings => settings.MaximumHeight = 50f);
			Compute();
			Assert.Equal(NodeState.Changed, translated.State);
			Assert.Equal(NodeState.Changed, circular.State);
			Assert.NotNull(((HeightCurveModifier)translated.NodeData).Curve);
		}
	}
}

using System.Collections.Generic;
using App.Diagram;
using GridNative;
using NodeAssembly.Data.Nodes;
using TerrainNodes;
using Xunit;
using NodeBase = TerrainNodes.NodeBase;
using NodeState = TerrainNodes.NodeState;

namespace TerrainApp.Tests.Simulation
{
	/// <summary>
	/// The erosion and simulation nodes, as the start registers them and the main window's
	/// scheduler computes them through the engine's stand-in.
	/// </summary>
	public class SimulationTests : NodeJobs
	{
		private ErosionNodeBase Simulation(NodeBase node) => (ErosionNodeBase)Controller(node);

		private float Iterations(NodeBase node) => GridOperations.GetGridAverageFutureIterationCount(Simulation(node).WorkGrid);

		private float Completion(NodeBase node) => GridOperations.GetGridCompletionRate(Simulation(node).WorkGrid);

		[Theory]
		[InlineData(NodeModelId.RockErosion, 400f, 500)]
		[InlineData(NodeModelId.FlowSimulation, 300f, 125)]
		[InlineData(NodeModelId.HydraulicErosion, 500f, 500)]
		[InlineData(NodeModelId.MountainErosion, 400f, 250)]
		[InlineData(NodeModelId.SedimentalSmoothing, 300f, 250)]
		public void NodeAfterAGeneratorRunsACoarsePassThenItsIterationsAndShowsItsCost(NodeModelId type, float cellCost, int iterations)
		{
			// Dropped before it is wired, the node waits for a terrain to erode.
			NodeBase generator = Drop(NodeModelId.ConstantElevationGenerator);
			NodeBase node = Drop(type);
			Compute();
			Assert.Equal(NodeState.UpToDate, node.State);
			Wire(generator, ConnectorId.PrimaryOutputTerrain, node, ConnectorId.PrimaryInputTerrain);
			List<float> passes = new List<float>();
			app.Scheduler.TaskStarted = (task, started, kind, subpart) =>
			{
				if (started == node)
				{
					((GridTaskBase)task).Completed += delegate { passes.Add(Iterations(node)); };
				}
			};
			Compute();
			Assert.Equal(new[] { 0f, iterations }, passes);
			Assert.Equal(NodeState.Changed, node.State);
			Assert.Equal(cellCost * 1024 * 1024, node.Estimate.Cost);
			Assert.Equal(node.Estimate.Cost, node.Estimate.AdjustedCost);
			// The canvas shows the node's progress: the part done of its cost.
			Assert.True(node.Boolean_3);
			Assert.Equal(node.GStruct29_0.Single_0, node.GStruct29_0.Single_1);
		}

		[Fact]
		public void ParameterChangeRestartsTheNodeAndIsUndoneRedoneAndSaved()
		{
			NodeBase rock = DropFed(NodeModelId.RockErosion);
			Compute();
			Edit<ThermalErosionSettings>(rock, settings => settings.IterationsCount = 40, () =>
			{
				Assert.Equal(NodeState.Outdated, rock.State);
				Assert.Equal(0f, Completion(rock));
			});
			Compute();
			Assert.Equal(40f, Iterations(rock));
			History.Undo();
			Compute();
			Assert.Equal(500f, Iterations(rock));
			History.Redo();
			Compute();
			Assert.Equal(40f, Iterations(rock));
			Board opened = SaveAndOpen();
			Assert.Equal(40, ((ThermalErosionSettings)((NodeBase)opened.Regions[1]).NodeData).IterationsCount);
		}

		[Fact]
		public void SuspendedNodeShowsOnlyCoarsePassesOfItsSettingsUntilResumed()
		{
			NodeBase generator = Drop(NodeModelId.ConstantElevationGenerator);
			NodeBase node = Drop(NodeModelId.HydraulicErosion);
			Simulation(node).Suspend();
			Wire(generator, ConnectorId.PrimaryOutputTerrain, node, ConnectorId.PrimaryInputTerrain);
			Compute();
			Assert.Equal(NodeState.Changed, node.State);
			Assert.Equal(1f, Completion(node));
			Assert.Equal(0f, Iterations(node));
			// The coarse pass weighs a tenth of the cost, the iterations the rest.
			Assert.Equal(0.1f * node.Estimate.Cost, node.Estimate.AdjustedCost);
			// New settings show at once as a coarse pass of them.
			Controller(node).OnParameterChanged(new RainErosionSettings { IterationsCount = 40 });
			Compute();
			Assert.Equal(1f, Completion(node));
			Assert.Equal(0f, Iterations(node));
			Simulation(node).Resume();
			Compute();
			Assert.Equal(40f, Iterations(node));
			Assert.Equal(node.Estimate.Cost, node.Estimate.AdjustedCost);
		}

		[Theory]
		[InlineData(NodeModelId.RockErosion, "IterationsCount", 2000, 1024)]
		[InlineData(NodeModelId.RockErosion, "IterationsCount", 0, 1)]
		[InlineData(NodeModelId.FlowSimulation, "IterationCount", 300, 250)]
		[InlineData(NodeModelId.HydraulicErosion, "IterationsCount", 800, 500)]
		[InlineData(NodeModelId.MountainErosion, "IterationCount", 600, 500)]
		[InlineData(NodeModelId.SedimentalSmoothing, "IterationCount", 2000, 1024)]
		public void IterationsKeepToTheNodesWindow(NodeModelId type, string setting, int value, int iterations)
		{
			NodeBase node = DropFed(type);
			IGraphNode settings = Settings(node);
			settings.GetType().GetProperty(setting).SetValue(settings, value);
			Controller(node).OnParameterChanged(settings);
			Compute();
			Assert.Equal(iterations, Iterations(node));
		}

		[Fact]
		public void InputComputedAgainRefreshesTheSimulationWhileNewSettingsRecreateIt()
		{
			NodeBase node = DropFed(NodeModelId.MountainErosion);
			Compute();
			NodeBase generator = (NodeBase)node.GetLink(ConnectorId.PrimaryInputTerrain).Node;
			// The generator computes again under the simulation: its next pass keeps the results
			// while its iterations start over.
			(float completion, float iterations) restart = default;
			app.Scheduler.TaskStarted = (task, started, kind, subpart) => restart = started == node ? (Completion(node), Iterations(node)) : restart;
			generator.State = NodeState.Pending;
			Compute();
			Assert.Equal((1f, 0f), restart);
			Assert.Equal(250f, Iterations(node));
			// New settings recreate it: the results go and the node computes anew.
			Controller(node).OnParameterChanged(new WrinkleFilterSettings { Strength = 0.2f });
			Assert.Equal(NodeState.Outdated, node.State);
			Assert.Equal(0f, Completion(node));
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void ParameterGivenAsGridIsComputedBeforeTheSimulationElseTheConstantServes(bool grid)
		{
			NodeBase node = DropFed(NodeModelId.HydraulicErosion);
			NodeBase evaporation = Drop(NodeModelId.DiskGenerator);
			if (grid)
			{
				Wire(evaporation, ConnectorId.PrimaryOutputMask, node, ConnectorId.EvaporationRate);
			}
			bool gridFirst = false;
			app.Scheduler.TaskStarted = (task, started, kind, subpart) => gridFirst |= started == node && evaporation.State == NodeState.Changed;
			Compute();
			Assert.Equal(grid, gridFirst);
			Assert.Equal(500f, Iterations(node));
		}
	}
}

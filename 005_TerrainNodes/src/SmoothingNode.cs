/*
 * Runs a native sedimental smoothing simulation as a graph node, with the same lifecycle as the
 * hydraulic erosion node. The first CreateTask builds the simulation from the clamped strength,
 * diffusion, cycle and iteration settings; Invalidate and Dispose delete it, and the next task
 * rebuilds it. The suspended flag, the deferred-suspend flag and the pieces list are shared
 * between CreateTask, Suspend, Resume and RunCoarsePass. The output terrain, the grid handed to
 * the simulation and the picked pieces all come from the NodeDefaults grid.
 */
using System.Collections.Generic;
using Core;
using Graph;
using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class SmoothingNode : ErosionNodeBase, IFlowSimulationNode
	{
		public SmoothingNode(ActivatedNode<DiffusionSettings> activatedNode, NodeCallback callback) : base(activatedNode, callback)
		{
			this.SettingsNode = activatedNode;
			// Strength and Diffusion can override their settings through these connectors; see
			// GetStrength and GetDiffusion.
			this.RegisterConnector(ConnectorId.Strength);
			this.RegisterConnector(ConnectorId.Diffusion);
			this.CanConvertToAccurate = false;
		}

		public override void Dispose()
		{
			this.DeleteSimulation();
		}

		public void ScheduleTask(IGraphNode graphNode)
		{
			IAction action = new NodeToggle(base.Node, base.Node.NodeData, graphNode);
			base.History.Execute(action);
		}

		public override void Invalidate()
		{
			base.Invalidate();
			// Strength, diffusion and cycle count are baked in at creation, so the simulation is
			// dropped here and rebuilt by the next CreateTask.
			this.DeleteSimulation();
		}

		public override void ApplyColorMapAvailability()
		{
			base.ApplyColorMapAvailability();
			// While suspended, the settings node is kept in the Changed state that Suspend sets.
			if (this.IsSuspended)
			{
				this.SettingsNode.GEnum125_0 = NodeState.Changed;
			}
		}

		public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind kind, GridSubpart subpart, ConnectorId connectorId)
		{
			if (kind != TaskKind.Default)
			{
				return base.ResolveNeighborhoodSubpart(ref kind, subpart, connectorId);
			}
			GridHandle inputGrid = this.imethod_33(connectorId);
			GridHandle targetGrid = this.PrimaryOutput;
			GridSubpart result;
			// kind is always Default here, so membership in GridConnectors alone picks the branch.
			if (kind == TaskKind.Default && this.GridConnectors.Contains(connectorId))
			{
				GridTransform transform = this.vmethod_9(TaskKind.Default, TaskKind.Default, connectorId).Inverse();
				result = GridTaskRunner.CreateInputGridWithTransformSubpartForErosion(targetGrid, inputGrid, transform, subpart);
			}
			else
			{
				result = GridTaskRunner.CreateInputGridSubpartForErosion(inputGrid, subpart);
			}
			return result;
		}

		public override bool CanApplySubpart(TaskKind kind, GridSubpart subpart)
		{
			GridHandle targetGrid = this.PrimaryOutput;
			// The smoothing-specific native check on the primary terrain runs first; then each
			// connector for which method_17 holds must also pass.
			if (!GridTaskRunner.CanCreateSedimentalSmoothingTaskForInput(this.PrimaryInputTerrain, subpart, this.simulation))
			{
				return false;
			}
			foreach (ConnectorId connectorId in this.GridConnectors)
			{
				if (this.method_17(connectorId))
				{
					GridHandle inputGrid = this.imethod_33(connectorId);
					GridTransform transform = this.vmethod_9(TaskKind.Default, TaskKind.Default, connectorId).Inverse();
					if (!GridTaskRunner.CanCreateIterativeSimulationTaskForOptionalInput(targetGrid, inputGrid, transform, subpart))
					{
						return false;
					}
				}
			}
			return true;
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle primaryInput = this.PrimaryInputTerrain;
			GridOperations.GetGridWidth(primaryInput);
			GridOperations.GetGridHeight(primaryInput);
			GridHandle defaultGrid = ((NodeDefaults)this).GStruct0_0;
			// The simulation is created lazily, so edits made since the last Invalidate take
			// effect here.
			if (!HandleValidity.smethod_0(this.simulation))
			{
				this.CreateSimulation();
			}
			int iterationCount = this.GetIterationCount(this.SettingsNode.Instance);
			// 4 matches PieceCount and the pieces array below.
			GridTask task = GridTaskRunner.CreateSedimentalSmoothingTask(this.simulation, subpart, 4, iterationCount);
			// For erosion subparts, the pieces are picked from the NodeDefaults grid; other
			// subparts keep the previous list.
			if (GridTaskRunner.IsErosionSubpart(subpart))
			{
				GridPiece[] array = new GridPiece[4];
				GridOperations.ComputePickedGridPieces(array, defaultGrid, subpart);
				this.pieces = new List<GridPiece>(array);
			}
			FullLoadTask fullLoadTask = this.CreateHandlerWithStruct(kind, task);
			// After ResumeDeferred, the node suspends again as soon as this one task is handed
			// out.
			if (this.suspendAfterNextTask)
			{
				this.suspendAfterNextTask = false;
				this.Suspend();
			}
			return fullLoadTask;
		}

		public override void RefreshSimulation()
		{
			if (HandleValidity.smethod_0(this.simulation))
			{
				GridTaskRunner.RefreshSedimentalSmoothingSimulation(this.simulation);
			}
		}

		public override bool NeedsMoreIterations()
		{
			// The average is truncated, so 1023.9 against a target of 1024 compares as 1023 < 1024
			// and still asks for more.
			return (int)GridOperations.GetGridAverageFutureIterationCount(this.PrimaryOutput) < this.GetIterationCount(this.SettingsNode.Instance);
		}

		public override void Suspend()
		{
			this.IsSuspended = true;
			this.SettingsNode.GEnum125_0 = NodeState.Changed;
		}

		public override void Resume()
		{
			this.IsSuspended = false;
			this.SettingsNode.GEnum125_0 = NodeState.Pending;
		}

		public void ResumeDeferred()
		{
			// The flag is set before Resume so the next CreateTask suspends right after creating
			// its task.
			this.suspendAfterNextTask = true;
			this.Resume();
		}

		public override void RunCoarsePass()
		{
			this.imethod_17(this.SettingsNode.Instance);
			if (this.IsSuspended)
			{
				this.Resume();
				GridSubpart coarseSubpart = GridOperations.CreateCoarseSubpartCoveringEntireGrid(this.PrimaryOutput);
				ITask task = this.BeginTask(TaskKind.Default, coarseSubpart);
				// The caller spins until imethod_2 returns true, so the whole coarse pass runs
				// synchronously before the node is suspended again.
				task.imethod_1();
				do
				{
				}
				while (!task.imethod_2());
				task.imethod_3();
				GridOperations.DeleteSubpart(coarseSubpart);
				task.Dispose();
				this.Suspend();
			}
		}

		public override bool Suspended => this.IsSuspended;

		public List<GridPiece> GetSubpartPieces()
		{
			return this.pieces;
		}

		public GridHandle GetOutputTerrain()
		{
			// This is the same NodeDefaults grid that CreateSimulation hands to the native
			// simulation.
			return ((NodeDefaults)this).GStruct0_0;
		}

		public int GetIterationCount(DiffusionSettings settings)
		{
			// The bounds passed to method_11 are 1 and MaxIterations (1024 unless reassigned).
			return this.method_11(ConnectorId.IterationCount, settings.IterationCount, this.MinIterations, this.MaxIterations);
		}

		public float GetStrength(DiffusionSettings settings)
		{
			return this.GetConnectorValue(ConnectorId.Strength, settings.Strength, this.MinStrength, this.MaxStrength);
		}

		public float GetDiffusion(DiffusionSettings settings)
		{
			return this.GetConnectorValue(ConnectorId.Diffusion, settings.Diffusion, this.MinDiffusion, this.MaxDiffusion);
		}

		public int GetCycleCount(DiffusionSettings settings)
		{
			// The cycle count is passed with the bounds MinCycles 1 and MaxCycles 5.
			return this.method_11(ConnectorId.CycleCount, settings.CycleCount, this.MinCycles, this.MaxCycles);
		}

		public bool IsSuspended
		{
			get
			{
				return this.isSuspended;
			}
			private set
			{
				this.isSuspended = value;
			}
		}

		public int MinIterations
		{
			get
			{
				return 1;
			}
		}

		public int MaxIterations
		{
			get
			{
				return this.maxIterations;
			}
			set
			{
				this.maxIterations = value;
			}
		}

		public float MinStrength
		{
			get
			{
				return 0f;
			}
		}

		public float MaxStrength
		{
			get
			{
				return 1f;
			}
		}

		public int MinCycles
		{
			get
			{
				return 1;
			}
		}

		public int MaxCycles
		{
			get
			{
				return 5;
			}
		}

		public float MinDiffusion
		{
			get
			{
				return this.baseValue;
			}
		}

		public float MaxDiffusion
		{
			get
			{
				return 1f;
			}
		}

		protected override GraphNode.CostEstimate ComputeStateSpan()
		{
			float gridAverageEnergyPerIteration = ErosionCosts.GetErosionCost(base.Node);
			float gridArea = GridKinds.GetWidth(this.PrimaryOutput) * GridKinds.GetHeight(this.PrimaryOutput);
			// totalCost is the per-cell cost times the output area; for example, 0.25 × 512 × 512
			// = 65536.
			float totalCost = gridAverageEnergyPerIteration * gridArea;
			float gridAverageEnergyPerCell = GridKinds.GetLayerOpacity(this.PrimaryOutput);
			int completedIterations = (int)GridOperations.GetGridAverageFutureIterationCount(this.PrimaryOutput);
			int iterationCount = this.GetIterationCount(this.SettingsNode.Instance);
			// The cost is scaled by completed against target iterations, using the layer opacity
			// and the weights 0.1 and 0.9.
			float scaledCost = WeightedScaler.Scale(totalCost, completedIterations, iterationCount, gridAverageEnergyPerCell, 0.1f, 0.9f);
			return new GraphNode.CostEstimate
			{
				GridCost = totalCost,
				MemoryCost = scaledCost
			};
		}

		private void CreateSimulation()
		{
			GridHandle primaryInput = this.PrimaryInputTerrain;
			GridHandle defaultGrid = ((NodeDefaults)this).GStruct0_0;
			GridOperations.GetGridWidth(primaryInput);
			GridOperations.GetGridHeight(primaryInput);
			float gridCellSize = GridOperations.GetGridCellSize(primaryInput);
			// The cycle count is read first because the resolved diffusion is divided by it below.
			int cycleCount = this.GetCycleCount(this.SettingsNode.Instance);
			this.ResolveGridTransform(ConnectorId.Strength, this.GetStrength(this.SettingsNode.Instance), out var strength, out var strengthGrid, out var strengthTransform);
			this.ResolveGridTransform(ConnectorId.Diffusion, this.GetDiffusion(this.SettingsNode.Instance), out var diffusion, out var diffusionGrid, out var diffusionTransform);
			// The resolved diffusion is divided by the cycle count; for example, 0.6 with 3 cycles
			// gives 0.2 per cycle.
			float diffusionPerCycle = diffusion / (float)cycleCount;
			int iterationCount = this.GetIterationCount(this.SettingsNode.Instance);
			// A fixed constant that is passed to the native simulation as elevationPerSlopePower.
			float elevationPerSlopePower = 0.03f;
			this.simulation = GridTaskRunner.CreateSedimentalSmoothingSimulation(primaryInput, defaultGrid, strength, strengthGrid, strengthTransform, diffusionPerCycle, diffusionGrid, diffusionTransform, cycleCount, gridCellSize, elevationPerSlopePower, this.tileWidth, this.tileHeight, iterationCount);
		}

		private void DeleteSimulation()
		{
			if (HandleValidity.smethod_0(this.simulation))
			{
				GridTaskRunner.DeleteSedimentalSmoothingSimulation(this.simulation);
				// The field is cleared to the default handle after the native deletion.
				this.simulation = default(SmoothingSimulationHandle);
			}
		}

		private ActivatedNode<DiffusionSettings> SettingsNode
		{
			get
			{
				return this.settingsNode;
			}
			set
			{
				this.settingsNode = value;
			}
		}

		private GridHandle PrimaryInputTerrain
		{
			get
			{
				return this.GetConnectorGrid(ConnectorId.PrimaryInputTerrain);
			}
		}

		private bool isSuspended;

		public const int PieceCount = 4;

		private ActivatedNode<DiffusionSettings> settingsNode;

		private SmoothingSimulationHandle simulation;

		private bool suspendAfterNextTask;

		/// <summary>
		/// The default upper bound for GetIterationCount; it can be changed through MaxIterations.
		/// </summary>
		private int maxIterations = 1024;

		protected int tileWidth = 1;

		protected int tileHeight = 1;

		/// <summary>
		/// Starts empty until the first erosion subpart reaches CreateTask.
		/// </summary>
		private List<GridPiece> pieces = new List<GridPiece>();
	}
}

/*
 * Wraps a native hydraulic erosion simulation as a graph node. The constructor wires up the
 * sediment, water and scalar input connectors. CreateTask builds the native simulation the first
 * time it is needed, using the clamped settings, and then hands out an iterative task for one grid
 * subpart. The simulation handle is the state everything shares: Invalidate and Dispose delete it,
 * so the next CreateTask rebuilds it from current values. Suspend, Resume and ResumeDeferred
 * switch the suspended flag together with the settings node's state. RunCoarsePass briefly resumes
 * a suspended node to run one blocking pass over the whole output.
 */
using System.Collections.Generic;
using Core;
using Graph;
using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class HydraulicErosionNode : ErosionNodeBase, IFlowSimulationNode
	{
		public HydraulicErosionNode(ActivatedNode<RainErosionSettings> activatedNode, NodeCallback callback) : base(activatedNode, callback)
		{
			// Kept so the getters and CreateSimulation can read the current settings through
			// SettingsNode.Instance.
			this.SettingsNode = activatedNode;
			// These two ids go straight into ConnectorList rather than through RegisterConnector;
			// CreateSimulation and ApplyColorMapAvailability fetch their grids by these ids.
			this.ConnectorList.Add(ConnectorId.SedimentElevation);
			this.ConnectorList.Add(ConnectorId.WaterElevation);
			// Each registered id can override a setting: the getters below and
			// ResolveGridTransform in CreateSimulation look values up by these ids.
			this.RegisterConnector(ConnectorId.RainFlux);
			this.RegisterConnector(ConnectorId.EvaporationRate);
			this.RegisterConnector(ConnectorId.PseudoViscosity);
			this.RegisterConnector(ConnectorId.HydraulicErosionPower);
			this.RegisterConnector(ConnectorId.RainErosionPower);
			this.RegisterConnector(ConnectorId.DepositionRate);
			this.CanConvertToAccurate = false;
		}

		public override void Dispose()
		{
			// Only the native simulation is released here, through DeleteSimulation.
			this.DeleteSimulation();
		}

		public void ScheduleTask(IGraphNode graphNode)
		{
			// The toggle runs as an IAction through base.History instead of being applied to the
			// node directly.
			IAction action = new NodeToggle(base.Node, base.Node.NodeData, graphNode);
			base.History.Execute(action);
		}

		public override void Invalidate()
		{
			base.Invalidate();
			// Parameters are baked into the native simulation when it is created, so it is dropped
			// here; the next CreateTask then rebuilds it with the current settings and inputs.
			this.DeleteSimulation();
		}

		public override void ApplyColorMapAvailability()
		{
			base.ApplyColorMapAvailability();
			// While suspended, the settings node is put back into the Changed state that Suspend
			// sets.
			if (this.IsSuspended)
			{
				this.SettingsNode.GEnum125_0 = NodeState.Changed;
			}
			// The sediment, water elevation and water accumulation grids all receive
			// GridHandle.GStruct0_0 as their color map.
			GridOperations.SetGridColorMap(this.GetConnectorGrid(ConnectorId.SedimentElevation), GridHandle.GStruct0_0);
			GridOperations.SetGridColorMap(this.GetConnectorGrid(ConnectorId.WaterElevation), GridHandle.GStruct0_0);
			GridOperations.SetGridColorMap(this.GetConnectorGrid(ConnectorId.WaterAccumulation), GridHandle.GStruct0_0);
		}

		public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind kind, GridSubpart subpart, ConnectorId connectorId)
		{
			// Only TaskKind.Default gets erosion-specific handling; every other kind defers to the
			// base class.
			if (kind != TaskKind.Default)
			{
				return base.ResolveNeighborhoodSubpart(ref kind, subpart, connectorId);
			}
			GridHandle inputGrid = this.imethod_33(connectorId);
			GridHandle targetGrid = this.PrimaryOutput;
			GridSubpart result;
			// kind is always Default at this point, so whether the connector is in GridConnectors
			// decides the branch.
			if (kind == TaskKind.Default && this.GridConnectors.Contains(connectorId))
			{
				// The inverse of the connector's transform is passed together with the output
				// grid, so the subpart is resolved against the connected input grid.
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
			// Fails early if the native check rejects the primary terrain for this subpart, given
			// the current simulation handle.
			if (!GridTaskRunner.CanCreateHydraulicErosionTaskForInput(this.PrimaryInputTerrain, subpart, this.simulation))
			{
				return false;
			}
			foreach (ConnectorId connectorId in this.GridConnectors)
			{
				// Only connectors for which method_17 holds are checked; the others add no
				// condition. A single failing input makes the whole subpart unusable.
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
			GridHandle baseGrid = this.GStruct0_0;
			GridHandle defaultGrid = ((NodeDefaults)this).GStruct0_0;
			GridHandle secondaryGrid = this.OutputGrid;
			// The simulation is created lazily, so the first task after Invalidate picks up fresh
			// parameters.
			if (!HandleValidity.smethod_0(this.simulation))
			{
				this.CreateSimulation();
			}
			int iterationCount = this.GetIterationCount(this.SettingsNode.Instance);
			// The 4 here matches PieceCount and the size of the pieces array below.
			GridTask task = GridTaskRunner.CreateHydraulicErosionTask(this.simulation, subpart, 4, iterationCount);
			// Only erosion subparts replace the stored pieces, taken from the base grid; any other
			// subpart leaves the previous list in place for GetSubpartPieces.
			if (GridTaskRunner.IsErosionSubpart(subpart))
			{
				GridPiece[] array = new GridPiece[4];
				GridOperations.ComputePickedGridPieces(array, baseGrid, subpart);
				this.pieces = new List<GridPiece>(array);
			}
			FullLoadTask fullLoadTask = this.CreateHandlerWithStruct(kind, task);
			// This flag is set by ResumeDeferred. The node stays resumed for exactly this one task
			// and suspends again before returning it.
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
				GridTaskRunner.RefreshHydraulicErosionSimulation(this.simulation);
			}
		}

		public override bool NeedsMoreIterations()
		{
			// The average is truncated before the comparison. For example, an average of 499.7
			// against a target of 500 gives 499 < 500, so more iterations are still needed.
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
			// The flag is set before Resume so that the next CreateTask sees it and suspends right
			// after handing out its task.
			this.suspendAfterNextTask = true;
			this.Resume();
		}

		public override void RunCoarsePass()
		{
			// imethod_17 runs on every call; the coarse task below runs only when the node is
			// suspended.
			this.imethod_17(this.SettingsNode.Instance);
			if (this.IsSuspended)
			{
				this.Resume();
				GridSubpart coarseSubpart = GridOperations.CreateCoarseSubpartCoveringEntireGrid(this.PrimaryOutput);
				ITask task = this.BeginTask(TaskKind.Default, coarseSubpart);
				// The task is started, then the caller spins until imethod_2 returns true before
				// calling imethod_3, so this thread is blocked for the whole coarse pass.
				task.imethod_1();
				do
				{
				}
				while (!task.imethod_2());
				task.imethod_3();
				// The subpart and the task are released before suspending again, which leaves the
				// node in the suspended state it started in.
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
			return this.GStruct0_0;
		}

		public int GetIterationCount(RainErosionSettings settings)
		{
			// The IterationCount connector and the setting are passed to method_11 with the bounds
			// 1 and MaxIterations (500 unless reassigned).
			return this.method_11(ConnectorId.IterationCount, settings.IterationsCount, this.MinIterations, this.MaxIterations);
		}

		public float GetTimeStep(RainErosionSettings settings)
		{
			// Clamped between baseValue and 0.2. For example, a TimeIncrement of 0.5 becomes 0.2.
			return MathUtil.Clamp(settings.TimeIncrement, this.MinTimeStep, this.MaxTimeStep);
		}

		public bool IsDepositionEnabled(RainErosionSettings settings)
		{
			// Whether deposition is enabled comes from the UseAccurateSimulation setting.
			return settings.UseAccurateSimulation;
		}

		/// <summary>
		/// Each of these getters passes the connector id, the setting value and the matching
		/// Min/Max pair below to GetConnectorValue, so the limits live in the properties.
		/// </summary>
		public float GetPseudoViscosity(RainErosionSettings settings)
		{
			return this.GetConnectorValue(ConnectorId.PseudoViscosity, settings.PseudoViscosity, this.MinPseudoViscosity, this.MaxPseudoViscosity);
		}

		public float GetRainFlux(RainErosionSettings settings)
		{
			return this.GetConnectorValue(ConnectorId.RainFlux, settings.RainRate, this.MinRainFlux, this.MaxRainFlux);
		}

		public float GetRainErosionPower(RainErosionSettings settings)
		{
			return this.GetConnectorValue(ConnectorId.RainErosionPower, settings.RainErosionPower, this.MinRainErosionPower, this.MaxRainErosionPower);
		}

		public float GetHydraulicErosionPower(RainErosionSettings settings)
		{
			return this.GetConnectorValue(ConnectorId.HydraulicErosionPower, settings.HydraulicErosionPower, this.MinHydraulicErosionPower, this.MaxHydraulicErosionPower);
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

		/// <summary>
		/// The upper bound used by GetIterationCount. It is the only bound that can be changed at
		/// runtime.
		/// </summary>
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

		public float MinTimeStep
		{
			get
			{
				// The one lower bound that is not a constant; it comes from the inherited
				// baseValue.
				return this.baseValue;
			}
		}

		public float MaxTimeStep
		{
			get
			{
				return 0.2f;
			}
		}

		public float MinPseudoViscosity
		{
			get
			{
				return 0f;
			}
		}

		public float MaxPseudoViscosity
		{
			get
			{
				return 1.2f;
			}
		}

		public float MinRainFlux
		{
			get
			{
				return 0.1f;
			}
		}

		public float MaxRainFlux
		{
			get
			{
				return 5f;
			}
		}

		public float MinRainErosionPower
		{
			get
			{
				return 0f;
			}
		}

		public float MaxRainErosionPower
		{
			get
			{
				return 3f;
			}
		}

		public float MinHydraulicErosionPower
		{
			get
			{
				return 0f;
			}
		}

		public float MaxHydraulicErosionPower
		{
			get
			{
				return 1.25f;
			}
		}

		protected override GraphNode.CostEstimate ComputeStateSpan()
		{
			// totalCost is the per-cell erosion cost times the output width times its height; for
			// example, 0.5 × 256 × 256 = 32768.
			float gridAverageEnergyPerIteration = ErosionCosts.GetErosionCost(base.Node);
			float gridArea = GridKinds.GetWidth(this.PrimaryOutput) * GridKinds.GetHeight(this.PrimaryOutput);
			float totalCost = gridAverageEnergyPerIteration * gridArea;
			float gridAverageEnergyPerCell = GridKinds.GetLayerOpacity(this.PrimaryOutput);
			int completedIterations = (int)GridOperations.GetGridAverageFutureIterationCount(this.PrimaryOutput);
			int iterationCount = this.GetIterationCount(this.SettingsNode.Instance);
			// MemoryCost rescales totalCost by the completed iterations against the target, using
			// the layer opacity and the weights 0.1 and 0.9.
			float scaledCost = WeightedScaler.Scale(totalCost, completedIterations, iterationCount, gridAverageEnergyPerCell, 0.1f, 0.9f);
			return new GraphNode.CostEstimate
			{
				GridCost = totalCost,
				MemoryCost = scaledCost
			};
		}

		private void CreateSimulation()
		{
			// Each scalar parameter goes through ResolveGridTransform, which yields a value, a
			// grid and a transform. All of them are passed to the native constructor together with
			// the cell size, time step, tile size and iteration count.
			GridHandle primaryInput = this.PrimaryInputTerrain;
			GridHandle baseGrid = this.GStruct0_0;
			GridHandle sedimentElevation = this.GetConnectorGrid(ConnectorId.SedimentElevation);
			GridHandle waterElevation = this.GetConnectorGrid(ConnectorId.WaterElevation);
			GridHandle defaultGrid = ((NodeDefaults)this).GStruct0_0;
			GridHandle secondaryGrid = this.OutputGrid;
			GridHandle waterAccumulation = this.GetConnectorGrid(ConnectorId.WaterAccumulation);
			GridOperations.GetGridWidth(primaryInput);
			GridOperations.GetGridHeight(primaryInput);
			float gridCellSize = GridOperations.GetGridCellSize(primaryInput);
			this.ResolveGridTransform(ConnectorId.RainFlux, this.GetRainFlux(this.SettingsNode.Instance), out var rainFlux, out var rainFluxGrid, out var rainFluxTransform);
			// Evaporation has a fixed default of 1 rather than a setting; a connected
			// EvaporationRate input can still override it.
			float heightChangePerIteration = 1f;
			this.ResolveGridTransform(ConnectorId.EvaporationRate, heightChangePerIteration, out var evaporationRate, out var evaporationGrid, out var evaporationTransform);
			this.ResolveGridTransform(ConnectorId.PseudoViscosity, this.GetPseudoViscosity(this.SettingsNode.Instance), out var pseudoViscosity, out var pseudoViscosityGrid, out var pseudoViscosityTransform);
			this.ResolveGridTransform(ConnectorId.RainErosionPower, this.GetRainErosionPower(this.SettingsNode.Instance), out var rainErosionPower, out var rainErosionPowerGrid, out var rainErosionPowerTransform);
			this.ResolveGridTransform(ConnectorId.HydraulicErosionPower, this.GetHydraulicErosionPower(this.SettingsNode.Instance), out var hydraulicErosionPower, out var hydraulicErosionPowerGrid, out var hydraulicErosionPowerTransform);
			// The deposition rate likewise defaults to a fixed 0.6.
			this.ResolveGridTransform(ConnectorId.DepositionRate, 0.6f, out var depositionRate, out var depositionRateGrid, out var depositionRateTransform);
			bool depositionEnabled = this.IsDepositionEnabled(this.SettingsNode.Instance);
			int iterationCount = this.GetIterationCount(this.SettingsNode.Instance);
			// The clamped time step goes into the native argument named waterPerCellPerIteration.
			float waterPerCellPerIteration = this.GetTimeStep(this.SettingsNode.Instance);
			this.simulation = GridTaskRunner.CreateHydraulicErosionSimulation(primaryInput, baseGrid, sedimentElevation, waterElevation, defaultGrid, secondaryGrid, waterAccumulation, rainFlux, rainFluxGrid, rainFluxTransform, evaporationRate, evaporationGrid, evaporationTransform, pseudoViscosity, pseudoViscosityGrid, pseudoViscosityTransform, rainErosionPower, rainErosionPowerGrid, rainErosionPowerTransform, hydraulicErosionPower, hydraulicErosionPowerGrid, hydraulicErosionPowerTransform, depositionRate, depositionRateGrid, depositionRateTransform, depositionEnabled, gridCellSize, waterPerCellPerIteration, this.tileWidth, this.tileHeight, iterationCount);
		}

		private void DeleteSimulation()
		{
			if (HandleValidity.smethod_0(this.simulation))
			{
				GridTaskRunner.DeleteHydraulicErosionSimulation(this.simulation);
				// After native deletion the field is cleared to the default handle, so it no
				// longer holds the deleted one.
				this.simulation = default(ErosionSimulationHandle);
			}
		}

		private ActivatedNode<RainErosionSettings> SettingsNode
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
				// Read from the connector on every access; nothing is cached.
				return this.GetConnectorGrid(ConnectorId.PrimaryInputTerrain);
			}
		}

		private bool isSuspended;

		public const int PieceCount = 4;

		private ActivatedNode<RainErosionSettings> settingsNode;

		private ErosionSimulationHandle simulation;

		/// <summary>
		/// Set by ResumeDeferred and cleared by the next CreateTask.
		/// </summary>
		private bool suspendAfterNextTask;

		private int maxIterations = 500;

		/// <summary>
		/// The tile dimensions are protected and passed straight to the native simulation.
		/// </summary>
		protected int tileWidth = 1;

		protected int tileHeight = 1;

		/// <summary>
		/// Starts empty, and stays empty until CreateTask sees an erosion subpart.
		/// </summary>
		private List<GridPiece> pieces = new List<GridPiece>();
	}
}

/*
 * Runs a native rock-erosion simulation as a graph node, writing the simulation output terrain and
 * an extra sediment elevation grid. CreateTask creates the simulation handle lazily from the
 * primary input terrain and the angle of repose, initial sediment, roughness and sediment-removal
 * mask inputs, which are read only at creation. Invalidate and Dispose delete the handle, so the
 * next task rebuilds it with current values. The coarse-pass flag and the node state move together
 * through MarkIterationPending and MarkIterationDone, which Suspend, Resume, DeferCompletion and
 * RunCoarsePass all use. RunCoarsePass runs one blocking task over a coarse subpart covering the
 * whole grid, and NeedsMoreIterations compares the grid's average future iteration count with the
 * requested count.
 */
using System;
using System.Collections.Generic;
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using Graph;

namespace TerrainNodes
{
	public sealed class RockErosionOperator : ErosionNodeBase, IFlowSimulationNode
	{
		/// <summary>
		/// Set by MarkIterationPending and cleared by MarkIterationDone; when set, RunCoarsePass
		/// does its work, ApplyColorMapAvailability re-marks the node as changed, and Suspended
		/// reports true.
		/// </summary>
		private bool isCoarsePass;

		/// <summary>
		/// Passed to CreateRockErosionTask and used to derive both levels and the minimum iteration
		/// count, all 2 - 1 = 1.
		/// </summary>
		public const int DefaultLevelCount = 2;

		private ActivatedNode<ThermalErosionSettings> activeNode;

		private RockErosionHandle rockErosion;

		private bool completionDeferred;

		protected int coarseLevel = RockErosionOperator.DefaultLevelCount - 1;

		protected int fineLevel = RockErosionOperator.DefaultLevelCount - 1;

		/// <summary>
		/// Replaced with a new four-piece list whenever CreateTask receives an erosion subpart;
		/// GetSubpartPieces returns this list itself.
		/// </summary>
		private List<GridPiece> subpartPieces = new List<GridPiece>();

		public bool IsCoarsePass
		{
			get
			{
				return this.isCoarsePass;
			}
			private set
			{
				this.isCoarsePass = value;
			}
		}

		public int MinIterationCount
		{
			get
			{
				return RockErosionOperator.DefaultLevelCount - 1;
			}
		}

		public int MaxIterationCount
		{
			get
			{
				return 1024;
			}
		}

		public float MinAngleOfRepose
		{
			get
			{
				return 1f;
			}
		}

		public float MaxAngleOfRepose
		{
			get
			{
				return 60f;
			}
		}

		public float MinInitialSediment
		{
			get
			{
				return 0f;
			}
		}

		public float MaxInitialSediment
		{
			get
			{
				return 20f;
			}
		}

		public float MinRoughness
		{
			get
			{
				return 0f;
			}
		}

		public float MaxRoughness
		{
			get
			{
				return 100f;
			}
		}

		private ActivatedNode<ThermalErosionSettings> ActiveNode
		{
			get
			{
				return this.activeNode;
			}
			set
			{
				this.activeNode = value;
			}
		}

		private GridHandle PrimaryInput
		{
			get
			{
				return this.GetConnectorGrid(ConnectorId.PrimaryInputTerrain);
			}
		}

		public RockErosionOperator(ActivatedNode<ThermalErosionSettings> activeNode, NodeCallback callback) : base(activeNode, callback)
		{
			this.ActiveNode = activeNode;
			// Adds a second output grid that the native simulation writes sediment elevation into.
			this.OutputConnectors.Add(ConnectorId.SedimentElevation);
			// Each connector registered here is one that CanApplySubpart checks and
			// ResolveNeighborhoodSubpart maps through a transform.
			this.AddOptionalInput(ConnectorId.AngleOfRepose);
			this.AddOptionalInput(ConnectorId.InitialSediment);
			this.AddOptionalInput(ConnectorId.Roughness);
			this.AddOptionalInput(ConnectorId.SedimentRemovalMask);
			this.CanConvertToAccurate = false;
		}

		public override void Dispose()
		{
			this.DeleteSimulation();
		}

		public override void Invalidate()
		{
			base.Invalidate();
			// The simulation's parameters are read only when it is created, so deleting it here
			// makes the next CreateTask rebuild it from current inputs.
			this.DeleteSimulation();
		}

		public override void ApplyColorMapAvailability()
		{
			base.ApplyColorMapAvailability();
			if (this.IsCoarsePass)
			{
				this.ActiveNode.State = NodeState.Changed;
			}
			// Clears the colour map on the sediment elevation output by setting an empty grid
			// handle.
			GridOperations.SetGridColorMap(this.GetConnectorGrid(ConnectorId.SedimentElevation), GridHandle.Empty);
		}

		public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind taskKind, GridSubpart subpart, ConnectorId connectorId)
		{
			GridSubpart result;
			// Non-default task kinds use the base behaviour; for default tasks, optional inputs
			// are mapped into work-grid space through the inverse connector transform, and any
			// other input takes the subpart as it is.
			if (taskKind != TaskKind.Default)
			{
				result = base.ResolveNeighborhoodSubpart(ref taskKind, subpart, connectorId);
			}
			else
			{
				GridHandle input = this.GetInputGrid(connectorId);
				GridHandle grid = this.WorkGrid;
				GridSubpart inputSubpart;
				if (taskKind == TaskKind.Default && this.OptionalInputs.Contains(connectorId))
				{
					GridTransform geometry = this.ComputeGridTransform(taskKind, taskKind, connectorId).Inverse();
					inputSubpart = GridTaskRunner.CreateInputGridWithTransformSubpartForErosion(grid, input, geometry, subpart);
				}
				else
				{
					inputSubpart = GridTaskRunner.CreateInputGridSubpartForErosion(input, subpart);
				}
				result = inputSubpart;
			}
			return result;
		}

		public override bool CanApplySubpart(TaskKind taskKind, GridSubpart subpart)
		{
			GridHandle grid = this.WorkGrid;
			bool result;
			// The native check gets the current handle, which is still default before the first
			// CreateTask; after it, each connected optional input is checked with a transform
			// computed for the given task kind, and the first failure returns false.
			if (!GridTaskRunner.CanCreateRockErosionTaskForInput(this.PrimaryInput, subpart, this.rockErosion))
			{
				result = false;
			}
			else
			{
				HashSet<ConnectorId>.Enumerator enumerator = this.OptionalInputs.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ConnectorId connectorId = enumerator.Current;
						if (this.IsInputConnected(connectorId))
						{
							GridHandle grid2 = this.GetInputGrid(connectorId);
							GridTransform geometry = this.ComputeGridTransform(taskKind, taskKind, connectorId).Inverse();
							if (!GridTaskRunner.CanCreateIterativeSimulationTaskForOptionalInput(grid, grid2, geometry, subpart))
							{
								result = false;
								return result;
							}
						}
					}
				}
				finally
				{
					((IDisposable)enumerator).Dispose();
				}
				result = true;
			}
			return result;
		}

		public override ITask CreateTask(TaskKind taskKind, GridSubpart subpart)
		{
			GridHandle input = this.PrimaryInput;
			GridOperations.GetGridWidth(input);
			GridOperations.GetGridHeight(input);
			GridHandle grid = this.SimulationOutput;
			GridHandle outputMask = ((NodeDefaults)this).OutputTerrain;
			// Lazy creation: after Invalidate or before the first task the handle is default, so
			// the simulation is built here from current parameters.
			if (!HandleValidity.IsValid(this.rockErosion))
			{
				this.CreateSimulation();
			}
			int iterationCount = this.GetIterationCount(this.ActiveNode.Instance);
			GridTask task = GridTaskRunner.CreateRockErosionTask(this.rockErosion, subpart, RockErosionOperator.DefaultLevelCount, iterationCount);
			if (GridTaskRunner.IsErosionSubpart(subpart))
			{
				// For erosion subparts, four pieces of the simulation output covered by the
				// subpart are recorded for GetSubpartPieces.
				GridPiece[] polygons = new GridPiece[4];
				GridOperations.ComputePickedGridPieces(polygons, grid, subpart);
				this.subpartPieces = new List<GridPiece>(polygons);
			}
			ITask result = this.CreateNodeTask(taskKind, task);
			// A flag set by DeferCompletion is used once: the task is built while the coarse flag
			// is clear, then the pending state is restored.
			if (this.completionDeferred)
			{
				this.completionDeferred = false;
				this.MarkIterationPending();
			}
			return result;
		}

		public override void RefreshSimulation()
		{
			if (HandleValidity.IsValid(this.rockErosion))
			{
				GridTaskRunner.RefreshRockErosionSimulation(this.rockErosion);
			}
		}

		/// <summary>
		/// Example: requested count 300 and grid average 299.9 truncates to 299, so one more round
		/// is still needed.
		/// </summary>
		public override bool NeedsMoreIterations()
		{
			int iterationCount = this.GetIterationCount(this.ActiveNode.Instance);
			return (int)GridOperations.GetGridAverageFutureIterationCount(this.WorkGrid) < iterationCount;
		}

		/// <summary>
		/// Sets the coarse flag and marks the node Changed; MarkIterationDone reverses both,
		/// setting the node Pending.
		/// </summary>
		public void MarkIterationPending()
		{
			this.IsCoarsePass = true;
			this.ActiveNode.State = NodeState.Changed;
		}

		public void MarkIterationDone()
		{
			this.IsCoarsePass = false;
			this.ActiveNode.State = NodeState.Pending;
		}

		public void DeferCompletion()
		{
			this.completionDeferred = true;
			this.MarkIterationDone();
		}

		public override void RunCoarsePass()
		{
			this.ApplySettings(this.ActiveNode.Instance);
			if (this.IsCoarsePass)
			{
				// The flag is cleared while the task runs and set again at the end, so each later
				// call runs another coarse pass.
				this.MarkIterationDone();
				GridSubpart subpart = GridOperations.CreateCoarseSubpartCoveringEntireGrid(this.WorkGrid);
				ITask task = this.CreateTask(TaskKind.Default, subpart);
				task.Start();
				// Spins on IsFinished, holding the calling thread until the task ends; only then
				// is it completed and its subpart and task released.
				do
				{
				}
				while (!task.IsFinished());
				task.Complete();
				GridOperations.DeleteSubpart(subpart);
				task.Dispose();
				this.MarkIterationPending();
			}
		}

		/// <summary>
		/// Suspend and Resume only move the coarse flag and node state, so Suspended is true
		/// exactly when that flag is set.
		/// </summary>
		public override void Suspend() => this.MarkIterationPending();

		public override void Resume() => this.MarkIterationDone();

		public override bool Suspended => this.IsCoarsePass;

		public List<GridPiece> GetSubpartPieces()
		{
			return this.subpartPieces;
		}

		/// <summary>
		/// Returns the simulation output rather than the node's default output terrain, which is
		/// passed to the simulation as a separate grid.
		/// </summary>
		public GridHandle GetOutputTerrain()
		{
			return this.SimulationOutput;
		}

		public int GetIterationCount(ThermalErosionSettings settings)
		{
			// The settings value is passed with bounds DefaultLevelCount - 1 = 1 and 1024,
			// alongside the IterationCount connector.
			return this.GetIntParameter(ConnectorId.IterationCount, (float)settings.IterationsCount, (float)this.MinIterationCount, (float)this.MaxIterationCount);
		}

		public float GetAngleOfRepose(ThermalErosionSettings settings)
		{
			return this.GetFloatParameter(ConnectorId.AngleOfRepose, settings.AngleOfRepose, this.MinAngleOfRepose, this.MaxAngleOfRepose);
		}

		public float GetInitialSediment(ThermalErosionSettings settings)
		{
			return this.GetFloatParameter(ConnectorId.InitialSediment, settings.InitialSediment, this.MinInitialSediment, this.MaxInitialSediment);
		}

		public float GetRoughness(ThermalErosionSettings settings)
		{
			return this.GetFloatParameter(ConnectorId.Roughness, settings.Roughness, this.MinRoughness, this.MaxRoughness);
		}

		protected override GraphNode.CostEstimate ComputeStateSpan()
		{
			float gridCellCount = ErosionCosts.GetErosionCost(this.Node);
			float area = GridKinds.GetWidth(this.WorkGrid) * GridKinds.GetHeight(this.WorkGrid);
			// Example: an erosion cost of 3 on a 256 × 256 work grid gives a time cost of 3 ×
			// 65536 = 196608.
			float timeCost = gridCellCount * area;
			float processedGridCountFromReferenceIterationCount = GridKinds.GetReferenceProcessedGridCount(this.WorkGrid);
			int val = (int)GridOperations.GetGridAverageFutureIterationCount(this.WorkGrid);
			int iterationCount = this.GetIterationCount(this.ActiveNode.Instance);
			// The output grid count comes from the time cost, the truncated average future
			// iteration count, the requested count, the reference processed grid count and the
			// weights 0.1 and 0.9.
			float outputGridCount = WeightedScaler.Scale(timeCost, val, iterationCount, processedGridCountFromReferenceIterationCount, 0.1f, 0.9f);
			return new GraphNode.CostEstimate
			{
				TimeCost = timeCost,
				OutputGridCount = outputGridCount
			};
		}

		private void CreateSimulation()
		{
			GridHandle inputTerrain = this.PrimaryInput;
			GridHandle outputTerrain = this.SimulationOutput;
			GridHandle sedimentElevationGrid = this.GetConnectorGrid(ConnectorId.SedimentElevation);
			GridHandle rockSoilTerrain = ((NodeDefaults)this).OutputTerrain;
			float cellSize = GridOperations.GetGridCellSize(inputTerrain);
			int iterationCount = this.GetIterationCount(this.ActiveNode.Instance);
			float angleOfRepose;
			GridHandle grid;
			GridTransform transform;
			// Each call returns the resolved scalar plus the connector's grid and transform; all
			// four sets are forwarded to the native simulation.
			this.GetParameterInput(ConnectorId.AngleOfRepose, this.GetAngleOfRepose(this.ActiveNode.Instance), out angleOfRepose, out grid, out transform);
			float initialSediment;
			GridHandle grid2;
			GridTransform transform2;
			this.GetParameterInput(ConnectorId.InitialSediment, this.GetInitialSediment(this.ActiveNode.Instance), out initialSediment, out grid2, out transform2);
			float roughness;
			GridHandle grid3;
			GridTransform transform3;
			this.GetParameterInput(ConnectorId.Roughness, this.GetRoughness(this.ActiveNode.Instance), out roughness, out grid3, out transform3);
			float sedimentRemovalFalloff;
			GridHandle grid4;
			GridTransform transform4;
			// The removal mask has no settings value, so its scalar default is 0 and it acts
			// mainly through its connected grid.
			this.GetParameterInput(ConnectorId.SedimentRemovalMask, 0f, out sedimentRemovalFalloff, out grid4, out transform4);
			// The four grids go in this order: input, simulation output, sediment elevation and
			// default output terrain.
			this.rockErosion = GridTaskRunner.CreateRockErosionSimulation(inputTerrain, outputTerrain, sedimentElevationGrid, rockSoilTerrain, angleOfRepose, grid, transform, initialSediment, grid2, transform2, roughness, grid3, transform3, 0f, grid4, transform4, cellSize, this.coarseLevel, this.fineLevel, iterationCount);
		}

		private void DeleteSimulation()
		{
			if (HandleValidity.IsValid(this.rockErosion))
			{
				GridTaskRunner.DeleteRockErosionSimulation(this.rockErosion);
				// Resetting to default makes the handle fail IsValid, so a second call does
				// nothing and CreateTask builds a new simulation.
				this.rockErosion = default(RockErosionHandle);
			}
		}
	}
}

/*
 * Runs a native mountain-erosion simulation as a graph node over terrain grids. The simulation
 * handle is created lazily by CreateTask from the primary input terrain and the strength,
 * wrinkling and smoothness inputs, which are read only at creation. Invalidate and Dispose delete
 * the handle, so the next task rebuilds it with current values. The coarse-pass flag and the node
 * state move together through MarkIterationPending and MarkIterationDone, which Suspend, Resume,
 * DeferCompletion and RunCoarsePass all use. RunCoarsePass runs one blocking task over a coarse
 * subpart covering the whole grid, and NeedsMoreIterations compares the grid's average future
 * iteration count with the requested count.
 */
using System;
using System.Collections.Generic;
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using Graph;

namespace TerrainNodes
{
	public sealed class MountainErosionOperator : ErosionNodeBase, IFlowSimulationNode
	{
		/// <summary>
		/// Set by MarkIterationPending and cleared by MarkIterationDone; when set, RunCoarsePass
		/// does its work, ApplyColorMapAvailability re-marks the node as changed, and Suspended
		/// reports true.
		/// </summary>
		private bool isCoarsePass;

		/// <summary>
		/// Upper bound handed to GetIntParameter for the iteration count; unlike the other bounds
		/// it can be changed through MaxIterationCount.
		/// </summary>
		private int maxIterationCount = 500;

		public const int DefaultLevel = 4;

		private ActivatedNode<WrinkleFilterSettings> activeNode;

		private MountainErosionHandle mountainErosion;

		private bool completionDeferred;

		/// <summary>
		/// Both levels are 4 - 3 = 1 and are passed only to CreateMountainErosionSimulation.
		/// </summary>
		protected int coarseLevel = MountainErosionOperator.DefaultLevel - 3;

		protected int fineLevel = MountainErosionOperator.DefaultLevel - 3;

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
				return 1;
			}
		}

		public int MaxIterationCount
		{
			get
			{
				return this.maxIterationCount;
			}
			set
			{
				this.maxIterationCount = value;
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

		public float MinSmoothness
		{
			get
			{
				return 0f;
			}
		}

		public float MaxSmoothness
		{
			get
			{
				return 3f;
			}
		}

		public float MinWrinkling
		{
			get
			{
				return 0f;
			}
		}

		public float MaxWrinkling
		{
			get
			{
				return 0.45f;
			}
		}

		private ActivatedNode<WrinkleFilterSettings> ActiveNode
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

		public MountainErosionOperator(ActivatedNode<WrinkleFilterSettings> activeNode, NodeCallback callback) : base(activeNode, callback)
		{
			this.ActiveNode = activeNode;
			// Each connector registered here is one that CanApplySubpart checks and
			// ResolveNeighborhoodSubpart maps through a transform.
			this.AddOptionalInput(ConnectorId.Strength);
			this.AddOptionalInput(ConnectorId.Wrinkling);
			this.AddOptionalInput(ConnectorId.Smoothness);
			this.CanConvertToAccurate = false;
		}

		public override void Dispose()
		{
			this.DeleteSimulation();
		}

		/// <summary>
		/// Swaps the node's settings for targetNode's through the undo history, as one undoable
		/// step.
		/// </summary>
		public void QueueErosionTask(IGraphNode targetNode)
		{
			IAction commandTask = new NodeToggle(this.Node, this.Node.NodeData, targetNode);
			this.ActionQueue.Enqueue(commandTask);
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
		}

		public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind taskKind, GridSubpart subpart, ConnectorId connectorId)
		{
			GridSubpart result;
			// Non-default task kinds use the base behaviour; for default tasks, optional inputs
			// are mapped into work-grid space through the inverse connector transform, and any
			// other input, such as the primary terrain, takes the subpart as it is.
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
			// CreateTask; after it, each connected optional input must also pass, and the first
			// failure returns false at once, while unconnected ones are skipped.
			if (!GridTaskRunner.CanCreateMountainErosionTaskForInput(this.PrimaryInput, subpart, this.mountainErosion))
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
							GridTransform geometry = this.ComputeGridTransform(TaskKind.Default, TaskKind.Default, connectorId).Inverse();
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
			GridHandle grid = ((NodeDefaults)this).OutputTerrain;
			// Lazy creation: after Invalidate or before the first task the handle is default, so
			// the simulation is built here from current parameters.
			if (!HandleValidity.IsValid(this.mountainErosion))
			{
				this.CreateSimulation();
			}
			int iterationCount = this.GetIterationCount(this.ActiveNode.Instance);
			GridTask task = GridTaskRunner.CreateMountainErosionTask(this.mountainErosion, subpart, MountainErosionOperator.DefaultLevel, iterationCount);
			if (GridTaskRunner.IsErosionSubpart(subpart))
			{
				// For erosion subparts, four pieces of the output terrain covered by the subpart
				// are recorded for GetSubpartPieces.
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
			if (HandleValidity.IsValid(this.mountainErosion))
			{
				GridTaskRunner.RefreshMountainErosionSimulation(this.mountainErosion);
			}
		}

		/// <summary>
		/// Example: requested count 200 and grid average 120.7 truncates to 120, so more iterations
		/// are needed; at an average of 200 they are not.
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

		/// <summary>
		/// Clears the coarse flag now; the next CreateTask sets it again.
		/// </summary>
		public void DeferCompletion()
		{
			this.completionDeferred = true;
			this.MarkIterationDone();
		}

		/// <summary>
		/// Settings are applied on every call, but a task runs only while the coarse flag is set.
		/// </summary>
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

		public GridHandle GetOutputTerrain()
		{
			return ((NodeDefaults)this).OutputTerrain;
		}

		public int GetIterationCount(WrinkleFilterSettings settings)
		{
			// The settings value is passed with bounds 1 and MaxIterationCount, alongside the
			// IterationCount connector.
			return this.GetIntParameter(ConnectorId.IterationCount, (float)settings.IterationCount, (float)this.MinIterationCount, (float)this.MaxIterationCount);
		}

		public float GetStrength(WrinkleFilterSettings settings)
		{
			return this.GetFloatParameter(ConnectorId.Strength, settings.Strength, this.MinStrength, this.MaxStrength);
		}

		public float GetWrinkling(WrinkleFilterSettings settings)
		{
			return this.GetFloatParameter(ConnectorId.Wrinkling, settings.Wrinkling, this.MinWrinkling, this.MaxWrinkling);
		}

		public float GetSmoothness(WrinkleFilterSettings settings)
		{
			return this.GetFloatParameter(ConnectorId.Smoothness, settings.Smoothness, this.MinSmoothness, this.MaxSmoothness);
		}

		protected override GraphNode.CostEstimate ComputeStateSpan()
		{
			float gridCellCount = ErosionCosts.GetErosionCost(this.Node);
			float area = GridKinds.GetWidth(this.WorkGrid) * GridKinds.GetHeight(this.WorkGrid);
			// Example: an erosion cost of 2 on a 512 × 512 work grid gives a time cost of 2 ×
			// 262144 = 524288.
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
			GridHandle rockSoilTerrain = ((NodeDefaults)this).OutputTerrain;
			GridOperations.GetGridWidth(inputTerrain);
			GridOperations.GetGridHeight(inputTerrain);
			float cellSize = GridOperations.GetGridCellSize(inputTerrain);
			float strength;
			GridHandle grid;
			GridTransform transform;
			// Each call returns the resolved scalar plus the connector's grid and transform; all
			// three are forwarded to the native simulation.
			this.GetParameterInput(ConnectorId.Strength, this.GetStrength(this.ActiveNode.Instance), out strength, out grid, out transform);
			float wrinkling;
			GridHandle grid2;
			GridTransform transform2;
			this.GetParameterInput(ConnectorId.Wrinkling, this.GetWrinkling(this.ActiveNode.Instance), out wrinkling, out grid2, out transform2);
			float smoothness;
			GridHandle grid3;
			GridTransform transform3;
			this.GetParameterInput(ConnectorId.Smoothness, this.GetSmoothness(this.ActiveNode.Instance), out smoothness, out grid3, out transform3);
			int iterationCount = this.GetIterationCount(this.ActiveNode.Instance);
			// Example: a cell size of 2 gives 0.25 × 0.5 = 0.125.
			float downScalingThresholdFactorBasedOnCellSize = 0.25f * (1f / cellSize);
			float num = 0.5f;
			float num2 = smoothness * 0.1f;
			// Smoothness reduces the effective strength by a tenth of its value; example: strength
			// 0.8 and smoothness 3 give 0.8 - 0.8 × 0.3 = 0.56.
			float num3 = strength - strength * num2;
			this.mountainErosion = GridTaskRunner.CreateMountainErosionSimulation(inputTerrain, rockSoilTerrain, num3, grid, transform, smoothness, grid3, transform3, wrinkling, grid2, transform2, num, cellSize, downScalingThresholdFactorBasedOnCellSize, this.coarseLevel, this.fineLevel, iterationCount);
		}

		private void DeleteSimulation()
		{
			if (HandleValidity.IsValid(this.mountainErosion))
			{
				GridTaskRunner.DeleteMountainErosionSimulation(this.mountainErosion);
				// Resetting to default makes the handle fail IsValid, so a second call does
				// nothing and CreateTask builds a new simulation.
				this.mountainErosion = default(MountainErosionHandle);
			}
		}
	}
}

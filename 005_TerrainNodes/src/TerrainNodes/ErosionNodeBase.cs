using System.Collections.Generic;
using Core;
using Graph;
using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	/// <summary>
	/// The base of the erosion and simulation nodes (flow, hydraulic, mountain and rock erosion,
	/// sedimental smoothing; SimulationNodeBase is its other name). Each runs a native simulation
	/// that it makes on its first task from the settings and inputs of the moment: a node that must
	/// compute again (Invalidate) deletes it, so it is made anew, while an input computed again
	/// under it only refreshes it. The first pass after the outputs were emptied covers the whole
	/// grid at the coarse level; fine passes follow until the outputs have had the node's
	/// iterations, and the cost estimate weighs what is done of them. A suspended node runs no
	/// passes; it shows a coarse pass of its settings instead (RunCoarsePass).
	/// </summary>
	public abstract class ErosionNodeBase : NeighborhoodNodeBase
	{
		protected ErosionNodeBase(NodeBase node, NodeCallback callback) : base(node, callback)
		{
		}

		/// <summary>
		/// Whether the outputs have had fewer iterations than the node's settings ask.
		/// </summary>
		public abstract bool NeedsMoreIterations();

		/// <summary>
		/// The node runs no more passes until Resume; it counts as computed meanwhile.
		/// </summary>
		public abstract void Suspend();

		public abstract void Resume();

		public abstract bool Suspended { get; }

		/// <summary>
		/// Applies the settings and, while the node is suspended, computes one coarse pass over the
		/// whole grid at once.
		/// </summary>
		public abstract void RunCoarsePass();

		/// <summary>
		/// The simulation reads its inputs again; its settings stay.
		/// </summary>
		public virtual void RefreshSimulation()
		{
		}

		/// <summary>
		/// The terrain without its layers, which the rock and hydraulic simulations write besides
		/// the primary output.
		/// </summary>
		public GridHandle SimulationOutput => GetConnectorGridOrDefault(ConnectorId.OutputTerrainWithoutLayers);

		public new GridHandle GStruct0_0 => SimulationOutput;

		/// <summary>
		/// The terrain up to the water level (flow and hydraulic simulations).
		/// </summary>
		public new GridHandle OutputGrid => GetConnectorGridOrDefault(ConnectorId.OutputTerrainUpToWater);

		/// <summary>
		/// The grid the passes are counted on: the primary output.
		/// </summary>
		public GridHandle WorkGrid => TargetGrid;

		/// <summary>
		/// The first pass after the outputs were emptied covers the whole grid at the coarse level.
		/// </summary>
		public override GridSubpart CreateSubpartToUpdate(TaskKind kind, GridRequest request)
		{
			if (GridOperations.GetGridFutureCompletionRate(WorkGrid) == 0f)
			{
				return GridOperations.CreateCoarseSubpartCoveringEntireGrid(WorkGrid);
			}
			return base.CreateSubpartToUpdate(kind, request);
		}

		/// <summary>
		/// A pass that leaves the outputs short of the iterations is followed by another, unless the
		/// node is suspended.
		/// </summary>
		protected override void OnHandlerCompleted(ITask task)
		{
			base.OnHandlerCompleted(task);
			if (!Suspended && NeedsMoreIterations())
			{
				Node.State = NodeState.Pending;
			}
		}

		/// <summary>
		/// The estimate follows the outputs, which a prepared node keeps.
		/// </summary>
		public override void PrepareExport()
		{
			base.PrepareExport();
			RefreshStateIfChanged();
			ShowCoarsePass();
		}

		/// <summary>
		/// An input computed again under a live simulation refreshes it: the node keeps its outputs
		/// and, unless suspended, runs its passes again.
		/// </summary>
		public override IEnumerable<ConnectorLink> PropagateChange(ConnectorId connectorId)
		{
			if (GridOperations.GetGridCompletionRate(WorkGrid) > 0f)
			{
				RefreshSimulation();
				if (!Suspended)
				{
					Node.State = NodeState.Pending;
				}
			}
			ShowCoarsePass();
			return base.PropagateChange(connectorId);
		}

		/// <summary>
		/// A suspended node whose outputs were emptied shows a coarse pass once its input is computed.
		/// </summary>
		private void ShowCoarsePass()
		{
			if (Suspended && GridOperations.GetGridFutureCompletionRate(WorkGrid) == 0f && GridOperations.IsGridValid(GetConnectorGridOrDefault(ConnectorId.PrimaryInputTerrain)))
			{
				RunCoarsePass();
			}
		}

		// The names the subclasses give the members of the bases.
		protected List<ConnectorId> OutputConnectors => ConnectorList;

		protected HashSet<ConnectorId> OptionalInputs => GridConnectors;

		protected void AddOptionalInput(ConnectorId connectorId) => RegisterConnector(connectorId);

		protected ns1.CommandExecutor CommandQueue => History;

		protected ns1.CommandExecutor ActionQueue => History;

		protected GridTransform vmethod_9(TaskKind outputKind, TaskKind inputKind, ConnectorId connectorId) => ComputeGridTransform(outputKind, inputKind, connectorId);

		protected bool IsInputConnected(ConnectorId connectorId) => IsConnectorLinked(connectorId);

		protected int ResolveIntValue(ConnectorId connectorId, int value, int min, int max) => method_11(connectorId, value, min, max);

		protected int GetIntParameter(ConnectorId connectorId, float value, float min, float max) => (int)GetConnectorValue(connectorId, value, min, max);

		protected float GetFloatParameter(ConnectorId connectorId, float value, float min, float max) => GetConnectorValue(connectorId, value, min, max);

		protected void GetParameterInput(ConnectorId connectorId, float defaultValue, out float value, out GridHandle grid, out GridTransform transform) => ResolveGridTransform(connectorId, defaultValue, out value, out grid, out transform);

		protected ITask CreateNodeTask(TaskKind kind, GridTask task) => WrapTask(kind, task);

		protected ITask BeginTask(TaskKind kind, GridSubpart subpart) => CreateTask(kind, subpart);
	}
}

/*
 * Mirrors the value arriving at a host node's connector into this node's single output, for a
 * component's entry. Host, connector and source are read again on each access through the node's
 * data, so state and value follow whatever the host is currently linked to. UpdateState and
 * UpdateGridSettings copy the source's state and value. When a terrain or mask output changes or
 * empties, they publish connector commands on the message bus; a float output publishes a
 * value-change item instead. ResolveLink lets consumers skip this node while its source is not
 * Changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Graph;
using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public class ComponentEntryNode : NodeBase2
	{
		public ComponentEntryNode(NodeBase node, NodeCallback callback) : base(node, callback)
		{
			base.Node.KeepGridsAlive = false;
		}

		public override void UpdateState()
		{
			// Captured before the base update so that a drop from any other state to Unchanged can
			// be detected further down.
			NodeState previousState = base.Node.State;
			base.UpdateState();
			if (HasStoredValue)
			{
				base.Node.State = SourceNode.State;
			}
			else
			{
				// With no source, the state depends only on the host connector's direction:
				// Changed for an output, Unchanged otherwise.
				base.Node.State = IsLinked ? NodeState.Changed : NodeState.Unchanged;
			}
			// A float output copies the source's float only while a source exists and this node is
			// not Unchanged; SetFloatValue then forces the state to Changed.
			if (IsFloatOutput && base.Node.State != NodeState.Unchanged && HasStoredValue)
			{
				SetFloatValue(SourceFloat);
			}
			if (IsPrimaryOutput && previousState != NodeState.Unchanged && base.Node.State == NodeState.Unchanged)
			{
				// On that drop the grid is taken out of the output, and SetConnectorValue is given
				// the empty handle, so a Cleared command is published for the old grid.
				GridHandle grid = (GridHandle)base.Node.GetValue(Connector);
				base.Node.SetValue(Connector, GridHandle.Empty);
				SetConnectorValue(grid, GridHandle.Empty);
			}
		}

		public override void UpdateGridSettings()
		{
			object previousValue = base.Node.GetValue(Connector);
			object value = null;
			// The output becomes null unless a source link exists.
			if (ConnectorLink.AreDifferent(SourceLink, null))
			{
				value = SourceValue;
			}
			base.Node.SetValue(Connector, value);
			if (IsPrimaryOutput)
			{
				// A cleared output holds no grid: it counts as the empty one.
				GridHandle previousGrid = previousValue is GridHandle previous ? previous : GridHandle.Empty;
				GridHandle grid = value is GridHandle current ? current : GridHandle.Empty;
				// A command goes out only if an old grid existed and the new one differs: old A
				// and new empty publishes Cleared for A, old A and new B publishes Changed, old
				// empty and new B publishes nothing.
				if (GridHandle.AreDifferent(previousGrid, GridHandle.Empty) && GridHandle.AreDifferent(grid, previousGrid))
				{
					SetConnectorValue(previousGrid, grid);
				}
			}
		}

		public override void ClearGridContent()
		{
			// Clearing re-reads the source value rather than simply emptying the output.
			UpdateGridSettings();
		}

		public override ConnectorLink ResolveLink(ConnectorId connector)
		{
			ConnectorLink link = SourceLink;
			// While the source is not Changed, consumers go straight to the source; once it is,
			// or without one (the host's connector unlinked), they link to this node.
			if (HasStoredValue && ConnectorExtensions2.ToNode(link).State != NodeState.Changed)
			{
				return link;
			}
			return new ConnectorLink(base.Node, (int)connector);
		}

		public override ITask CreateExportTaskFor(TaskKind kind, GridSubpart subpart)
		{
			// Export and live runs both get this task, which only syncs the node's state from its
			// source and does no grid work.
			return new ActionTask("Component entry node task", new Action(SyncState));
		}

		public override ITask CreateLiveTaskFor(TaskKind kind, GridSubpart subpart)
		{
			return CreateExportTaskFor(kind, subpart);
		}

		public override IEnumerable<ConnectorLink> PropagateChange(ConnectorId connector)
		{
			base.Node.State = SourceNode.State;
			// A non-default cost estimate is reset to default and announced with a CostReset
			// command; an already-default cost publishes nothing.
			if (GraphNode.CostEstimate.AreDifferent(base.Node.Cost, default(GraphNode.CostEstimate)))
			{
				base.Node.Cost = default(GraphNode.CostEstimate);
				ServiceLocator.Resolve<IMessageBus>().Publish(new NodeCommand(CommandKind.CostReset, base.Node));
			}
			return base.Node.GetLinks(Connector);
		}

		public override IEnumerable<ConnectorLink> GetOutputLinks(ConnectorId connector)
		{
			base.Node.State = SourceNode.State;
			return base.Node.GetLinks(Connector);
		}

		public virtual bool IsUnlinked
		{
			get
			{
				return HostNode.GetDefinition(HostConnector).Direction == ConnectorDirection.Input;
			}
		}

		public virtual bool IsLinked
		{
			get
			{
				return HostNode.GetDefinition(HostConnector).Direction == ConnectorDirection.Output;
			}
		}

		public override T ResolveInput<T>(ConnectorId connector, T fallback)
		{
			// The stored value is read only while a source exists; a null value or one of another
			// type also yields the fallback.
			if (!HasStoredValue)
			{
				return fallback;
			}
			object value = base.Node.GetValue(connector);
			if (value == null)
			{
				return fallback;
			}
			if (value is T)
			{
				return (T)value;
			}
			return fallback;
		}

		protected void SetFloatValue(float value)
		{
			float? previous = base.Node.GetFloatValue(Connector);
			base.Node.SetValue(Connector, value);
			base.Node.State = NodeState.Changed;
			// The change item is published only when there was no previous value or it differs:
			// 0.5 replaced by 0.5 publishes nothing, although the state is still set to Changed.
			if (previous == null || value != previous.Value)
			{
				MessageBus.Publish(new ConnectorChangeItem(FloatSyncKind.ValueChanged, base.Node, ConnectorId.OutputFloatValue0, previous, new float?(value)));
			}
		}

		protected void SetConnectorValue(GridHandle oldGrid, GridHandle newGrid)
		{
			// A non-empty new grid publishes Changed with both handles; an empty one publishes
			// Cleared with only the old handle.
			if (GridHandle.AreDifferent(newGrid, GridHandle.Empty))
			{
				MessageBus.Publish(new ConnectorCommand(ConnectionChangeKind.Changed, base.Node, oldGrid, newGrid));
				return;
			}
			MessageBus.Publish(new ConnectorCommand(ConnectionChangeKind.Cleared, base.Node, oldGrid));
		}

		/// <summary>
		/// The value linked to the component node's connector, within [min, max], or value where
		/// none is linked.
		/// </summary>
		protected float GetClampedFloatInput(NodeBase host, ConnectorId connector, float value, float min, float max)
		{
			return GetClampedValue(host, connector, value, min, max);
		}

		protected int GetClampedIntInput(NodeBase host, ConnectorId connector, int value, int min, int max)
		{
			// Int inputs go through the same clamp as floats, and the result is cast back to int.
			return (int)GetClampedValue(host, connector, value, min, max);
		}

		protected SecondaryNodeBase Host => (SecondaryNodeBase)base.Node.NodeData;

		/// <summary>
		/// The first output connector decides the kind of output, and every Is…Output check below
		/// compares against it.
		/// </summary>
		protected ConnectorId Connector => (ConnectorId)base.Node.OutputConnectors.First<ConnectorDefinition>().Id;

		protected bool IsFloatOutput => Connector == ConnectorId.OutputFloatValue0;

		protected bool IsTerrainOutput => Connector == ConnectorId.PrimaryOutputTerrain;

		protected bool IsMaskOutput => Connector == ConnectorId.PrimaryOutputMask;

		protected bool IsPrimaryOutput => IsTerrainOutput || IsMaskOutput;

		protected NodeBase HostNode => Host.Node;

		protected ConnectorId HostConnector => Host.Connector;

		/// <summary>
		/// An entry of a component open for editing has no host: nothing is linked to it.
		/// </summary>
		protected bool HasStoredValue => HostNode != null && HostNode.IsConnected(HostConnector);

		protected ConnectorLink SourceLink => HostNode?.GetLink(HostConnector);

		protected NodeBase SourceNode => ConnectorExtensions2.ToNode(SourceLink);

		protected object SourceValue => SourceNode.GetValue(SourceLink.ConnectorIndex);

		/// <summary>
		/// Meaningful only when the source holds a float at that connector; an absent value makes
		/// .Value throw.
		/// </summary>
		protected float SourceFloat => (float)SourceNode.GetFloatValue(SourceLink.ConnectorIndex).Value;

		protected IMessageBus MessageBus => ServiceLocator.Resolve<IMessageBus>();

		private void SyncState()
		{
			base.Node.GetValue(Connector);
			// Without a source (the host's connector unlinked) the entry waits.
			base.Node.State = HasStoredValue ? SourceNode.State : NodeState.Unchanged;
		}
	}
}

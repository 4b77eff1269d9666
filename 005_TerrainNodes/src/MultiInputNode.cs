/*
 * Exposes a composite node whose inner graph lives in the host's GraphContainer, and routes the
 * outer node's state, links, cost, description and editing through the inner nodes. AllInputs
 * lists the container's nodes, and the narrower properties filter that list by the type of each
 * node's NodeData: editors, connector holders, connector nodes, slots and manipulators.
 * Manipulator nodes are grouped by ManipulatorId into channels that supply a grid and a clamped
 * offset, scale and rotation. Editing keeps editor snapshots in taskStates from BeginEdit until
 * EndEdit or CancelEdit, while pendingNodes carries the targets from SetSingleInput or SetInputs
 * into CreateParameterCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GridNative;
using Core;
using Graph;
using NodeAssembly.Data.Nodes;
namespace TerrainNodes
{
	public class MultiInputNode : NodeBase2
	{
		/// <summary>
		/// Points every inner IConnectorLink back at the outer node, so the inner graph refers to
		/// it rather than to itself.
		/// </summary>
		public MultiInputNode(NodeBase node, NodeCallback callback) : base(node, callback)
		{
			this.Node.KeepGridsAlive = false;
			foreach (NodeBase holder in this.NodesWithHolder)
			{
				((IConnectorLink)holder.NodeData).Node = node;
			}
		}
		/// <summary>
		/// Scans the manipulators whose ManipulatorId equals index, in container order, and returns
		/// the first grid FindGrid reaches that differs from GridHandle.Empty; returns the default
		/// handle if none does.
		/// </summary>
		public GridHandle FindChannelByIndex(int index)
		{
			IEnumerable<NodeBase> tiles = this.TileNodes;
			Func<NodeBase, bool> predicate = (NodeBase node) => this.AsManipulator(node).ManipulatorId == index;
			return tiles.Where(predicate).ToList<NodeBase>().Select(new Func<NodeBase, GridHandle>(this.FindGrid)).FirstOrDefault((GridHandle grid) => GridHandle.AreDifferent(grid, GridHandle.Empty));
		}
		/// <summary>
		/// Missing manipulators fall back to identity values: offset 0, scale 1, rotation 0.
		/// Present ones are clamped to their own range, so an OffsetX of 12 with range -10..10
		/// gives Offset.X = 10.
		/// </summary>
		public MultiInputNode.TileTransform BuildTileTransform(int index)
		{
			MultiInputNode.TileTransform transform = new MultiInputNode.TileTransform();
			NodeBase offsetX = this.FindSlot(index, ManipulatorKind.OffsetX);
			NodeBase offsetY = this.FindSlot(index, ManipulatorKind.OffsetY);
			NodeBase scaleX = this.FindSlot(index, ManipulatorKind.ScaleX);
			NodeBase scaleY = this.FindSlot(index, ManipulatorKind.ScaleY);
			NodeBase rotation = this.FindSlot(index, ManipulatorKind.Rotation);
			float x = (offsetX != null) ? this.GetManipulatorValue(offsetX) : 0f;
			float y = (offsetY != null) ? this.GetManipulatorValue(offsetY) : 0f;
			float scaleXValue = (scaleX != null) ? this.GetManipulatorValue(scaleX) : 1f;
			float scaleYValue = (scaleY != null) ? this.GetManipulatorValue(scaleY) : 1f;
			float rotationValue = (rotation != null) ? this.GetManipulatorValue(rotation) : 0f;
			transform.Offset = new Point2(x, y);
			transform.Scale = new Point2(scaleXValue, scaleYValue);
			transform.Rotation = rotationValue;
			return transform;
		}
		/// <summary>
		/// Returns the first manipulator matching both channel and kind, or null;
		/// BuildTileTransform relies on that null to choose defaults.
		/// </summary>
		public NodeBase FindSlot(int index, ManipulatorKind kind)
		{
			IEnumerable<NodeBase> tiles = this.TileNodes;
			Func<NodeBase, bool> predicate = (NodeBase node) => this.AsManipulator(node).ManipulatorId == index && this.AsManipulator(node).Kind == kind;
			return tiles.FirstOrDefault(predicate);
		}
		/// <summary>
		/// Only manipulators whose shape is enabled count, and each channel id appears once however
		/// many kinds it has.
		/// </summary>
		public IEnumerable<int> GetDistinctIndices()
		{
			return (from node in this.TileNodes
			where ((Shape)node).IsEnabled
			select this.GetManipulatorId(node)).Distinct<int>();
		}
		/// <summary>
		/// When no manipulator is enabled, or there are none, OffsetX is returned as the fallback
		/// kind.
		/// </summary>
		public ManipulatorKind GetFirstSlotRole()
		{
			IEnumerable<Manipulator> manipulators = from node in this.TileNodes
			select this.GetManipulator(node);
			Manipulator manipulator = (from candidate in manipulators
			where candidate.IsEnabled
			select candidate).FirstOrDefault<Manipulator>();
			if (manipulator == null)
			{
				return ManipulatorKind.OffsetX;
			}
			return manipulator.Kind;
		}
		/// <summary>
		/// Any slot still in None forces the outer node back to None. Otherwise None advances to
		/// Pending, and Pending becomes Changed only once every slot is Changed. A node already
		/// Changed stays Changed here.
		/// </summary>
		public override void UpdateState()
		{
			bool enabled = this.AllInputs.Any((NodeBase node) => node.Boolean_12 && ((Shape)node).IsEnabled);
			this.Node.Boolean_12 = enabled;
			if (this.SlotNodes.Any((NodeBase node) => node.State == NodeState.None))
			{
				this.Node.State = NodeState.None;
				return;
			}
			if (this.Node.State == NodeState.None)
			{
				this.Node.State = NodeState.Pending;
			}
			if (this.Node.State == NodeState.Pending && this.SlotNodes.All((NodeBase node) => node.State == NodeState.Changed))
			{
				this.Node.State = NodeState.Changed;
			}
		}
		/// <summary>
		/// Prefers the slot bound to the requested connector while it is not Changed, then the
		/// first output slot not yet Changed. Only when all of these are Changed does the link
		/// point at the outer node itself. FindSlotNode uses First, so each connector id reached
		/// here needs a matching slot node.
		/// </summary>
		public override ConnectorLink ResolveLink(ConnectorId connectorId)
		{
			if (connectorId != default(ConnectorId))
			{
				NodeBase slot = this.FindSlotNode(connectorId);
				if (slot.State != NodeState.Changed)
				{
					return new ConnectorLink(slot, 0);
				}
			}
			foreach (ConnectorId outputId in from connector in this.Node.OutputConnectors
			select connector.Id)
			{
				NodeBase outputSlot = this.FindSlotNode(outputId);
				if (outputSlot.State != NodeState.Changed)
				{
					return new ConnectorLink(outputSlot, 0);
				}
			}
			return new ConnectorLink(this.Node, (int)connectorId);
		}
		/// <summary>
		/// Both export and live tasks run CompleteTask, which only promotes the state when all
		/// slots are Changed.
		/// </summary>
		public override ITask CreateExportTaskFor(TaskKind kind, GridSubpart subpart)
		{
			return new ActionTask("Component node task", new Action(this.CompleteTask));
		}
		public override ITask CreateLiveTaskFor(TaskKind kind, GridSubpart subpart)
		{
			return this.CreateExportTaskFor(kind, subpart);
		}
		/// <summary>
		/// Returns a single link to the connector node bound to connectorId; First throws if no
		/// connector node carries that id.
		/// </summary>
		public override IEnumerable<ConnectorLink> PropagateChange(ConnectorId connectorId)
		{
			NodeBase node = this.ConnectorNodes.First((NodeBase candidate) => ((SecondaryNodeBase)candidate.NodeData).Connector == connectorId);
			ConnectorLink[] links = new ConnectorLink[1];
			int position = 0;
			ConnectorLink link = new ConnectorLink(node, 0);
			links[position] = link;
			return links;
		}
		/// <summary>
		/// Resolves exactly as PropagateChange does: one link to the matching connector node.
		/// </summary>
		public override IEnumerable<ConnectorLink> GetOutputLinks(ConnectorId connectorId)
		{
			NodeBase node = this.ConnectorNodes.First((NodeBase candidate) => ((SecondaryNodeBase)candidate.NodeData).Connector == connectorId);
			ConnectorLink[] links = new ConnectorLink[1];
			int position = 0;
			ConnectorLink link = new ConnectorLink(node, 0);
			links[position] = link;
			return links;
		}
		/// <summary>
		/// The total is the sum of the inputs' Time and Memory, or unknown if any input is unknown.
		/// With no inputs it is zero time and zero memory. An unknown total is always republished,
		/// even when it equals the stored one.
		/// </summary>
		public override void UpdateGridSettings()
		{
			IEnumerable<GraphNode.CostEstimate> estimates = from node in this.AllInputs
			select node.Estimate;
			bool unknown = estimates.Any((GraphNode.CostEstimate estimate) => estimate.IsUnknown);
			GraphNode.CostEstimate total = (!unknown) ? new GraphNode.CostEstimate
			{
				Time = estimates.Aggregate(0f, (float sum, GraphNode.CostEstimate estimate) => sum + estimate.Time),
				Memory = estimates.Aggregate(0f, (float sum, GraphNode.CostEstimate estimate) => sum + estimate.Memory)
			} : new GraphNode.CostEstimate
			{
				IsUnknown = true
			};
			if (GraphNode.CostEstimate.AreDifferent(total, this.Node.Estimate) || unknown)
			{
				this.Node.Estimate = total;
				ServiceLocator.Get<IMessageBus>().Publish(new NodeCommand(CommandKind.CostChanged, this.Node));
			}
		}
		/// <summary>
		/// Snapshots each inner editor by creating a new instance of its runtime type and copying
		/// into it. That type therefore needs a parameterless constructor and must implement
		/// ICopyable.
		/// </summary>
		public override void BeginEdit()
		{
			this.taskStates.Clear();
			foreach (NodeBase node in this.NodesWithTask)
			{
				INodeEditor copy = (INodeEditor)Activator.CreateInstance(node.NodeData.GetType());
				((ICopyable)copy).CopyFrom((ICopyable)node.NodeData);
				this.taskStates.Add(node, copy);
			}
			this.Node.IsHighlighted = true;
		}
		/// <summary>
		/// Stores the target before calling ApplyEdit, so CreateParameterCommand can read
		/// pendingNodes.
		/// </summary>
		public virtual void SetSingleInput(NodeBase node, INodeEditor editor)
		{
			this.pendingNodes = new NodeBase[]
			{
				node
			};
			this.ApplyEdit(editor);
		}
		/// <summary>
		/// A single node passes its editor through unchanged; several are wrapped in a TaskBatch.
		/// Editors must be in the same order as nodes, because CreateParameterCommand pairs them by
		/// position.
		/// </summary>
		public void SetInputs(NodeBase[] nodes, INodeEditor[] editors)
		{
			this.pendingNodes = nodes.ToArray<NodeBase>();
			if (this.pendingNodes.Length == 1)
			{
				this.ApplyEdit(editors[0]);
				return;
			}
			this.ApplyEdit(new MultiInputNode.TaskBatch
			{
				Editors = editors.ToArray<INodeEditor>()
			});
		}
		/// <summary>
		/// The model is cast to TaskBatch only when more than one node is pending, which matches
		/// what SetInputs sent. Old states are fresh copies of each node's current NodeData, and
		/// new states are the batch editors at the same index. Clearing pendingNodes afterwards
		/// means each command consumes one Set call.
		/// </summary>
		public override IDescribedCommand CreateParameterCommand(IGraphNode model, bool notify = true)
		{
			IDescribedCommand command;
			if (this.pendingNodes.Length > 1)
			{
				MultiInputNode.TaskBatch batch = (MultiInputNode.TaskBatch)model;
				Dictionary<NodeBase, INodeEditor> oldStates = new Dictionary<NodeBase, INodeEditor>();
				Dictionary<NodeBase, INodeEditor> newStates = new Dictionary<NodeBase, INodeEditor>();
				int count = this.pendingNodes.Length;
				for (int i = 0; i < count; i++)
				{
					NodeBase node = this.pendingNodes[i];
					INodeEditor copy = (INodeEditor)Activator.CreateInstance(node.NodeData.GetType());
					((ICopyable)copy).CopyFrom((ICopyable)node.NodeData);
					INodeEditor value = batch.Editors[i];
					oldStates.Add(node, copy);
					newStates.Add(node, value);
				}
				command = new ColorMapBatchCommand(oldStates, newStates, this.Node.Model.Name, true);
			}
			else
			{
				NodeBase single = this.pendingNodes[0];
				command = new SingleNodeRunner(single, single.NodeData, model, true);
			}
			this.pendingNodes = null;
			return command;
		}
		/// <summary>
		/// Does nothing further when no changes were recorded. Otherwise it snapshots the current
		/// editors and issues a batch command from the BeginEdit snapshot to these new states.
		/// </summary>
		public override void EndEdit()
		{
			this.Node.IsHighlighted = false;
			if (this.Changes.GetChanges().Count == 0)
			{
				return;
			}
			this.Changes.Reset(0);
			Dictionary<NodeBase, INodeEditor> newStates = new Dictionary<NodeBase, INodeEditor>();
			foreach (NodeBase node in this.NodesWithTask)
			{
				INodeEditor copy = (INodeEditor)Activator.CreateInstance(node.NodeData.GetType());
				((ICopyable)copy).CopyFrom((ICopyable)node.NodeData);
				newStates.Add(node, copy);
			}
			IDescribedCommand command = new ColorMapBatchCommand(this.taskStates, newStates, this.Node.Model.Name, false);
			this.ExecuteCommand(command);
		}
		/// <summary>
		/// Passes the BeginEdit snapshot as both the old and the new states, and runs the command
		/// directly rather than through ExecuteCommand.
		/// </summary>
		public override void CancelEdit()
		{
			this.Node.IsHighlighted = false;
			if (!this.Changes.HasChanges())
			{
				this.Changes.Reset(0);
				return;
			}
			this.Changes.Reset(0);
			IDescribedCommand command = new ColorMapBatchCommand(this.taskStates, this.taskStates, null, true);
			this.PrepareCommand(command).Execute();
		}
		/// <summary>
		/// Lets inputs added during an edit join the snapshot. Dictionary.Add throws if the node is
		/// already recorded.
		/// </summary>
		public void AddTaskState(NodeBase node)
		{
			INodeEditor copy = (INodeEditor)Activator.CreateInstance(node.NodeData.GetType());
			((ICopyable)copy).CopyFrom((ICopyable)node.NodeData);
			this.taskStates.Add(node, copy);
		}
		public void RemoveTaskState(NodeBase node)
		{
			this.taskStates.Remove(node);
		}
		/// <summary>
		/// Adds a summary for the first output connector only: a grid summary for grid kinds when
		/// the handle is valid, or a float summary when a value is present.
		/// </summary>
		public override string BuildDescription()
		{
			if (this.Node.State == NodeState.None || !this.Node.OutputConnectors.Any<ConnectorDefinition>())
			{
				return base.BuildDescription();
			}
			StringBuilder stringBuilder = new StringBuilder(base.BuildDescription());
			ConnectorId connectorId = ConnectorExtensions.GetConnectorId(this.Node.OutputConnectors.First<ConnectorDefinition>());
			ConnectorKind kind = this.GetConnectorKind(connectorId);
			switch (kind)
			{
			case ConnectorKind.Terrain:
			case ConnectorKind.Mask:
			case ConnectorKind.ColorMap:
			case ConnectorKind.VectorMap:
			{
				GridHandle grid = (GridHandle)this.Node.GetValue(connectorId);
				if (grid.IsValid)
				{
					stringBuilder.Append(DescriptionBuilder.BuildGridSummary(grid));
				}
				break;
			}
			case ConnectorKind.Float:
			{
				float? number = (float?)this.Node.GetValue(connectorId);
				if (number != null)
				{
					stringBuilder.Append(DescriptionBuilder.BuildFloatSummary(number.Value));
				}
				break;
			}
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Slot nodes yield nothing. A node that feeds the outer node's inputs yields only the
		/// connector nodes for the connectors it feeds. Any other node yields all connector nodes.
		/// </summary>
		public override IEnumerable<NodeBase> GetNodes(GraphNode graphNode)
		{
			if (this.SlotNodes.Contains(graphNode))
			{
				return Enumerable.Empty<NodeBase>();
			}
			if (this.Node.InputLinks.Any((ConnectorLink link) => link.Node == graphNode))
			{
				return this.GetLinkedConnectorNodes(graphNode);
			}
			return this.ConnectorNodes;
		}
		/// <summary>
		/// Sorts along the longer side of the union of all editor node bounds. For example, bounds
		/// 300 wide and 100 tall sort by Position.X, while 100 wide and 300 tall sort by Y; equal
		/// sides sort by X.
		/// </summary>
		public IEnumerable<NodeBase> SortedInputs
		{
			get
			{
				List<NodeBase> list = new List<NodeBase>(this.NodesWithTask);
				if (list.Count == 0)
				{
					return list;
				}
				Bounds bounds = ((Shape)list[0]).Bounds;
				list.ForEach(delegate(NodeBase node)
				{
					bounds = Bounds.Union(bounds, ((Shape)node).Bounds);
				});
				Comparison<NodeBase> compareByX = (NodeBase first, NodeBase second) => (((Shape)first).Position.X < ((Shape)second).Position.X) ? -1 : ((((Shape)first).Position.X != ((Shape)second).Position.X) ? 1 : 0);
				Comparison<NodeBase> compareByY = (NodeBase first, NodeBase second) => (((Shape)first).Position.Y < ((Shape)second).Position.Y) ? -1 : ((((Shape)first).Position.Y != ((Shape)second).Position.Y) ? 1 : 0);
				Comparison<NodeBase> comparison = (bounds.Width >= bounds.Height) ? compareByX : compareByY;
				list.Sort(comparison);
				return list;
			}
		}
		public IEnumerable<NodeBase> NodesWithTask
		{
			get
			{
				return this.AllInputs.Where((NodeBase node) => node.NodeData is INodeEditor);
			}
		}
		public IEnumerable<NodeBase> NodesWithHolder
		{
			get
			{
				return this.AllInputs.Where((NodeBase node) => node.NodeData is IConnectorLink);
			}
		}
		public IEnumerable<NodeBase> ConnectorNodes
		{
			get
			{
				return this.AllInputs.Where((NodeBase node) => node.NodeData is SecondaryNodeBase);
			}
		}
		public IEnumerable<NodeBase> SlotNodes
		{
			get
			{
				return this.AllInputs.Where((NodeBase node) => node.NodeData is TertiaryNode);
			}
		}
		public IEnumerable<NodeBase> TileNodes
		{
			get
			{
				return this.AllInputs.Where((NodeBase node) => node.NodeData is Manipulator);
			}
		}
		/// <summary>
		/// Every filter below re-reads the container on each enumeration, so results reflect its
		/// current contents.
		/// </summary>
		public IEnumerable<NodeBase> AllInputs
		{
			get
			{
				return NodeSequenceExtensions.ToNodesFromReadOnlyList(this.Container);
			}
		}
		public GraphContainer Container
		{
			get
			{
				return (GraphContainer)this.Node.Host.Content;
			}
		}
		/// <summary>
		/// Checks secondary inputs before primary ones and returns the first valid grid. If the
		/// node holds none, it searches each distinct upstream source depth-first and returns
		/// GridHandle.Empty when the search finds nothing.
		/// </summary>
		private GridHandle FindGrid(NodeBase node)
		{
			ConnectorId[] array = new ConnectorId[]
			{
				ConnectorId.SecondaryInputTerrain,
				ConnectorId.SecondaryInputMask,
				ConnectorId.SecondaryInputColorMap,
				ConnectorId.PrimaryInputTerrain,
				ConnectorId.PrimaryInputMask,
				ConnectorId.PrimaryInputColorMap,
				ConnectorId.PrimaryInputVectorMap
			};
			ConnectorId[] inputIds = array;
			for (int i = 0; i < inputIds.Length; i++)
			{
				ConnectorId inputId = inputIds[i];
				if (node.HasValue(inputId))
				{
					GridHandle grid = (GridHandle)node.GetValue(inputId);
					if (grid.IsValid)
					{
						return grid;
					}
				}
			}
			foreach (NodeBase source in (from link in node.SourceLinks
			select ConnectorExtensions2.ToNode(link)).Distinct<NodeBase>())
			{
				GridHandle grid = this.FindGrid(source);
				if (grid.IsValid)
				{
					return grid;
				}
			}
			return GridHandle.Empty;
		}
		/// <summary>
		/// Collects the outer input connectors whose link comes from graphNode, then keeps the
		/// connector nodes bound to any of those ids.
		/// </summary>
		private IEnumerable<NodeBase> GetLinkedConnectorNodes(GraphNode graphNode)
		{
			List<ConnectorId> connectorIds = new List<ConnectorId>(from connector in this.Node.InputConnectors
			where this.Node.GetInputLink(connector.Id).Node == graphNode
			select ConnectorExtensions.GetConnectorId(connector));
			return this.ConnectorNodes.Where((NodeBase node) => connectorIds.Contains(((SecondaryNodeBase)node.NodeData).Connector));
		}
		private NodeBase FindSlotNode(ConnectorId connectorId)
		{
			return this.SlotNodes.First((NodeBase node) => this.AsSlot(node).Connector == connectorId);
		}
		private TertiaryNode AsSlot(NodeBase node)
		{
			return (TertiaryNode)node.NodeData;
		}
		private float GetManipulatorValue(NodeBase node)
		{
			Manipulator manipulator = this.AsManipulator(node);
			return MathUtil.Clamp(manipulator.Value, manipulator.MinimumValue, manipulator.MaximumValue);
		}
		private Manipulator AsManipulator(NodeBase node)
		{
			return (Manipulator)node.NodeData;
		}
		private int GetManipulatorId(NodeBase node)
		{
			return this.AsManipulator(node).ManipulatorId;
		}
		private Manipulator GetManipulator(NodeBase node)
		{
			return this.AsManipulator(node);
		}
		/// <summary>
		/// Runs as the task body; it leaves the state unchanged while any slot is not yet Changed.
		/// </summary>
		private void CompleteTask()
		{
			if (this.SlotNodes.All((NodeBase node) => node.State == NodeState.Changed))
			{
				this.Node.State = NodeState.Changed;
			}
		}
		/// <summary>
		/// Set by SetSingleInput or SetInputs and cleared by CreateParameterCommand.
		/// </summary>
		private NodeBase[] pendingNodes;
		/// <summary>
		/// Maps each editor node to its snapshot taken at BeginEdit; EndEdit and CancelEdit use it
		/// as the old states.
		/// </summary>
		private Dictionary<NodeBase, INodeEditor> taskStates = new Dictionary<NodeBase, INodeEditor>();
		/// <summary>
		/// Carries one editor per pending node from SetInputs to CreateParameterCommand.
		/// </summary>
		private sealed class TaskBatch : ParameterBase, IBatchInfo, ICopyable, IGraphNode
		{
			public INodeEditor[] Editors
			{
				get
				{
					return this.editors;
				}
				set
				{
					this.editors = value;
				}
			}
			private INodeEditor[] editors;
		}
		/// <summary>
		/// Per-channel placement built by BuildTileTransform; a new instance starts with scale (1,
		/// 1).
		/// </summary>
		public sealed class TileTransform
		{
			public TileTransform()
			{
				this.scale = new Point2(1f, 1f);
			}
			public Point2 Offset
			{
				get
				{
					return this.offset;
				}
				set
				{
					this.offset = value;
				}
			}
			public Point2 Scale
			{
				get
				{
					return this.scale;
				}
				set
				{
					this.scale = value;
				}
			}
			public float Rotation
			{
				get
				{
					return this.rotation;
				}
				set
				{
					this.rotation = value;
				}
			}
			private Point2 offset;
			private float rotation;
			private Point2 scale;
		}
	}
}

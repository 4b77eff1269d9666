/*
 * Wraps a diagram node (NodeBase) as a canvas shape and keeps three collections keyed by int
 * connector id: connector models, lists of link slots (each a referenced WorldState plus an
 * index), and a set of marked ids. The connector and link views are lazy queries, or ItemFilter,
 * NeighborEnumerable and GroupSource objects built from this state with a filter mode and element
 * kinds. Write and Read handle position, visible connectors, links, labels and visibility as
 * nested sections in one fixed order, so the two must change together. Setting Layout raises
 * Changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using ns1;

namespace App.Diagram
{
	public partial class WorldState : Shape
	{
		/// <summary>
		/// In this class only the Layout setter raises this, and it does so even when the new
		/// placement equals the old one.
		/// </summary>
		public event Action Changed;

		public NodeBase Source { get; private set; }

		public Context Context { get; set; }

		/// <summary>
		/// With no LabelFunc set the tooltip is the empty string; otherwise LabelFunc is called
		/// with this state on every read.
		/// </summary>
		public override string Tooltip
		{
			get
			{
				if (this.LabelFunc != null)
				{
					return this.LabelFunc(this);
				}
				return "";
			}
		}

		public bool IsVisible { get; set; }

		public virtual bool IsLocked { get; set; }

		/// <summary>
		/// Always false here; subclasses can override it.
		/// </summary>
		public virtual bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public virtual WorldState.Placement Layout
		{
			get
			{
				return this.layout;
			}
			set
			{
				// Changed fires after the new value is stored, so handlers that read Layout see the
				// new placement.
				this.layout = value;
				Action action = this.Changed;
				if (action != null)
				{
					action();
				}
			}
		}

		/// <summary>
		/// Both Source properties read the wrapped node on every call, so they follow later changes
		/// to it.
		/// </summary>
		public bool SourceIsActive
		{
			get
			{
				return this.Source.IsActive;
			}
		}

		public bool SourceIsVisible
		{
			get
			{
				return this.Source.IsVisible;
			}
		}

		public Binding Binding { get; private set; }

		/// <summary>
		/// Definition, TargetOwner and Template all return Source; Owner, Target and Component all
		/// return Binding, which only the NodeModel constructor sets.
		/// </summary>
		public NodeBase Definition => this.Source;

		public NodeBase TargetOwner => this.Source;

		/// <summary>
		/// The graph of a component node; null for other nodes.
		/// </summary>
		public Binding Owner => this.Binding;

		public Binding Target => this.Binding;

		public Binding Component => this.Binding;

		public Func<WorldState, string> LabelFunc { get; set; }

		/// <summary>
		/// The node's own look; null uses its type's.
		/// </summary>
		public ElementVisual GClass185_0 { get; set; }

		public NodeBase Template => this.Source;

		/// <summary>
		/// Nodes of a type that can be enabled and disabled carry the switch that does it.
		/// </summary>
		public bool HasToggleButton => this.SourceIsActive;

		/// <summary>
		/// The node's task state as the canvas shows it: whether it shows its progress (GStruct29_0),
		/// as the nodes of the types marked so (NodeModel.Boolean_1, the simulations) do, and valid.
		/// </summary>
		public bool Boolean_3 => (this.Source as NodeModel)?.Boolean_1 == true;

		public TaskProgress GStruct29_0 { get; set; }

		public bool Boolean_12 { get; set; } = true;

		/// <summary>
		/// This is a live view of the dictionary values: adding or removing connectors while
		/// enumerating it throws InvalidOperationException.
		/// </summary>
		public IEnumerable<ConnectorModel> AllNodes
		{
			get
			{
				return this.nodes.Values;
			}
		}

		/// <summary>
		/// The filter runs again on each enumeration, so the result reflects IsActive at that time.
		/// </summary>
		public IEnumerable<ConnectorModel> ActiveNodes
		{
			get
			{
				return from node in this.nodes.Values
				where node.IsActive
				select node;
			}
		}

		public IEnumerable<ConnectorModel> PinnedNodes
		{
			get
			{
				return from node in this.nodes.Values
				where node.IsPinned
				select node;
			}
		}

		/// <summary>
		/// The Forward, Backward and Self families pass the filter modes Exclude, None and Include;
		/// within each family only the element kinds passed differ.
		/// </summary>
		public IEnumerable<ConnectorModel> ForwardLinkedNodes
		{
			get
			{
				return new ItemFilter(this, ItemFilter.FilterMode.Exclude, ElementKind.Input, new ElementKind?(ElementKind.Output));
			}
		}

		public IEnumerable<ConnectorModel> ForwardNodes
		{
			get
			{
				return new ItemFilter(this, ItemFilter.FilterMode.Exclude, ElementKind.Input, default(ElementKind?));
			}
		}

		public IEnumerable<ConnectorModel> ForwardNodesKind1
		{
			get
			{
				return new ItemFilter(this, ItemFilter.FilterMode.Exclude, ElementKind.Output, default(ElementKind?));
			}
		}

		public IEnumerable<ConnectorModel> ForwardNodesKind2
		{
			get
			{
				return new ItemFilter(this, ItemFilter.FilterMode.Exclude, ElementKind.Any, default(ElementKind?));
			}
		}

		/// <summary>
		/// A connector appears only if links has an entry for its id; link entries whose id has no
		/// connector are not returned.
		/// </summary>
		public IEnumerable<ConnectorModel> NodesWithLinks
		{
			get
			{
				return from node in this.nodes.Values
				where this.links.ContainsKey(node.Id)
				select node;
			}
		}

		public IEnumerable<ConnectorModel> BackwardLinkedNodes
		{
			get
			{
				return new ItemFilter(this, ItemFilter.FilterMode.None, ElementKind.Input, new ElementKind?(ElementKind.Horizontal));
			}
		}

		public IEnumerable<ConnectorModel> BackwardNodes
		{
			get
			{
				return new ItemFilter(this, ItemFilter.FilterMode.None, ElementKind.Input, default(ElementKind?));
			}
		}

		public IEnumerable<ConnectorModel> BackwardNodesKind1
		{
			get
			{
				return new ItemFilter(this, ItemFilter.FilterMode.None, ElementKind.Output, default(ElementKind?));
			}
		}

		public IEnumerable<ConnectorModel> BackwardNodesKind2
		{
			get
			{
				return new ItemFilter(this, ItemFilter.FilterMode.None, ElementKind.Any, default(ElementKind?));
			}
		}

		public IEnumerable<ConnectorModel> SelfLinkedNodes
		{
			get
			{
				return new ItemFilter(this, ItemFilter.FilterMode.Include, ElementKind.Input, new ElementKind?(ElementKind.Output));
			}
		}

		public IEnumerable<ConnectorModel> SelfNodes
		{
			get
			{
				return new ItemFilter(this, ItemFilter.FilterMode.Include, ElementKind.Input, default(ElementKind?));
			}
		}

		public IEnumerable<ConnectorModel> SelfNodesKind1
		{
			get
			{
				return new ItemFilter(this, ItemFilter.FilterMode.Include, ElementKind.Output, default(ElementKind?));
			}
		}

		public IEnumerable<ConnectorModel> SelfNodesKind2
		{
			get
			{
				return new ItemFilter(this, ItemFilter.FilterMode.Include, ElementKind.Any, default(ElementKind?));
			}
		}

		public IEnumerable<IEnumerable<Slot>> LinkGroups
		{
			get
			{
				return new GroupSource(this, ElementKind.Any);
			}
		}

		/// <summary>
		/// Flattens the groups from GroupSource into one sequence of slots, in group order.
		/// </summary>
		public IEnumerable<Slot> AllLinks
		{
			get
			{
				return from slotGroup in new GroupSource(this, ElementKind.Any)
				from slot in slotGroup
				select slot;
			}
		}

		/// <summary>
		/// The links into the node's inputs and parameters: the walk of the graph (GraphWalker)
		/// reaches a node's sources through them, so they come before it.
		/// </summary>
		public IEnumerable<Slot> ForwardLinks
		{
			get
			{
				return new NeighborEnumerable(this, ElementKind.Input, new ElementKind?(ElementKind.Horizontal));
			}
		}

		public IEnumerable<Slot> IncomingLinks
		{
			get
			{
				return new NeighborEnumerable(this, ElementKind.Input, default(ElementKind?));
			}
		}

		public IEnumerable<Slot> OutgoingLinks
		{
			get
			{
				return new NeighborEnumerable(this, ElementKind.Output, default(ElementKind?));
			}
		}

		/// <summary>
		/// Reads source.Position at once, so a null source throws. Each source connector gets a
		/// ConnectorModel under its Id; a repeated Id replaces the earlier entry instead of
		/// throwing.
		/// </summary>
		public WorldState(NodeBase source)
		{
			this.Source = source;
			base.Origin = this.Source.Position;
			this.Label = "";
			this.Title = "";
			this.layout.X = 0f;
			this.layout.Y = 0f;
			foreach (var item in Source.Connectors)
			{
				nodes[item.Id] = new ConnectorModel(item);
			}
		}

		/// <summary>
		/// Only this constructor creates a Binding, so Dispose and the Binding aliases find null
		/// for states built from a plain NodeBase.
		/// </summary>
		public WorldState(NodeModel model, IGraph graph) : this(model)
		{
			this.Binding = new Binding(graph);
		}

		/// <summary>
		/// Connectors, links and marks are left as they are; only the Binding is released and the
		/// flag set.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			if (this.Binding != null)
			{
				this.Binding.Dispose();
			}
			this.IsDisposed = true;
		}

		/// <summary>
		/// IConvertible.ToInt32 lets enums and other numeric types serve as ids; an enum member
		/// with value 3 looks up key 3, and a value outside the int range throws OverflowException.
		/// </summary>
		public bool ContainsNode<T>(T id) where T : IConvertible
		{
			return this.nodes.ContainsKey(id.ToInt32(CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// A missing id throws KeyNotFoundException; check with ContainsNode first.
		/// </summary>
		public ConnectorModel GetNode<T>(T id) where T : IConvertible
		{
			return this.nodes[id.ToInt32(CultureInfo.CurrentCulture)];
		}

		public bool ContainsLinks<T>(T id) where T : IConvertible
		{
			return this.links.ContainsKey(id.ToInt32(CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Returns null rather than an empty sequence. The list returned is the stored one, so
		/// changing it changes this state.
		/// </summary>
		public IEnumerable<Slot> FindLinks<T>(T id) where T : IConvertible
		{
			List<Slot> result;
			if (!this.links.TryGetValue(id.ToInt32(CultureInfo.CurrentCulture), out result))
			{
				return null;
			}
			return result;
		}

		/// <summary>
		/// result[0] relies on the stored lists never being empty, which AddLink, RemoveLink and
		/// AddNodeWithLinks keep.
		/// </summary>
		public Slot FindFirstLink<T>(T id) where T : IConvertible
		{
			List<Slot> result;
			if (this.links.TryGetValue(id.ToInt32(CultureInfo.CurrentCulture), out result))
			{
				return result[0];
			}
			return null;
		}

		/// <summary>
		/// A duplicate Id throws ArgumentException. Overrides also apply to AddNodeWithLink(s) and
		/// Read, which call this.
		/// </summary>
		public virtual void AddNode(ConnectorModel node)
		{
			this.nodes.Add(node.Id, node);
		}

		/// <summary>
		/// If links already has an entry for this id, links.Add throws after the node has been
		/// stored.
		/// </summary>
		public void AddNodeWithLink(ConnectorModel node, Slot slot)
		{
			this.AddNode(node);
			if (slot != null)
			{
				this.links.Add(node.Id, new List<Slot>
				{
					slot
				});
			}
		}

		/// <summary>
		/// The slots are copied, so later changes to the caller's sequence don't reach this state;
		/// an empty sequence adds no entry.
		/// </summary>
		public void AddNodeWithLinks(ConnectorModel node, IEnumerable<Slot> slots)
		{
			this.AddNode(node);
			if (slots != null)
			{
				List<Slot> list = new List<Slot>(slots);
				if (list.Count > 0)
				{
					this.links.Add(node.Id, list);
				}
			}
		}

		/// <summary>
		/// A missing id is ignored. The id's links go with the node, but a mark on it stays.
		/// </summary>
		public virtual void RemoveNode<T>(T id) where T : IConvertible
		{
			int key = id.ToInt32(CultureInfo.CurrentCulture);
			this.nodes.Remove(key);
			if (this.links.ContainsKey(key))
			{
				this.links.Remove(key);
			}
		}

		/// <summary>
		/// Marks are not cleared.
		/// </summary>
		public virtual void Clear()
		{
			this.nodes.Clear();
			this.links.Clear();
		}

		public virtual void SetNodeLevel(ConnectorModel node, int level)
		{
			node.Level = level;
		}

		/// <summary>
		/// The node id need not have a connector; the first slot for an id creates its list.
		/// </summary>
		public void AddLink(int nodeId, Slot slot)
		{
			List<Slot> list;
			if (!this.links.TryGetValue(nodeId, out list))
			{
				list = new List<Slot>();
				this.links[nodeId] = list;
			}
			list.Add(slot);
		}

		/// <summary>
		/// Throws KeyNotFoundException when the id has no links; removing the last slot drops the
		/// entry.
		/// </summary>
		public void RemoveLink(int nodeId, Slot slot)
		{
			List<Slot> list = this.links[nodeId];
			list.Remove(slot);
			if (list.Count == 0)
			{
				this.links.Remove(nodeId);
			}
		}

		/// <summary>
		/// Marks are kept apart from nodes and links; marking an id twice has no extra effect.
		/// </summary>
		public bool IsMarked2(int nodeId)
		{
			return this.marked.Contains(nodeId);
		}

		public void Mark(int nodeId)
		{
			this.marked.Add(nodeId);
		}

		public void Unmark(int nodeId)
		{
			this.marked.Remove(nodeId);
		}

		/// <summary>
		/// Sections go Code2001 (outer), then 2002 position, 2003/2004 connectors, 2005/2006 links,
		/// 2007 labels and 2008 visibility; Read expects this order.
		/// </summary>
		public virtual void Write(DataWriter writer)
		{
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code2001))
			{
				this.WritePosition(writer);
				this.WriteNodes(writer);
				this.WriteLinks(writer);
				this.WriteLabels(writer);
				this.WriteVisibility(writer);
			}
		}

		private void WritePosition(DataWriter writer)
		{
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code2002))
			{
				writer.WritePoint(this.Position);
			}
		}

		/// <summary>
		/// Only visible connectors are written, sorted by id so the output doesn't depend on
		/// dictionary order: ids 5, 2, 9 are written as 2, 5, 9. The count has its own section and
		/// each connector gets its own.
		/// </summary>
		private void WriteNodes(DataWriter writer)
		{
			List<ConnectorModel> list = (from node in this.nodes.Values
			where node.IsVisible
			select node).ToList<ConnectorModel>();
			list.Sort((ConnectorModel first, ConnectorModel second) => first.Id - second.Id);
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code2003))
			{
				int count = list.Count;
				writer.WriteInt32(count);
			}
			foreach (ConnectorModel node in list)
			{
				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code2004))
				{
					node.Write(writer);
				}
			}
		}

		/// <summary>
		/// The count is the total of all slots: entries holding 2 and 1 slots give 3. The slots are
		/// then written flat as (node id, referenced state, index) triples, ordered by node id,
		/// then by the referenced state's position, then by index.
		/// </summary>
		private void WriteLinks(DataWriter writer)
		{
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code2005))
			{
				int count = (from slots in this.links.Values
				select slots.Count).Sum();
				writer.WriteInt32(count);
			}
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code2006))
			{
				List<KeyValuePair<int, List<Slot>>> groups = this.links.ToList<KeyValuePair<int, List<Slot>>>();
				groups.Sort((KeyValuePair<int, List<Slot>> first, KeyValuePair<int, List<Slot>> second) => first.Key - second.Key);
				foreach (KeyValuePair<int, List<Slot>> group in groups)
				{
					// Sorting a copy leaves the stored list in its original order.
					List<Slot> slots = group.Value.ToList<Slot>();
					slots.Sort(delegate(Slot first, Slot second)
					{
						int num = Ordering.Compare(first.State.Position, second.State.Position);
						if (num != 0)
						{
							return num;
						}
						return first.Index - second.Index;
					});
					foreach (Slot slot in slots)
					{
						writer.WriteInt32(group.Key);
						writer.WriteReference(slot.State);
						writer.WriteInt32(slot.Index);
					}
				}
			}
		}

		private void WriteLabels(DataWriter writer)
		{
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code2007))
			{
				writer.WriteString(this.Label);
				writer.WriteString(this.Title);
			}
		}

		/// <summary>
		/// The flag is stored inverted, so true means hidden; Read inverts it back.
		/// </summary>
		private void WriteVisibility(DataWriter writer)
		{
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code2008))
			{
				// The cast reads Shape's IsVisible, not the IsVisible property declared in this
				// class.
				bool hidden = !((Shape)this).IsVisible;
				writer.WriteBoolean(hidden);
			}
		}

		/// <summary>
		/// Hidden connectors already present (such as those made in the constructor) are kept, and
		/// the visible ones are replaced by the ones read. All links are rebuilt. The label and
		/// visibility sections are optional, so data without them keeps the current values.
		/// </summary>
		public virtual void Read(DataReader reader)
		{
			using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code2001))
			{
				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code2002))
				{
					this.Position = reader.ReadPoint();
				}
				(from kvp in this.nodes
				where kvp.Value.IsVisible
				select kvp).ToList<KeyValuePair<int, ConnectorModel>>().ForEach(delegate(KeyValuePair<int, ConnectorModel> kvp)
				{
					this.nodes.Remove(kvp.Key);
				});
				int num;
				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code2003))
				{
					num = reader.ReadInt32();
				}
				for (int i = 0; i < num; i++)
				{
					using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code2004))
					{
						// A placeholder that node.Read then fills in. AddNode throws if the id
						// read matches a hidden connector that was kept.
						ConnectorModel node = new ConnectorModel(null, 0, ElementKind.Any, 0, new Point2(0f, 0f), Toggle.On);
						node.Read(reader);
						this.AddNode(node);
					}
				}
				this.links.Clear();
				int num2;
				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code2005))
				{
					num2 = reader.ReadInt32();
				}
				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code2006))
				{
					// Every triple is read so the stream stays aligned, but one whose node id has
					// no connector is dropped.
					for (int j = 0; j < num2; j++)
					{
						int nodeId = reader.ReadInt32();
						// A reference that isn't a WorldState becomes null here and is still
						// stored in the slot.
						WorldState state = reader.ReadReference() as WorldState;
						int index = reader.ReadInt32();
						if (this.nodes.ContainsKey(nodeId))
						{
							List<Slot> list;
							if (!this.links.TryGetValue(nodeId, out list))
							{
								list = new List<Slot>();
								this.links[nodeId] = list;
							}
							list.Add(new Slot(state, index));
						}
					}
				}
				if (reader.TryEnterSection<ErrorCode>(ErrorCode.Code2007, Flag.Optional))
				{
					this.Label = reader.ReadString();
					this.Title = reader.ReadString();
					reader.ExitSection<ErrorCode>(ErrorCode.Code2007);
				}
				if (reader.TryEnterSection<ErrorCode>(ErrorCode.Code2008, Flag.Optional))
				{
					((Shape)this).IsVisible = !reader.ReadBoolean();
					reader.ExitSection<ErrorCode>(ErrorCode.Code2008);
				}
			}
		}

		public bool IsDisposed
		{
			get
			{
				return this.isDisposed;
			}
			private set
			{
				this.isDisposed = value;
			}
		}

		private Dictionary<int, ConnectorModel> nodes = new Dictionary<int, ConnectorModel>();

		private Dictionary<int, List<Slot>> links = new Dictionary<int, List<Slot>>();

		private HashSet<int> marked = new HashSet<int>();

		private bool isDisposed;

		private WorldState.Placement layout;

		/// <summary>
		/// A value type, so assigning Layout stores a copy; changing X on a copy read from Layout
		/// doesn't change the state or raise Changed.
		/// </summary>
		public struct Placement
		{
			public float X { get; set; }

			public float Y { get; set; }

			public bool IsFlagged { get; set; }

			/// <summary>
			/// Exact float comparison: X values of 0.1f and 0.1000001f count as different.
			/// </summary>
			public static bool AreEqual(WorldState.Placement first, WorldState.Placement second)
			{
				return first.X == second.X && first.Y == second.Y && first.IsFlagged == second.IsFlagged;
			}

			public static bool AreNotEqual(WorldState.Placement first, WorldState.Placement second)
			{
				return !AreEqual(first, second);
			}

			public override bool Equals(object other)
			{
				if (other is WorldState.Placement)
				{
					WorldState.Placement placement = (WorldState.Placement)other;
					return AreEqual(this, placement);
				}
				return false;
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
		}
	}
}

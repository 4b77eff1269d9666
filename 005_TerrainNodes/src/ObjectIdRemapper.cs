/*
 * Extends a node factory so that ids given by callers are translated through IdMap before lookup,
 * and ids with no mapping pass through unchanged. RecordMapping registers a descriptor with the
 * base factory and maps an external id to the node's Int32_0. Contains, CreatePort and ClonePort
 * all translate through MapId.
 */
using System.Collections.Generic;
using System.Linq;
using Graph;

namespace TerrainNodes
{
	public sealed class ObjectIdRemapper : App.Diagram.NodeFactory
	{
		private Dictionary<int, int> IdMap { get; set; } = new Dictionary<int, int>();

		/// <summary>
		/// Starts with the node types of the given registry; with copy they are its entries at
		/// this time, else none.
		/// </summary>
		public ObjectIdRemapper(App.Diagram.NodeFactory factory, bool copy)
			: base(copy ? factory.Entries.ToList() : new List<NodeDescriptor>())
		{
		}

		/// <summary>
		/// A later call with the same id overwrites the earlier mapping.
		/// </summary>
		public void RecordMapping(NodeDescriptor descriptor, int id)
		{
			base.vmethod_1(descriptor);
			this.IdMap[id] = descriptor.Node.Int32_0;
		}

		public override bool Contains(int id)
		{
			return base.Contains(this.MapId(id));
		}

		public override GraphNode CreatePort(int id)
		{
			return base.CreatePort(this.MapId(id));
		}

		public override GraphNode ClonePort(GraphNode node)
		{
			// Looks for the descriptor whose node id equals the translated id of the node's
			// source; returns null when none matches.
			NodeDescriptor descriptor = this.entries.Find((NodeDescriptor candidate) => candidate.Node.Int32_0 == this.MapId(node.Source.Int32_0));
			if (descriptor == null)
			{
				return null;
			}
			return descriptor.PortCloner(node);
		}

		/// <summary>
		/// First throws if no key maps to this value; if several do, the one returned depends on
		/// dictionary enumeration order.
		/// </summary>
		public int FindKeyByValue(int value)
		{
			return (from pair in this.IdMap
					where pair.Value == value
					select pair).First<KeyValuePair<int, int>>().Key;
		}

		private static bool IsTemporary(NodeModel model)
		{
			return model.Int32_0 >= 1000000 && model.Int32_0 <= 1999999;
		}

		private int MapId(int id)
		{
			int result;
			if (this.IdMap.TryGetValue(id, out result))
			{
				return result;
			}
			return id;
		}
	}
}

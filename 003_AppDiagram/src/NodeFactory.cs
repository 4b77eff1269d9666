/*
 * Keeps a list of entries keyed by their node's Int32_0 and uses the matching entry's creator or
 * cloner delegate to turn an id into a new region or an existing region into a copy. CreatePort
 * and ClonePort use the first matching entry and return null when none matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace App.Diagram
{
	public class NodeFactory
	{
		public NodeFactory(List<NodeFactoryEntry> initialEntries)
		{
			entries = new List<NodeFactoryEntry>(initialEntries);
		}

		public virtual bool Contains(int id)
		{
			return entries.Any(candidate => candidate.Node.Int32_0 == id);
		}

		public virtual void Add(NodeFactoryEntry entry)
		{
			entries.Add(entry);
		}

		public virtual void RemoveById(int id)
		{
			// An id with no entry makes FindIndex return -1, and RemoveAt then throws
			// ArgumentOutOfRangeException.
			int index = entries.FindIndex(candidate => candidate.Node.Int32_0 == id);
			entries.RemoveAt(index);
		}

		public virtual WorldState CreatePort(int id)
		{
			NodeFactoryEntry entry = entries.Find(candidate => candidate.Node.Int32_0 == id);
			if (entry != null)
			{
				WorldState result = entry.PortCreator(entry.Node);
				return result;
			}
			return null;
		}

		public WorldState CreateNode(int id) => CreatePort(id);

		// The names the terrain nodes (005) give the members above.
		public void vmethod_1(NodeFactoryEntry entry) => Add(entry);

		public WorldState vmethod_3(int id) => CreatePort(id);

		public WorldState CloneNode(WorldState node) => ClonePort(node);

		public virtual WorldState ClonePort(WorldState port)
		{
			NodeFactoryEntry entry = entries.Find(candidate => candidate.Node.Int32_0 == port.Source.Int32_0);
			if (entry != null)
			{
				WorldState result = entry.PortCloner(port);
				return result;
			}
			return null;
		}

		public virtual IEnumerable<NodeFactoryEntry> Entries
		{
			get
			{
				// The live list is returned, so later Add and RemoveById calls show through it.
				return entries;
			}
		}

		protected List<NodeFactoryEntry> entries;
	}
}

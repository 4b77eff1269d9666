/*
 * Implements the batch, copy and graph-node interfaces with empty members that store nothing.
 */
using Core;

namespace TerrainNodes
{
	public sealed class EmptyListener : IBatchInfo, ICopyable, IGraphNode
	{
		public EmptyListener()
		{
		}

		public void CopyFrom(ICopyable source)
		{
		}

		public void Deserialize(DataReader reader)
		{
		}

		public void Serialize(DataWriter writer)
		{
		}
	}
}

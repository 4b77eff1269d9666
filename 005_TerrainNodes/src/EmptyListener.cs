using Core;

namespace TerrainNodes
{
	public sealed class EmptyListener : IBatchInfo, ICopyable, IGraphNode
	{
		/// <summary>
		/// Copy and observe members do nothing, so this object carries no state.
		/// </summary>
		public EmptyListener()
		{
		}

		public void Attach(ICopyable source)
		{
		}

		public void Observe(DataReader reader)
		{
		}

		public void Unobserve(DataWriter writer)
		{
		}
	}
}

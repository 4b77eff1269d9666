/*
 * Cache-store entry that exposes the shared GraphContainer through one read-only property.
 */
using GraphAssembly;
using Graph;

namespace TerrainNodes
{
	public interface IGraphContainerProvider : Core.ICacheStore
	{
		GraphContainer GraphContainer
		{
			get;
		}
	}
}

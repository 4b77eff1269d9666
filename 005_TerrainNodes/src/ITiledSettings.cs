/*
 * Read-only tile layout: file width, file height and overlap, with batch and copy support.
 */
using GraphAssembly;
using Graph;

namespace TerrainNodes
{
	public interface ITiledSettings : Core.IBatchInfo, Core.ICopyable, IGraphNode
	{
		int FileWidth
		{
			get;
		}

		int FileHeight
		{
			get;
		}

		int Overlapping
		{
			get;
		}
	}
}

/*
 * Node settings carrying one editable file name, plus batch and copy support.
 */
using GraphAssembly;
using Graph;

namespace TerrainNodes
{
	public interface IFileSettings : Core.IBatchInfo, Core.ICopyable, IGraphNode
	{
		string FileName
		{
			get;
			set;
		}
	}
}

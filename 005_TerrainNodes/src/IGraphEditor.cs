/*
 * Looks up the IExportExecution controller that belongs to a given GraphNode.
 */
using GraphAssembly;
using Graph;

namespace TerrainNodes
{
	public interface IGraphEditor
	{
		IExportExecution GetExecution(GraphNode graphNode);
	}
}

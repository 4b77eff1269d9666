/*
 * Delegate type that maps a NodeBase to the IExportExecution controller handling it.
 */
using CppInterface;
using Graph;

namespace TerrainNodes
{
	public delegate IExportExecution BindingCallback(NodeBase node);
}

/*
 * Delegate that produces a UI object for a node controller under a parent control.
 */
using CppInterface;
using GraphAssembly;

namespace TerrainNodes
{
	public delegate object NodeCallback(IExportExecution nodeController, object parentControl, bool show);
}

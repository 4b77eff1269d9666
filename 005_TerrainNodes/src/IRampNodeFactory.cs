/*
 * Adds ramps to a node from a curve, chosen either by CurveMode or by index.
 */
using GraphAssembly;

namespace TerrainNodes
{
	public interface IRampNodeFactory
	{
		void AddDirectionalRamp(CurveHolder curve, CurveMode mode, NodeBase node);

		void AddIndexedRamp(CurveHolder curve, NodeBase node, int index);
	}
}

/*
 * Gives a flow simulation's subpart pieces and its output terrain grid handle.
 */
using System.Collections.Generic;
using GraphAssembly;

namespace TerrainNodes
{
	public interface IFlowSimulationNode
	{
		List<GridPiece> GetSubpartPieces();

		GridNative.GridHandle GetOutputTerrain();
	}
}

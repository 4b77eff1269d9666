/*
 * Declares a grid cell wrapping a GraphNode with column, row, weight and a read-only visibility
 * flag.
 */
using GridNative;
using Core;
using Graph;

namespace TerrainNodes {
	public interface IGridCell : IBatchInfo, ICopyable, IGraphNode {
		GraphNode Node { get; set; }

		int Column { get; set; }

		int Row { get; set; }

		float Weight { get; set; }

		bool IsVisible { get; }
	}
}

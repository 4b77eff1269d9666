/*
 * Declares a copyable graph node carrying a float opacity and an integer width and height.
 */
using Core;

namespace TerrainNodes {
	public interface ISizeLimits : IBatchInfo, ICopyable, IGraphNode {
		float Opacity { get; set; }

		int Width { get; set; }

		int Height { get; set; }
	}
}

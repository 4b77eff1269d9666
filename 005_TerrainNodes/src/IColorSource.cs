/*
 * Declares a copyable graph node holding red, green and blue floats plus a seed.
 */
using Core;

namespace TerrainNodes {
	public interface IColorSource : IBatchInfo, ICopyable, IGraphNode {
		float Red { get; set; }

		float Green { get; set; }

		float Blue { get; set; }

		uint Seed { get; set; }
	}
}

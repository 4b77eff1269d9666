/*
 * Declares a copyable graph node that exposes one settable color ramp entry.
 */
using Core;

namespace TerrainNodes {
	public interface ILayoutTarget : IBatchInfo, ICopyable, IGraphNode {
		ColorRampEntry Color { get; set; }
	}
}

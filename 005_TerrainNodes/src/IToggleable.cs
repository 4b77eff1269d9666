/*
 * Declares a copyable graph node with a single settable enabled flag.
 */
using Core;

namespace TerrainNodes {
	public interface IToggleable : IBatchInfo, ICopyable, IGraphNode {
		bool IsEnabled { get; set; }
	}
}

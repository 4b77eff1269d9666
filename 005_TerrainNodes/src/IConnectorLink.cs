/*
 * Declares a graph node tying together a connector id, a Guid identifier and a NodeBase.
 */
using System;

using Core;

using NodeAssembly.Data.Nodes;

namespace TerrainNodes {
	public interface IConnectorLink : IBatchInfo, ICopyable, IGraphNode {
		ConnectorId Connector { get; set; }

		Guid Identifier { get; set; }

		NodeBase Node { get; set; }
	}
}

using Core;
using GridNative;

namespace TerrainNodes
{
	/// <summary>
	/// Tells the message bus that a grid on a node's connector changed: replaced by NewGrid,
	/// removed, or about to be computed again.
	/// </summary>
	public sealed class ConnectorCommand : ICommand
	{
		public ConnectorCommand(ConnectionChangeKind kind, GraphNode node, GridHandle oldGrid, GridHandle newGrid)
		{
			Kind = kind;
			Node = node;
			OldGrid = oldGrid;
			NewGrid = newGrid;
		}

		public ConnectorCommand(ConnectionChangeKind kind, GraphNode node, GridHandle oldGrid)
			: this(kind, node, oldGrid, GridHandle.None)
		{
		}

		public ConnectionChangeKind Kind { get; }

		public GraphNode Node { get; }

		public GridHandle OldGrid { get; }

		public GridHandle NewGrid { get; }
	}
}

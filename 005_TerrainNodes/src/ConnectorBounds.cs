/*
 * Command that carries one node connector's optional lower and upper float bounds, together with
 * the node, the connector id and a FloatSyncKind. All values are set once in the constructor, and
 * the private setters keep them read-only to callers.
 */
using Core;

namespace TerrainNodes
{
	public sealed class ConnectorBounds : ICommand
	{
		private FloatSyncKind kind;

		private NodeBase node;

		private NodeAssembly.Data.Nodes.ConnectorId connector;

		/// <summary>
		/// These are nullable, so a command can carry only a minimum, only a maximum, or neither.
		/// </summary>
		private float? minValue;

		private float? maxValue;

		public FloatSyncKind Kind
		{
			get
			{
				return kind;
			}
			private set
			{
				kind = value;
			}
		}

		public NodeBase Node
		{
			get
			{
				return node;
			}
			private set
			{
				node = value;
			}
		}

		public NodeAssembly.Data.Nodes.ConnectorId Connector
		{
			get
			{
				return connector;
			}
			private set
			{
				connector = value;
			}
		}

		public float? MinValue
		{
			get
			{
				return minValue;
			}
			private set
			{
				minValue = value;
			}
		}

		public float? MaxValue
		{
			get
			{
				return maxValue;
			}
			private set
			{
				maxValue = value;
			}
		}

		public ConnectorBounds(FloatSyncKind kind, NodeBase node, NodeAssembly.Data.Nodes.ConnectorId connector, float? minValue, float? maxValue)
		{
			Kind = kind;
			Node = node;
			Connector = connector;
			MinValue = minValue;
			MaxValue = maxValue;
		}
	}
}

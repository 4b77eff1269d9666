/*
 * Immutable command that carries a new primary and secondary label for one connector of a node,
 * tagged with an OutputNameKind. Every value is stored in a readonly field in the constructor and
 * exposed through getters only.
 */
using Core;

namespace TerrainNodes
{
	public sealed class FileNameChangedCommand : ICommand
	{
		private readonly OutputNameKind kind;

		private readonly NodeBase node;

		private readonly NodeAssembly.Data.Nodes.ConnectorId connector;

		private readonly string label;

		private readonly string secondaryLabel;

		public OutputNameKind Kind => kind;

		public NodeBase Node => node;

		public NodeAssembly.Data.Nodes.ConnectorId Connector => connector;

		public string Label => label;

		public string SecondaryLabel => secondaryLabel;

		/// <summary>
		/// The constructor does not check any argument, so null or empty labels are stored exactly
		/// as passed.
		/// </summary>
		public FileNameChangedCommand(OutputNameKind kind, NodeBase node, NodeAssembly.Data.Nodes.ConnectorId connector, string label, string secondaryLabel)
		{
			this.kind = kind;
			this.node = node;
			this.connector = connector;
			this.label = label;
			this.secondaryLabel = secondaryLabel;
		}
	}
}

using System.Linq;

namespace TerrainNodes
{
    /// <summary>
    /// Auto name the node to avoid duplicate or empty names.
    /// </summary>
    /// <seealso cref="ConnectorLinkHandler" />
    internal sealed class NamedFlagNode : ConnectorLinkHandler
    {
        public NamedFlagNode(NodeBase node, NodeCallback callback) : base(node, callback)
        {
            // The name is fixed before anything else reads it.
            new NodeNameSanitizer(node).EnsureValidName();
            // Reads only the first connector; an empty list throws.
            IsEnabled = ConnectorExtensions.IsFlowKind(base.Node.ForwardNodes.First());
        }
    }
}

/*
 * Passes each node to NodeNameSanitizer on construction to clean and de-duplicate its label.
 */
namespace TerrainNodes
{
    public sealed class NamedNode : NamedNodeBase
    {
        public NamedNode(NodeBase node, NodeCallback callback) : base(node, callback)
        {
            new NodeNameSanitizer(node).EnsureValidName();
        }
    }
}

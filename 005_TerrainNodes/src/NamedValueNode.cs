namespace TerrainNodes
{
    /// <summary>
    /// Auto name the node to avoid duplicate or empty names.
    /// </summary>
    /// <seealso cref="ManipulatorController" />
    internal sealed class NamedValueNode : ManipulatorController
    {
        public NamedValueNode(NodeBase node, NodeCallback callback) : base(node, callback)
        {
            // The title is set after the name is cleaned, so it shows the final unique name.
            new NodeNameSanitizer(node).EnsureValidName();
            ((INodeEditor)(IPreviewable)node.NodeData).Title = node.Label;
        }
    }
}

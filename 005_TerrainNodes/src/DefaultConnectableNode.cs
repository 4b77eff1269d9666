/*
 * Subclass that adds nothing and forwards both constructor arguments to its base.
 */
namespace TerrainNodes
{
    public class DefaultConnectableNode : ComponentEntryNode
    {
        public DefaultConnectableNode(NodeBase node, NodeCallback callback)
            : base(node, callback)
        {
        }
    }
}

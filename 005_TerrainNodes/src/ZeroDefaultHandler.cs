/*
 * Supplies zero as the default value for an angle node's connector value behaviour by overriding
 * the base class's default.
 */
namespace TerrainNodes
{
    public sealed class ZeroDefaultHandler : ConnectorValueBehavior
    {
        private readonly ActivatedNode<AngleNode> activatedNode;

        public ZeroDefaultHandler(ActivatedNode<AngleNode> node, NodeCallback callback)
            : base(node, callback)
        {
            activatedNode = node;
        }

        protected override float GetDefaultValue()
        {
            return 0f;
        }
    }
}

/*
 * After the base state update, the value is worked out again and stored unless the state is None.
 */
namespace TerrainNodes
{
    public abstract class FloatValueNode : ConditionalNode
    {
        protected abstract float ComputeValue();
        public FloatValueNode(NodeBase node, NodeCallback callback) : base(node, callback) {}
        public override void UpdateState()
        {
            base.UpdateState();
            bool flag = this.Node.State != NodeState.None;
            if (flag)
            {
                float value = this.ComputeValue();
                this.SetFloatValue(value);
            }
        }
    }
}

/*
 * Gives a checkbox as 0 or 1. A connected input is clamped to 0..1 with the Checked flag as the
 * fallback. IntValue turns that float back into an int.
 */
using Graph;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
    public class ValueNode : FloatValueNode
    {
        public ValueNode(NodeBase node, NodeCallback callback) : base(node, callback) {}
        public int IntValue
        {
            get
            {
                return (int)this.ComputeValue();
            }
        }
        protected override float ComputeValue()
        {
            bool isConnected = this.Node.IsInputConnected;
            float result;
            if (isConnected)
            {
                result = (float)this.GetClampedIntInput(this.HostNode, this.Checkbox.Connector, this.Checkbox.Checked ? 1 : 0, 0, 1);
            }
            else
            {
                // When unconnected, the current Checked flag is used.
                result = (float)(this.Checkbox.Checked ? 1 : 0);
            }
            return result;
        }
        private CheckboxNode Checkbox
        {
            get
            {
                return (CheckboxNode)this.Node.Data;
            }
        }
    }
}

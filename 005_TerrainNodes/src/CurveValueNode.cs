/*
 * Float value node set by a FloatRangeSetting. With a connected input, the input is clamped to the
 * setting's range and the stored Value is the fallback. Without one, the stored Value is used.
 * CopyInputSettings also copies the range, decimals, default and value when the source holds the
 * same kind of setting.
 */
using Core;
using Graph;

namespace TerrainNodes
{
    public class CurveValueNode : FloatValueNode
    {
        public CurveValueNode(NodeBase node, NodeCallback callback) : base(node, callback) {}
        public float GetValue()
        {
            return this.ComputeValue();
        }
        public override void CopyInputSettings(NodeBase source)
        {
            base.CopyInputSettings(source);
            // A source whose data is not a FloatRangeSetting gets only the base copy.
            FloatRangeSetting sourceSetting = source.Data as FloatRangeSetting;
            bool flag = sourceSetting != null;
            if (flag)
            {
                this.Setting.MinimumValue = sourceSetting.MinimumValue;
                this.Setting.MaximumValue = sourceSetting.MaximumValue;
                this.Setting.DecimalPlaces = sourceSetting.DecimalPlaces;
                this.Setting.DefaultValue = sourceSetting.DefaultValue;
                this.Setting.Value = sourceSetting.Value;
            }
        }
        protected override float ComputeValue()
        {
            float result;
            if (this.Node.IsInputConnected)
            {
                // The input is clamped to MinimumValue..MaximumValue, and the stored Value is the
                // fallback.
                result = this.GetClampedFloatInput(this.HostNode, this.Setting.Connector, this.Setting.Value, this.Setting.MinimumValue, this.Setting.MaximumValue);
            }
            else
            {
                // When unconnected, Value is returned as stored, with no clamping.
                result = this.Setting.Value;
            }
            return result;
        }
        private FloatRangeSetting Setting
        {
            get
            {
                return (FloatRangeSetting)this.Node.Data;
            }
        }
    }
}

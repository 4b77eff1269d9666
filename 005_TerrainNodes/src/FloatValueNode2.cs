/*
 * Base for nodes that expose one float output, read from OutputFloatValue0 as a nullable float.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using NodeAssembly.Data.Nodes;
using GridNative;
using TerrainNodes;

namespace TerrainNodes
{
    public abstract class FloatValueNode2 : JobBase
    {
        public FloatValueNode2(NodeBase node, NodeCallback callback)
            : base(node, callback)
        {
        }

        public override string BuildDescription()
		{
            if (Node.State == NodeState.Invalid)
            {
                // An invalid node shows only the base text with no value.
                return base.BuildDescription();
            }
            StringBuilder stringBuilder = new StringBuilder(base.BuildDescription());
            if (OutputFloatValue.HasValue)
            {
                // The summary is added only when a value is present.
                stringBuilder.Append(DescriptionBuilder.BuildFloatSummary(OutputFloatValue.Value));
            }
            return stringBuilder.ToString();
        }

        protected virtual float? OutputFloatValue
        {
            get
            {
                // A boxed float unboxes to float?, and null stays null.
                return (float?)Node.GetValue<ConnectorId>(ConnectorId.OutputFloatValue0);
            }
        }
    }
}

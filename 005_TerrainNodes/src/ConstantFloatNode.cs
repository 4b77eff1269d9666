/*
 * Publishes the constant from the node's settings as its float output, or 0 when the node is
 * disabled. A change message goes on the message bus only when the value differs from the previous
 * one or none was set. Export and live tasks are both an ExportStatusCommand on the node.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using TerrainNodes;

namespace TerrainNodes
{
    public class ConstantFloatNode : FloatValueNode2
    {
        private const float DefaultValue = 0f;

        public ConstantFloatNode(NodeBase node, NodeCallback callback)
            : base(node, callback)
        {
        }

        public override void UpdateState()
        {
            // The previous value is read before it is overwritten so the change check below can
            // compare against it.
            float? previousValue = OutputFloatValue;
            float num = (Node.IsEnabled ? Constant.Value : 0f);
            Node.SetValue(ConnectorId.OutputFloatValue0, num);
            Node.State = NodeState.Changed;
            // For example, 2.5 followed by 2.5 sends nothing, while a first value of 2.5 after
            // none sends a message.
            if (!previousValue.HasValue || num != previousValue.Value)
            {
                ServiceLocator.Resolve<IMessageBus>().Send(new ConnectorBounds(FloatSyncKind.Changed, Node, ConnectorId.OutputFloatValue0, previousValue, num));
            }
        }

        public override ITask CreateExportTask()
        {
			return new ExportStatusCommand(Node);
        }

        public override ITask CreateLiveTask()
        {
			return new ExportStatusCommand(Node);
		}

        private ConstantValue Constant
        {
            get
            {
                return (ConstantValue)Node.Settings;
            }
        }
    }
}

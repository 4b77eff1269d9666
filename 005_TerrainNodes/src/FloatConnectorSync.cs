/*
 * Copies a nullable float from the node's source connector to the target node's target connector
 * whenever the node's state is not None after the base update. A ConnectorChangeItem carrying the
 * old and new values goes out on the message bus only when the value differs.
 */
using System.Collections.Generic;
using NodeAssembly.Data.Nodes;
using Core;
using Graph;

namespace TerrainNodes
{
    public sealed class FloatConnectorSync : ConnectorBehavior
    {
        public FloatConnectorSync(ActivatedNode<TertiaryNode> node, NodeCallback callback)
            : base(node, callback)
        {
        }

        public override void UpdateState()
        {
            base.UpdateState();
            if (Node.State != NodeState.None)
            {
                SyncValue();
            }
        }

        private void SyncValue()
        {
            float? currentValue = TargetNode.GetFloatValue<ConnectorId>(TargetConnector);
            float? newValue = Node.GetFloatValue<ConnectorId>(SourceConnector);
            TargetNode.SetValue<ConnectorId>(TargetConnector, newValue);
            // This is set before the comparison, so the node is marked Changed even when the value
            // did not move.
            Node.State = NodeState.Changed;
            float? nullable2 = newValue;
            float valueOrDefault = (nullable2.GetValueOrDefault());
            float? nullable1 = currentValue;
            // Returns only when both values exist and are equal. Null to null still publishes, as
            // does 1.5 to null.
            if (((valueOrDefault == nullable1.GetValueOrDefault()) & nullable2.HasValue) == true && nullable1.HasValue)
            {
                return;
            }
            ICommand action = new ConnectorChangeItem(FloatSyncKind.ValueChanged, TargetNode, TargetConnector, currentValue, newValue);
            ServiceLocator.Resolve<IMessageBus>().Publish(action);
        }
    }
}

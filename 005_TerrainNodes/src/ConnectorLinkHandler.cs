/*
 * Watches a node's state and the grid handle its target connector carries, and publishes a
 * ConnectorCommand on the message bus when that grid is connected, swapped or dropped. Each
 * override reads the grid before and after calling the base behaviour and compares the two reads,
 * so the base call must stay between them. When IsEnabled is false, both overrides only defer to
 * the base class.
 */
using System.Collections.Generic;
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using Graph;

namespace TerrainNodes
{
    public class ConnectorLinkHandler : ConnectorBehavior
    {
        private bool isEnabled = true;

        public ConnectorLinkHandler(NodeBase node, NodeCallback callback)
            : base(node, callback)
        {
        }

        public override void UpdateState()
        {
            if (!IsEnabled)
            {
                base.UpdateState();
                return;
            }
            NodeState state = Node.State;
            base.UpdateState();
            // Only a move from some other state into None counts here. The grid read after the
            // base call is reported as the previous one, with the empty handle as current, which
            // publishes Disconnected.
            if (Node.State == NodeState.None && state != NodeState.None)
            {
                GridNative.GridHandle currentComponentState2 = TargetGrid;
                NotifyConnectionChange(currentComponentState2, GridHandle.Empty);
            }
        }

        public override void UpdateGridSettings()
        {
            if (!IsEnabled)
            {
                base.UpdateGridSettings();
                return;
            }
            GridNative.GridHandle previousComponentState = TargetGrid;
            base.UpdateGridSettings();
            GridNative.GridHandle currentComponentState = TargetGrid;
            // Stops when the old grid was empty or did not change. Going from empty to G is not
            // reported here, G1 to G2 publishes Connected, and G1 to empty publishes Disconnected.
            if (!GridNative.GridHandle.NotEquals(previousComponentState, GridHandle.Empty) || !GridNative.GridHandle.NotEquals(previousComponentState, currentComponentState))
            {
                return;
            }
            NotifyConnectionChange(previousComponentState, currentComponentState);
        }

        public override IEnumerable<ConnectorLink> PropagateChange(ConnectorId connectorId)
        {
            // Copies the source node's state but turns Changed into Pending, then returns the
            // target node's links for the target connector.
            Node.State = SourceNode.State;
            if (Node.State == NodeState.Changed)
            {
                Node.State = NodeState.Pending;
            }
            return TargetNode.GetLinks<ConnectorId>(TargetConnector);
        }

        protected bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }

        /// <summary>
        /// The grid the exit gives the component node; none (an exit not wired yet, or of a component
        /// open for editing) is the empty one.
        /// </summary>
        private GridHandle TargetGrid => TargetNode?.GetValue<ConnectorId>(TargetConnector) as GridHandle? ?? GridHandle.Empty;

        private void NotifyConnectionChange(GridNative.GridHandle previous, GridNative.GridHandle current)
        {
            Core.ICommand action;
            if (GridNative.GridHandle.NotEquals(current, GridHandle.Empty))
            {
                action = new ConnectorCommand(ConnectionChangeKind.Connected, TargetNode, previous, current);
            }
            else
            {
                action = new ConnectorCommand(ConnectionChangeKind.Disconnected, TargetNode, previous);
            }
            MessageBus.Publish(action);
        }
    }
}

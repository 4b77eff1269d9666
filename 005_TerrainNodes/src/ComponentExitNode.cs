/*
 * Carries a value from this exit's own first connector onto a connector of another node named in
 * the node's data, and makes the exit follow the state of whatever feeds it. UpdateGridSettings
 * copies the value across, reports a float change on the message bus and copies the source state.
 * ResolveLink hands back the upstream link unless the upstream node is Changed. PropagateChange
 * copies the source state, raises an idle target to Pending, clears any cost estimate and returns
 * the target's links so propagation continues past the exit. Export and live tasks only refresh
 * the state from the source.
 */
using Core;
using GridNative;
using Graph;
using NodeAssembly.Data.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TerrainNodes
{
    public class ComponentExitNode : NodeBase2
    {
        public ComponentExitNode(NodeBase node, NodeCallback callback) : base(node, callback) {}
        public override void UpdateGridSettings()
        {
            // An exit of a component open for editing has no component node to give a value to.
            if (this.TargetNode == null)
            {
                return;
            }
            // The target's old value is read before it is overwritten so PublishValueChange can
            // compare the old and new values.
            var o = this.TargetNode.GetValue<NodeAssembly.Data.Nodes.ConnectorId>(this.TargetConnectorId);
            var n = this.Node.GetValue<NodeAssembly.Data.Nodes.ConnectorId>(this.SourceConnectorId);
            this.TargetNode.SetValue<NodeAssembly.Data.Nodes.ConnectorId>(this.TargetConnectorId, n);
            this.PublishValueChange(o, n);
            // An exit not wired yet has no source: it waits as its state says.
            if (this.SourceLink != null)
            {
                // SourceNode is found through SourceLink, so the state is copied only when a link
                // exists.
                this.Node.State = this.SourceNode.State;
            }
        }
        public override void ClearGridContent()
        {
            // Clearing runs the same copy again, so the target gets the current source value
            // instead of being emptied.
            this.UpdateGridSettings();
        }
        public override ConnectorLink ResolveLink(NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            var link = this.SourceLink;
            // The upstream link is passed through only when its node is not Changed; with no link,
            // or a Changed upstream node, the link resolves to this node's own connector.
            bool flag = link != null && ConnectorExtensions2.ToNode(link).State != NodeState.Changed;
            ConnectorLink @result;
            if (flag)
            {
                @result = link;
            }
            else
            {
                @result = new ConnectorLink((GraphNode)this.Node, (int)connectorId);
            }
            return @result;
        }
        public override ITask CreateExportTaskFor(TaskKind kind, GridSubpart subpart)
        {
            // The task only resyncs the state from the source and does no grid work; the live task
            // reuses it.
            return new ActionTask("Component exit node task", new Action(this.SyncStateFromSource));
        }
        public override ITask CreateLiveTaskFor(TaskKind kind, GridSubpart subpart)
        {
            return this.CreateExportTaskFor(kind, subpart);
        }
        public override IEnumerable<ConnectorLink> PropagateChange(NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            // The source state is copied first because the checks below test the exit's new state.
            this.Node.State = this.SourceNode.State;
            bool flag = this.Node.State == NodeState.Pending || this.Node.State == NodeState.Changed;
            if (flag)
            {
                // Only an Idle target is raised to Pending; a target in any other state keeps it.
                bool flag2 = this.TargetNode.State == NodeState.Idle;
                if (flag2)
                {
                    this.TargetNode.State = NodeState.Pending;
                }
            }
            GraphNode.CostEstimate estimate = this.Node.Estimate;
            // The reset and the EstimateReset command happen only when the estimate differs from
            // the default, so repeated propagation does not publish the command again.
            bool flag3 = GraphNode.CostEstimate.AreDifferent(estimate, default(GraphNode.CostEstimate));
            if (flag3)
            {
                this.Node.Estimate = default(GraphNode.CostEstimate);
                ServiceLocator.Get<IMessageBus>().Publish(new NodeCommand(CommandKind.EstimateReset, (GraphNode)this.Node));
            }
            // Propagation continues from the links on the target's connector, not from the exit's
            // own links.
            return this.TargetNode.GetLinks<NodeAssembly.Data.Nodes.ConnectorId>(this.TargetConnectorId);
        }
        public override IEnumerable<NodeBase> GetNodes(GraphNode graph)
        {
            bool flag = this.TargetNode == null;
            IEnumerable<NodeBase> @result;
            if (flag)
            {
                @result = Enumerable.Empty<NodeBase>();
            }
            else
            {
                // The nodes linked to the target connector come first and the target node itself
                // is added last.
                IEnumerable<NodeBase> first = this.TargetNode.HasLinks<NodeAssembly.Data.Nodes.ConnectorId>(this.TargetConnectorId) ? from link in this.TargetNode.GetLinks<NodeAssembly.Data.Nodes.ConnectorId>(this.TargetConnectorId)
                                                                                                                                  select ConnectorExtensions2.ToNode(link) : Enumerable.Empty<NodeBase>();
                @result = first.Concat(new NodeBase[] {
                    this.TargetNode
                });
            }
            return @result;
        }
        protected TertiaryNode ExitData
        {
            get
            {
                // The node data holds the target node and the connector on it that receives the
                // value.
                return (TertiaryNode)this.Node.Data;
            }
        }
        protected ConnectorDefinition FirstDefinition
        {
            get
            {
                // The first connector definition is taken as the source connector; First throws
                // InvalidOperationException when there are no definitions.
                return this.Node.Definitions.First<ConnectorDefinition>();
            }
        }
        protected NodeAssembly.Data.Nodes.ConnectorId SourceConnectorId
        {
            get
            {
                return (NodeAssembly.Data.Nodes.ConnectorId)this.FirstDefinition.Id;
            }
        }
        protected ConnectorLink SourceLink
        {
            get
            {
                return this.Node.GetLink<NodeAssembly.Data.Nodes.ConnectorId>(this.SourceConnectorId);
            }
        }
        protected NodeBase TargetNode
        {
            get
            {
                return this.ExitData.Node;
            }
        }
        protected NodeAssembly.Data.Nodes.ConnectorId TargetConnectorId
        {
            get
            {
                return this.ExitData.Connector;
            }
        }
        // The names the exit behaviours give the two connectors.
        protected NodeAssembly.Data.Nodes.ConnectorId SourceConnector => this.SourceConnectorId;

        protected NodeAssembly.Data.Nodes.ConnectorId TargetConnector => this.TargetConnectorId;

        protected NodeBase SourceNode
        {
            get
            {
                return ConnectorExtensions2.ToNode(this.SourceLink);
            }
        }
        protected IMessageBus MessageBus
        {
            get
            {
                return ServiceLocator.Get<IMessageBus>();
            }
        }
        /// <summary>
        /// A message goes out only when the new value is a float that differs from the old one. For
        /// example, 2.5 then 2.5 sends nothing, and 2.5 then 3 sends old 2.5 and new 3. A non-float
        /// old value counts as a change and is reported as a null old value.
        /// </summary>
        private void PublishValueChange(object oldValue, object newValue)
        {
            bool flag = newValue is float;
            if (flag)
            {
                float num = (float)newValue;
                bool flag2 = oldValue is float;
                bool x;
                float? y;
                if (flag2)
                {
                    float? num2 = new float?((float)oldValue);
                    float num3 = num;
                    x = !(num2.GetValueOrDefault() == num3 & num2 != null);
                    y = num2;
                }
                else
                {
                    x = true;
                    y = default(float?);
                }
                bool flag3 = x;
                if (flag3)
                {
                    ConnectorBounds by = new ConnectorBounds(FloatSyncKind.Changed, this.TargetNode, this.TargetConnectorId, y, new float?(num));
                    this.MessageBus.Publish(by);
                }
            }
        }
        /// <summary>
        /// A missing link sets the state to Invalid.
        /// </summary>
        private void SyncStateFromSource()
        {
            this.Node.State = this.SourceLink != null ? this.SourceNode.State : NodeState.Invalid;
        }
    }
}

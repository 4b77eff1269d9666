/*
 * Keeps the primary output file name value of an export-settings node up to date after each state
 * update. When the node is linked, the name is built from the linked node and connector; otherwise
 * it is the instance caption. The node is left Changed when the name is non-empty and None when it
 * is empty. A FileNameChangedCommand is published only when the name differs from the value stored
 * before.
 */
using Core;
using Graph;

namespace TerrainNodes
{
    public sealed class OutputFileNameUpdater : ConnectorBehaviorBase
    {
        private readonly ActivatedNode<ExportSettings2> activatedNode;

        public OutputFileNameUpdater(ActivatedNode<ExportSettings2> node, NodeCallback callback)
            : base(node, callback)
        {
            activatedNode = node;
        }

        public override void UpdateState()
        {
            base.UpdateState();
            if (activatedNode.State == NodeState.None)
            {
                return;
            }
            // A missing or non-string stored value counts as the empty string, so a first
            // non-empty name is reported as a change from "".
            string oldValue = (activatedNode.GetValue<NodeAssembly.Data.Nodes.ConnectorId>(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputFileName) as string) ?? "";
            string primaryOutputFileName = ResolveOutputFileName(activatedNode.Instance);
            activatedNode.SetValue(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputFileName, primaryOutputFileName);
            activatedNode.State = HasFileName(primaryOutputFileName) ? NodeState.Changed : NodeState.None;
            if (primaryOutputFileName != oldValue)
            {
                MessageBus.Publish(new FileNameChangedCommand(OutputNameKind.FileNameChanged, activatedNode, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputFileName, oldValue, primaryOutputFileName));
            }
        }

        public string ResolveOutputFileName(ExportSettings2 settings)
        {
            if (activatedNode.IsLinked)
            {
                return base.BuildFileName(activatedNode.Instance.Node, activatedNode.Instance.Connector, settings.FileName);
            }
            return activatedNode.Instance.Caption;
        }

        public bool HasFileName(string value)
        {
            return value != "";
        }
    }
}

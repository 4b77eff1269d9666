/*
 * Renames a shape node and the connector it is linked to through its descriptor, as an undoable
 * action whose Redo repeats Execute. Each change is followed by three message bus notices: updated
 * and renamed for the node, then updated for the linked node.
 */
using NodeAssembly.Data.Nodes;
using Core;
using Graph;

namespace TerrainNodes
{
    public sealed class NodeRenameCommand : IAction
    {
        private readonly NodeBase node;
        private readonly string oldName;
        private readonly string newName;

        public NodeRenameCommand(NodeBase node, string newName, string oldName)
        {
            this.node = node;
            this.oldName = oldName;
            this.newName = newName;
        }

        public void Execute()
        {
            ((Shape)node).Name = newName;
            // The descriptor must be an IConnectorLink, because the direct cast in Link throws
            // InvalidCastException otherwise.
            Link.Node.GetConnector(Link.Connector).Name = newName;
            NotifyChanged();
        }

        public void Redo()
        {
            Execute();
        }

        /// <summary>
        /// Mirrors Execute with the old name and publishes the same three notices.
        /// </summary>
        public void Undo()
        {
            ((Shape)node).Name = oldName;
            Link.Node.GetConnector(Link.Connector).Name = oldName;
            NotifyChanged();
        }

        public string Description
        {
            get
            {
                return CommandStrings.ChangeNodeName;
            }
        }

        private void NotifyChanged()
        {
            Core.ServiceLocator.Resolve<IMessageBus>().Publish(new NodeCommand(CommandKind.NodeUpdated, node));
            Core.ServiceLocator.Resolve<IMessageBus>().Publish(new NodeCommand(CommandKind.NodeRenamed, node));
            Core.ServiceLocator.Resolve<IMessageBus>().Publish(new NodeCommand(CommandKind.NodeUpdated, Link.Node));
        }

        private IConnectorLink Link
        {
            get
            {
                return (IConnectorLink)(object)node.Descriptor;
            }
        }
    }
}

/*
 * Renames a component parameter node in three places: the editor title on its descriptor, the
 * shape's name, and the connector the editor links to. Execute and Undo apply the new or old name
 * the same way, and Redo repeats Execute. Each of them publishes updated and renamed notices for
 * the node and an updated notice for the linked node.
 */
using Core;
using Graph;

namespace TerrainNodes
{
    public sealed class ParameterRenameCommand : IAction
    {
        private readonly NodeBase node;
        private readonly string oldName;
        private readonly string newName;

        public ParameterRenameCommand(NodeBase node, string newName, string oldName)
        {
            this.node = node;
            this.oldName = oldName;
            this.newName = newName;
        }

        public void Execute()
        {
            // The descriptor must be both an INodeEditor and an IConnectorLink, because Editor is
            // cast to each in turn.
            Editor.Title = newName;
            ((Shape)node).Name = newName;
            ((IConnectorLink)Editor).Node.GetConnector(((IConnectorLink)Editor).Connector).Name = newName;
            NotifyChanged();
        }

        public void Redo()
        {
            Execute();
        }

        public void Undo()
        {
            Editor.Title = oldName;
            ((Shape)node).Name = oldName;
            ((IConnectorLink)Editor).Node.GetConnector(((IConnectorLink)Editor).Connector).Name = oldName;
            NotifyChanged();
        }

        public string Description
        {
            get
            {
                return CommandStrings.RenameComponentParameterNode;
            }
        }

        private void NotifyChanged()
        {
            Core.ServiceLocator.Resolve<IMessageBus>().Publish(new NodeCommand(CommandKind.NodeUpdated, node));
            Core.ServiceLocator.Resolve<IMessageBus>().Publish(new NodeCommand(CommandKind.NodeRenamed, node));
            Core.ServiceLocator.Resolve<IMessageBus>().Publish(new NodeCommand(CommandKind.NodeUpdated, ((IConnectorLink)Editor).Node));
        }

        /// <summary>
        /// These are direct casts, so a descriptor of another type throws InvalidCastException when
        /// the command runs rather than when it is built.
        /// </summary>
        private INodeEditor Editor
        {
            get
            {
                return (INodeEditor)(object)node.Descriptor;
            }
        }
    }
}

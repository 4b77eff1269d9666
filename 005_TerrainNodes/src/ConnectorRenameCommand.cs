/*
 * Renames a shape node and the matching connector definition in a component's entry model
 * together, as an undoable action whose Redo repeats Execute. The definition is found by comparing
 * each definition's Id with the connector taken from the node's descriptor, cast to
 * IConnectorLink.
 */
using NodeAssembly.Data.Nodes;
using Core;
using Graph;

namespace TerrainNodes
{
    public sealed class ConnectorRenameCommand : IAction
    {
        private readonly NodeBase node;
        private readonly ComponentEntryModel entryModel;
        private readonly string oldName;
        private readonly string newName;

        /// <summary>
        /// The arguments come in this order: the new name before the old one.
        /// </summary>
        public ConnectorRenameCommand(NodeBase node, ComponentEntryModel entryModel, string newName, string oldName)
        {
            this.node = node;
            this.entryModel = entryModel;
            this.oldName = oldName;
            this.newName = newName;
        }

        public void Execute()
        {
            ((Shape)node).Name = newName;
            ((NodeModel)entryModel).Connectors.Find(IsRenamedConnector).Name = newName;
        }

        public void Redo()
        {
            Execute();
        }

        public void Undo()
        {
            ((Shape)node).Name = oldName;
            ((NodeModel)entryModel).Connectors.Find(IsRestoredConnector).Name = oldName;
        }

        public string Description
        {
            get
            {
                return CommandStrings.ChangeNodeName;
            }
        }

        private IConnectorLink Link
        {
            get
            {
                return (IConnectorLink)(object)node.Descriptor;
            }
        }

        private bool IsRenamedConnector(ConnectorDefinition definition)
        {
            // Both predicates compare the same Id, so Undo finds the same definition that Execute
            // renamed.
            return definition.Id == (int)Link.Connector;
        }

        private bool IsRestoredConnector(ConnectorDefinition definition)
        {
            return definition.Id == (int)Link.Connector;
        }
    }
}

/*
 * An undoable rename of a node and of the connector its editor links to. Execute and Redo apply
 * the second editor's title, and Undo restores the first editor's title. Each step runs the base
 * step, sets both names, then publishes refreshes.
 */
using NodeAssembly.Data.Nodes;
using Core;
using Graph;

namespace TerrainNodes
{
    public sealed class ComponentParameterUpdater : ConnectorNodeBase
    {
        public ComponentParameterUpdater(NodeBase node, IGraphNode first, IGraphNode second)
          : base(node, first, second, true)
        {
        }

        public override void Redo()
        {
            base.Redo();
            ((Shape)base.node).Name = SecondEditor.Title;
            ((IConnectorLink)OwnerEditor).Node.GetConnector<ConnectorId>(((IConnectorLink)OwnerEditor).Connector).Name = SecondEditor.Title;
            // The refreshes go out only after both names are set, and they cover this node and the
            // node linked through the owner editor.
            NotifyChanged();
        }

        public override void Execute()
        {
            Redo();
        }

        public override void Undo()
        {
            base.Undo();
            ((Shape)base.node).Name = FirstEditor.Title;
            ((IConnectorLink)OwnerEditor).Node.GetConnector<ConnectorId>(((IConnectorLink)OwnerEditor).Connector).Name = FirstEditor.Title;
            NotifyChanged();
        }

        /// <summary>
        /// Returns null for every target, so this action gives no rebound copy of itself.
        /// </summary>
        public override IAction Rebind(object target) => null;

        public string UpdateComponentParameterKey => ComponentKeys.UpdateComponentParameterNode;

        public INodeEditor First => FirstEditor;

        public INodeEditor Second => SecondEditor;

        private void NotifyChanged()
        {
            ServiceLocator.Get<IMessageBus>().Publish((ICommand)new NodeCommand(CommandKind.Refresh, (GraphNode)base.node));
            ServiceLocator.Get<IMessageBus>().Publish((ICommand)new NodeCommand(CommandKind.Refresh, (GraphNode)((IConnectorLink)OwnerEditor).Node));
        }

        private INodeEditor FirstEditor => (INodeEditor)base.firstNode;

        private INodeEditor SecondEditor => (INodeEditor)base.secondNode;

        /// <summary>
        /// Redo, Undo and NotifyChanged cast this same editor to IConnectorLink, so it must
        /// implement both interfaces.
        /// </summary>
        private INodeEditor OwnerEditor => (INodeEditor)base.node.Editor;
    }
}

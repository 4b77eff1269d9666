using Core;
using Graph;

namespace TerrainNodes
{
    public abstract class ConditionalNode : ComponentEntryNode
    {
        public ConditionalNode(NodeBase node, NodeCallback callback) : base(node, callback) {}
        public override void Apply()
        {
            // State follows the source only when the input is linked and a stored value exists.
            // Otherwise it is marked Changed.
            this.Node.State = (((BaseNode)this.Node).IsInputConnected && this.HasStoredValue) ? this.SourceNode.State : NodeState.Changed;
        }
        public override void Restore() {}
        public override ITask CreateTask()
        {
            return new JobBase.ExportStatusCommand(this.Node);
        }
        public override ITask CreateFallbackTask()
        {
            return new JobBase.ExportStatusCommand(this.Node);
        }
        public override IDescribedCommand CreateBinding(IGraphNode data, bool undoable = true)
        {
            INodeEditor newEditor = (INodeEditor)data;
            INodeEditor storedEditor = (INodeEditor)this.storedData;
            // The command goes from the stored editor to the new data.
            return new ComponentParameterUpdater(this.Node, storedEditor, newEditor);
        }
        public override IDescribedCommand CreateBindingFromOwner()
        {
            INodeEditor currentEditor = (INodeEditor)this.Node.Data;
            INodeEditor storedEditor = (INodeEditor)this.storedData;
            // This runs in the opposite direction to CreateBinding, from the current data to the
            // stored editor.
            return new ComponentParameterUpdater(this.Node, currentEditor, storedEditor);
        }
        public override void CopyFrom(NodeBase source)
        {
            base.CopyFrom(source);
            // After a copy, the editor title is reset to this node's own name.
            this.Editor.Title = ((BaseNode)this.Node).Name;
        }
        private INodeEditor Editor
        {
            get
            {
                return (INodeEditor)this.Node.Data;
            }
        }
    }
}

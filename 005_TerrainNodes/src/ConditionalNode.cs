/*
 * Base for entry nodes whose state follows the source only while an input is connected and a
 * stored value exists; otherwise the state is Changed. Both task kinds export the node's status.
 * Parameter commands are ComponentParameterUpdater objects that go between the stored data and the
 * new or current data.
 */
using Core;
using Graph;

namespace TerrainNodes
{
    public abstract class ConditionalNode : ComponentEntryNode
    {
        public ConditionalNode(NodeBase node, NodeCallback callback) : base(node, callback) {}
        public override void UpdateState()
        {
            // The state is Changed when no input is connected or when there is no stored value.
            this.Node.State = (this.Node.IsInputConnected && this.HasStoredValue) ? this.SourceNode.State : NodeState.Changed;
        }
        public override void UpdateGridSettings() {}
        public override ITask CreateExportTask()
        {
            return new JobBase.ExportStatusCommand(this.Node);
        }
        public override ITask CreateLiveTask()
        {
            return new JobBase.ExportStatusCommand(this.Node);
        }
        public override IDescribedCommand CreateParameterCommand(IGraphNode data, bool undoable = true)
        {
            INodeEditor newEditor = (INodeEditor)data;
            INodeEditor storedEditor = (INodeEditor)this.storedData;
            // The update goes from the stored editor to the new data.
            return new ComponentParameterUpdater(this.Node, storedEditor, newEditor);
        }
        public override IDescribedCommand CreateBindingFromOwner()
        {
            INodeEditor currentEditor = (INodeEditor)this.Node.Data;
            INodeEditor storedEditor = (INodeEditor)this.storedData;
            // The arguments run the opposite way to CreateParameterCommand: from the current data
            // back to the stored editor.
            return new ComponentParameterUpdater(this.Node, currentEditor, storedEditor);
        }
        public override void CopyInputSettings(NodeBase source)
        {
            base.CopyInputSettings(source);
            // The title is taken from the node's Name, which is read through a cast to Shape.
            this.Editor.Title = ((Shape)this.Node).Name;
        }
        /// <summary>
        /// The file name linked to the component node's connector, or fileName where none is
        /// linked.
        /// </summary>
        protected string BuildFileName(NodeBase host, NodeAssembly.Data.Nodes.ConnectorId connector, string fileName)
        {
            // A linked value that is not a string also gives fileName.
            return host.GetValue(connector) as string ?? fileName;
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

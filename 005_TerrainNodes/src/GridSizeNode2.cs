using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Graph;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
    /// <summary>
    /// Node whose grid width, grid height and cell size connectors edit the settings of its grid input.
    /// </summary>
    public sealed class GridSizeNode2 : MultiInputNode
    {

        /// <summary>
        /// Only these three connectors are sent to the grid input; every other connector uses the
        /// base handling.
        /// </summary>
        private readonly HashSet<ConnectorId> _GridParameterId = new HashSet<ConnectorId> { ConnectorId.GridWidth, ConnectorId.GridHeight, ConnectorId.GridCellSize };
        private IGridCell GridCell { get { return (IGridCell)this.GridNode.NodeData; } }
        /// <summary>
        /// Throws if no input holds an IGridCell, so the node needs a grid input from its creation
        /// on.
        /// </summary>
        private NodeBase GridNode { get { return AllInputs.First(x => x.NodeData is IGridCell); } }
        public GridSizeNode2(NodeBase node, NodeCallback callback) : base(node, callback)
        {

            // Runs in the constructor, so a missing grid input fails when the node is created.
            this.GridCell.Node = base.Node;
            if (GridCell.IsVisible)
            {
                this.IsCachingEnabled = false;
            }
        }

        /// <summary>
        /// Grid parameters are handled by this node; other connectors are passed to the base class.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="editor">The editor of the connector.</param>
        public override void SetSingleInput(NodeBase node, INodeEditor editor)
        {
            if (_GridParameterId.Contains(editor.Connector))
            {
                this.OnParameterChanged(editor);
            }
            else
            {
                base.SetSingleInput(node, editor);
            }
        }
        /// <summary>
        /// Returns a command that edits the grid input when a grid width, grid height or cell size value is changed.
        /// Otherwise, the base class method is invoked.
        /// </summary>
        /// <param name="target">The entity you will be editing.</param>
        /// <param name="useCopy">Passed on to the created command.</param>
        public override IDescribedCommand CreateParameterCommand(IGraphNode target, bool useCopy = true)
        {
            if (target is FloatRangeSetting _connectorOfValue && _GridParameterId.Contains(_connectorOfValue.Connector))
            {
                NodeBase _global = this.GridNode;
                // It ensures compatibility with the type of global node and method.
                IGridCell _entity = (IGridCell)Activator.CreateInstance(_global.NodeData.GetType());
                ((ICopyable)_entity).CopyFrom((ICopyable)_global.NodeData);
                // Row and Column cut the float down to an int, so 12.9 becomes 12.
                float _val = (float)_connectorOfValue.Value;
                switch (_connectorOfValue.Connector)
                {
                    case ConnectorId.GridHeight:
                        _entity.Row = (int)_val;
                        break;
                    case ConnectorId.GridWidth:
                        _entity.Column = (int)_val;
                        break;
                    case ConnectorId.GridCellSize:
                        _entity.Weight = _val;
                        break;
                }
                // The edit goes to the grid input, not to this node, so undo restores the grid's
                // settings.
                return new GridOverrideValue(_global, _global.NodeData, _entity, useCopy);
            }
            return base.CreateParameterCommand(target, useCopy);
        }

        public override void UpdateState()
        {
            base.UpdateState();
            UpdateGridSettings();
        }

        public override IEnumerable<NodeBase> GetNodes(GraphNode node)
        {
            if (base.Node.InputLinks.Any(_data => _data.Edge == node))
            {
                NodeBase[] _ports = base.GetNodes(node).ToArray();
                // When the base finds no inputs for a node that is wired here, the grid input is
                // returned instead.
                if (_ports.Length != 0)
                {
                    return _ports;
                }
                else
                {
                    return new NodeBase[] { GridNode };
                }
            }
            else
            {
                return base.GetNodes(node);
            }

        }


    }
}

/*
 * Builds the node types of the calculation category. Each public Create method assembles connector
 * definitions and turns them into a node model through the inherited builder helpers. It returns a
 * descriptor, holding the delegates that create and clone graph nodes, paired with a binding whose
 * delegate builds the editor for a node with the caller's callback captured. The private
 * graph-node helpers run only when those delegates are invoked later, not while the Create methods
 * run. The four arithmetic nodes share one connector layout, one settings type and one editor
 * class, and differ only in model id, display name and the operator stamped into a new node.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NodeAssembly.Data.Nodes;

using Core;
using Graph;


namespace TerrainNodes
{
    /// <summary>
    /// Holds no state of its own; every public method builds a fresh connector list and model on
    /// each call, so calling one twice yields two independent models.
    /// </summary>
    public sealed class CalculationNodeFactory : NodeFactory
    {
        public CalculationNodeFactory()
        {
        }

        /// <summary>
        /// Looked up through GetNodeModel on every access rather than cached, so each Create method
        /// fetches the calculation category once when it builds its model.
        /// </summary>
        private NodeCategory Category
        {
            get
            {
                return this.GetNodeModel(NodeModelCategoryId.Calculation);
            }
        }

        /// <summary>
        /// The formula node has one input and one output, both flagged Dynamic, with names
        /// formatted from the numbered patterns at index 1. Their ids 8001 and 8011 are the same
        /// ids the operator layout uses for its first input and its result.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateFormulaNode(NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = new List<ConnectorDefinition>
            {
                new ConnectorDefinition(string.Format(ConnectorNames.InputN, 1), 8001, ConnectorDirection.Input, 4, new Point2(), ConnectorFlags.Dynamic),
                new ConnectorDefinition(string.Format(ConnectorNames.OutputN, 1), 8011, ConnectorDirection.Output, 4, new Point2(), ConnectorFlags.Dynamic)
            };
            NodeModel model = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.Formula,  ColorNodeDisplayNames.Formula, default(Color), connectors);
            // Unlike the other nodes here, both delegates are formula-specific. A new node is
            // seeded with one empty item, and a clone rebuilds its connectors from the source
            // node.
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(type => this.CreateFormulaGraphNode((NodeModel)type)), new CloneNodeHandler(this.CloneFormulaGraphNode));
            // The editor receives the node through `as`, so a node of any other type reaches the
            // FormulaNode constructor as null instead of failing at this line.
            BindingCallback createEditor = (NodeBase node) => new FormulaNode(node as ActivatedNode<StringListData>, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// A parameter node has a single output and no inputs, so it goes through the
        /// single-connector builder rather than the list-based one; its data lives in a
        /// NumericRange.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateParameterNode(NodeCallback callback)
        {
            ConnectorDefinition connector = new ConnectorDefinition(ConnectorNames.Parameter, 8011, ConnectorDirection.Output, 4, new Point2(), ConnectorFlags.None);
            NodeModel model = this.CreateParameterNodeWithConnector<NodeModelId>(this.Category, NodeModelId.Parameter, ColorNodeDisplayNames.Parameter, default(Color), connector);
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(this.WrapParameterNode<NumericRange>), new CloneNodeHandler(this.CloneNodeWrapper<NumericRange>));
            BindingCallback createEditor = (NodeBase node) => new ParameterEditor(node as ActivatedNode<NumericRange>, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Identical in shape to the parameter node; only the connector name, model id, display
        /// name, and data type ConstantValue differ.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateConstantNode(NodeCallback callback)
        {
            ConnectorDefinition connector = new ConnectorDefinition(ConnectorNames.Constant, 8011, ConnectorDirection.Output, 4, new Point2(), ConnectorFlags.None);
            NodeModel model = this.CreateParameterNodeWithConnector<NodeModelId>(this.Category, NodeModelId.Constant, ColorNodeDisplayNames.Constant, default(Color), connector);
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(this.WrapParameterNode<ConstantValue>), new CloneNodeHandler(this.CloneNodeWrapper<ConstantValue>));
            BindingCallback createEditor = (NodeBase node) => new ConstantEditor(node as ActivatedNode<ConstantValue>, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Creating a plus node sets OperatorKind.Plus on the new node, while cloning goes through
        /// the generic CloneNodeWrapper. All four arithmetic editors are BinaryOperatorNode, so
        /// they can tell the nodes apart only through the node's OperatorSettings.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreatePlusNode(NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = this.CreateOperatorConnectors();
            NodeModel model = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.PlusOperator, ColorNodeDisplayNames.Plus, default(Color), connectors);
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(type => CalculationNodeFactory.CreatePlusGraphNode((NodeModel)type)), new CloneNodeHandler(this.CloneNodeWrapper<OperatorSettings>));
            BindingCallback createEditor = (NodeBase node) => new BinaryOperatorNode(node as ActivatedNode<OperatorSettings>, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Same as the plus node except the model id, display name and the creator, which stamps
        /// OperatorKind.Minus.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateMinusNode(NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = this.CreateOperatorConnectors();
            NodeModel model = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.MinusOperator, ColorNodeDisplayNames.Minus, default(Color), connectors);
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(type => CalculationNodeFactory.CreateMinusGraphNode((NodeModel)type)), new CloneNodeHandler(this.CloneNodeWrapper<OperatorSettings>));
            BindingCallback createEditor = (NodeBase node) => new BinaryOperatorNode(node as ActivatedNode<OperatorSettings>, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Same as the plus node except the model id, display name and the creator, which stamps
        /// OperatorKind.Multiply.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateMultiplyNode(NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = this.CreateOperatorConnectors();
            NodeModel model = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.MultiplyOperator, ColorNodeDisplayNames.Multiply, default(Color), connectors);
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(type => CalculationNodeFactory.CreateMultiplyGraphNode((NodeModel)type)), new CloneNodeHandler(this.CloneNodeWrapper<OperatorSettings>));
            BindingCallback createEditor = (NodeBase node) => new BinaryOperatorNode(node as ActivatedNode<OperatorSettings>, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Same as the plus node except the model id, display name and the creator, which stamps
        /// OperatorKind.Divide.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateDivideNode(NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = this.CreateOperatorConnectors();
            NodeModel model = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.DivideOperator, ColorNodeDisplayNames.Divide, default(Color), connectors);
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(type => CalculationNodeFactory.CreateDivideGraphNode((NodeModel)type)), new CloneNodeHandler(this.CloneNodeWrapper<OperatorSettings>));
            BindingCallback createEditor = (NodeBase node) => new BinaryOperatorNode(node as ActivatedNode<OperatorSettings>, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// The grid size node takes one input (id 9001, width 6) and exposes five outputs with
        /// consecutive ids 7078 to 7082. Its data type is EmptyListener, and its editor receives
        /// the node without any cast.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateGridSizeNode(NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = new List<ConnectorDefinition>
            {
                new ConnectorDefinition(ConnectorNames.InputGrid, 9001, ConnectorDirection.Input, 6, new Point2(), ConnectorFlags.None),
                new ConnectorDefinition(ConnectorNames.WidthInVertices, 7078, ConnectorDirection.Output, 4, new Point2(), ConnectorFlags.None),
                new ConnectorDefinition(ConnectorNames.HeightInVertices, 7079, ConnectorDirection.Output, 4, new Point2(), ConnectorFlags.None),
                new ConnectorDefinition(ConnectorNames.QuadSize, 7080, ConnectorDirection.Output, 4, new Point2(), ConnectorFlags.None),
                new ConnectorDefinition(ConnectorNames.WidthInMeters, 7081, ConnectorDirection.Output, 4, new Point2(), ConnectorFlags.None),
                new ConnectorDefinition(ConnectorNames.HeightInMeters, 7082, ConnectorDirection.Output, 4, new Point2(), ConnectorFlags.None)
            };
            NodeModel model = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.GridSize, ColorNodeDisplayNames.GridSize, default(Color), connectors);
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(this.WrapParameterNode<EmptyListener>), new CloneNodeHandler(this.CloneNodeWrapper<EmptyListener>));
            BindingCallback createEditor = (NodeBase node) => new GridSizeEditor(node, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// The file name node has a single output of width 8 and no inputs.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateFileNameNode(NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = new List<ConnectorDefinition>
            {
                new ConnectorDefinition(ConnectorNames.FileName, 13001, ConnectorDirection.Output, 8, new Point2(), ConnectorFlags.None)
            };
            NodeModel model = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.FileName,  ColorNodeDisplayNames.FileName, default(Color), connectors);
            // The flag is set on the model instance that both the descriptor and the binding below
            // hold, so both see the model as inactive.
            model.IsActive = false;
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(this.WrapParameterNode<FileSettings>), new CloneNodeHandler(this.CloneNodeWrapper<FileSettings>));
            // A direct cast is used here instead of `as`, so a node of another type throws
            // InvalidCastException when the editor is created rather than passing null.
            BindingCallback createEditor = (NodeBase node) => new OutputFileNameNode((ActivatedNode<FileSettings>)(object)node, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// A new list is built on every call, so no two operator models share ConnectorDefinition
        /// objects. The layout is two inputs with ids 8001 and 8002, followed by one output with id
        /// 8011.
        /// </summary>
        private List<ConnectorDefinition> CreateOperatorConnectors()
        {
            return new List<ConnectorDefinition>
            {
                new ConnectorDefinition(ConnectorNames.FirstInputValue, 8001, ConnectorDirection.Input, 4, new Point2(), ConnectorFlags.None),
                new ConnectorDefinition(ConnectorNames.SecondInputValue, 8002, ConnectorDirection.Input, 4, new Point2(), ConnectorFlags.None),
                new ConnectorDefinition(ConnectorNames.Result, 8011, ConnectorDirection.Output, 4, new Point2(), ConnectorFlags.None)
            };
        }

        /// <summary>
        /// A freshly created formula starts with exactly one empty string in its Items list rather
        /// than with no items.
        /// </summary>
        private GraphNode CreateFormulaGraphNode(NodeModel model)
        {
            ActivatedNode<StringListData> node = this.WrapParameterNode<StringListData>(model);
            node.Instance.Items.Add("");
            return node;
        }

        /// <summary>
        /// The clone is produced in three steps. The wrapper copy is taken first, then Clear runs,
        /// then a new ConnectorDefinition is made from each connector of the source through the
        /// copy constructor, so the clone shares no connector objects with the source.
        /// </summary>
        private GraphNode CloneFormulaGraphNode(GraphNode source)
        {
            ActivatedNode<StringListData> node = this.CloneNodeWrapper<StringListData>(source);
            // Clear runs before the copies are added, so whatever it resets cannot remove the
            // connectors appended by the loop that follows.
            node.Clear();
            foreach (ConnectorDefinition connector in source.AllNodes)
            {
                node.AddConnector(new ConnectorDefinition(connector));
            }
            // The editor is built with a null callback only to call ApplyValues on the cloned
            // node; the FormulaNode object itself is discarded once the method returns.
            FormulaNode formula = new FormulaNode(node, null);
            formula.ApplyValues();
            return node;
        }

        /// <summary>
        /// The nested `Instance = { ... }` initializer assigns Operator on the Instance object the
        /// constructor already produced; it does not create a new one. A null Instance after
        /// construction would throw NullReferenceException.
        /// </summary>
        private static GraphNode CreatePlusGraphNode(NodeModel model)
        {
            return new ActivatedNode<OperatorSettings>(model)
            {
                Instance = 
                {
                    Operator = OperatorKind.Plus
                }
            };
        }

        /// <summary>
        /// Same construction as the plus node, with OperatorKind.Minus written into the existing
        /// Instance.
        /// </summary>
        private static GraphNode CreateMinusGraphNode(NodeModel model)
        {
            return new ActivatedNode<OperatorSettings>(model)
            {
                Instance = 
                {
                    Operator = OperatorKind.Minus
                }
            };
        }

        /// <summary>
        /// Same construction as the plus node, with OperatorKind.Multiply written into the existing
        /// Instance.
        /// </summary>
        private static GraphNode CreateMultiplyGraphNode(NodeModel model)
        {
            return new ActivatedNode<OperatorSettings>(model)
            {
                Instance = 
                {
                    Operator = OperatorKind.Multiply
                }
            };
        }

        /// <summary>
        /// Same construction as the plus node, with OperatorKind.Divide written into the existing
        /// Instance.
        /// </summary>
        private static GraphNode CreateDivideGraphNode(NodeModel model)
        {
            return new ActivatedNode<OperatorSettings>(model)
            {
                Instance = 
                {
                    Operator = OperatorKind.Divide
                }
            };
        }
    }
}

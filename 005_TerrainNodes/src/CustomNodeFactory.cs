/*
 * Builds the node types offered in the custom-node category of a terrain graph editor. Each public
 * method returns a pair: a NodeDescriptor, which holds a model plus delegates that create and
 * clone graph nodes, and a NodeBinding, which wraps a node with the caller's optional callback.
 * Entry and exit nodes share one interface model shape with a single connector. Manipulator
 * parameters share one builder that captures range and default settings in a closure. Custom nodes
 * made from a ColorNode copy the visible connectors of the inner interface cell onto the outer
 * one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core;
using Graph;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
  /// <summary>
  /// Stateless except for the factory stored by CreateBaseCustomNode; every other call only reads
  /// the category through Category.
  /// </summary>
  public sealed class CustomNodeFactory : NodeBuilderBase
  {
    /// <summary>
    /// Pairs an existing ColorNode with CreateCustomNode and CloneCustomNode, so graph nodes built
    /// later from this descriptor go through the connector-copying path below.
    /// </summary>
    public Tuple<NodeDescriptor, NodeBinding> CreateBaseCustomNode(
      ColorNode colorNode,
      App.Diagram.NodeFactory nodeFactory,
      NodeCallback callback = null)
    {
      // The factory is kept on the builder itself, so each call replaces whatever an earlier call
      // stored.
      innerFactory = nodeFactory;
      NodeDescriptor descriptor = new NodeDescriptor((NodeModel) colorNode, new ConnectorCreator(this.CreateCustomNode), new CloneNodeHandler(this.CloneCustomNode));
      // The lambda captures callback, so each wrapper built later gets the same callback,
      // including null when none was passed.
      BindingCallback bindingCallback = new BindingCallback(node => new GridSizeNode2(node, callback));
      NodeBinding binding = new NodeBinding(colorNode, bindingCallback);
      return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
    }

    /// <summary>
    /// Creates a script node with no connectors of its own; its instances start with the script
    /// template set in CreateGpuScriptNodeInstance.
    /// </summary>
    public Tuple<NodeDescriptor, NodeBinding> CreateGpuScriptNode(NodeCallback callback = null)
    {
      NodeModel nodeModel = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.CustomNodeGpuScriptNode, ColorNodeDisplayNames.CustomNodeGpuScriptNode, default(Color), new List<ConnectorDefinition>());
      // Creation and cloning both use NeighborhoodScriptNode, so a clone wraps the same instance
      // type as a fresh node.
      NodeDescriptor descriptor = new NodeDescriptor(nodeModel, new ConnectorCreator(this.CreateGpuScriptNodeInstance), new CloneNodeHandler(this.CloneNodeWrapper<NeighborhoodScriptNode>));
      BindingCallback bindingCallback = new BindingCallback(node => new ComputeShaderNode(node, callback));
      NodeBinding binding = new NodeBinding(nodeModel, bindingCallback);
      return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
    }

    /// <summary>
    /// Same shape as the GPU script node, but wraps ScriptNode and starts from the Python template.
    /// </summary>
    public Tuple<NodeDescriptor, NodeBinding> CreatePythonScriptNode(NodeCallback callback = null)
    {
      NodeModel nodeModel = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.CustomNodePythonScriptNode, ColorNodeDisplayNames.CustomNodePythonScriptNode, default(Color), new List<ConnectorDefinition>());
      // The Python script model is the only model in this class that sets this flag.
      nodeModel.Boolean_1 = true;
      NodeDescriptor descriptor = new NodeDescriptor(nodeModel, new ConnectorCreator(this.CreatePythonScriptNodeInstance), new CloneNodeHandler(this.CloneNodeWrapper<ScriptNode>));
      BindingCallback bindingCallback = new BindingCallback(node => new PythonGridNode(node, callback));
      NodeBinding binding = new NodeBinding(nodeModel, bindingCallback);
      return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
    }

    /// <summary>
    /// Entry nodes expose one output connector, because they feed a value into the inner graph;
    /// exits below expose one input connector instead.
    /// </summary>
    public Tuple<NodeDescriptor, NodeBinding> CreateTerrainInputEntry(NodeCallback callback = null)
    {
      ConnectorDefinition connector = this.CreateOutputConnector(ConnectorNames.CustomNodeTerrainInput, ConnectorId.PrimaryOutputTerrain, ConnectorKind.Terrain);
      NodeModel nodeModel = this.CreateInterfaceNodeModel(NodeModelId.CustomNodeTerrainEntry, ColorNodeDisplayNames.CustomNodeTerrainInput, connector);
      return this.CreateEntryDescriptor(nodeModel, callback);
    }

    public Tuple<NodeDescriptor, NodeBinding> CreateMaskInputEntry(NodeCallback callback = null)
    {
      ConnectorDefinition connector = this.CreateOutputConnector(ConnectorNames.CustomNodeMaskInput, ConnectorId.PrimaryOutputMask, ConnectorKind.Mask);
      NodeModel nodeModel = this.CreateInterfaceNodeModel(NodeModelId.CustomNodeMaskEntry, ColorNodeDisplayNames.CustomNodeMaskInput, connector);
      return this.CreateEntryDescriptor(nodeModel, callback);
    }

    public Tuple<NodeDescriptor, NodeBinding> CreateFileNameInputEntry(NodeCallback callback = null)
    {
      // The file name entry works like the terrain and mask entries; only the connector id and
      // kind differ.
      ConnectorDefinition connector = this.CreateOutputConnector(ConnectorNames.CustomNodeFileNameInput, ConnectorId.PrimaryOutputFileName, ConnectorKind.FileName);
      NodeModel nodeModel = this.CreateInterfaceNodeModel(NodeModelId.CustomNodeFileNameEntry, ColorNodeDisplayNames.CustomNodeFileNameInput, connector);
      return this.CreateEntryDescriptor(nodeModel, callback);
    }

    public Tuple<NodeDescriptor, NodeBinding> CreateTerrainOutputExit(NodeCallback callback = null)
    {
      ConnectorDefinition connector = this.CreateInputConnector(ConnectorNames.CustomNodeTerrainOutput, ConnectorId.PrimaryInputTerrain, ConnectorKind.Terrain);
      NodeModel nodeModel = this.CreateInterfaceNodeModel(NodeModelId.CustomNodeTerrainExit, ColorNodeDisplayNames.CustomNodeTerrainOutput, connector);
      return this.CreateExitDescriptor(nodeModel, callback);
    }

    public Tuple<NodeDescriptor, NodeBinding> CreateMaskOutputExit(NodeCallback callback = null)
    {
      ConnectorDefinition connector = this.CreateInputConnector(ConnectorNames.CustomNodeMaskOutput, ConnectorId.PrimaryInputMask, ConnectorKind.Mask);
      NodeModel nodeModel = this.CreateInterfaceNodeModel(NodeModelId.CustomNodeMaskExit, ColorNodeDisplayNames.CustomNodeMaskOutput, connector);
      return this.CreateExitDescriptor(nodeModel, callback);
    }

    /// <summary>
    /// Unlike the other exits, the float exit uses InputFloatValue0 rather than a primary input id.
    /// </summary>
    public Tuple<NodeDescriptor, NodeBinding> CreateFloatOutputExit(NodeCallback callback = null)
    {
      ConnectorDefinition connector = this.CreateInputConnector(ConnectorNames.CustomNodeFloatOutput, ConnectorId.InputFloatValue0, ConnectorKind.Float);
      NodeModel nodeModel = this.CreateInterfaceNodeModel(NodeModelId.CustomNodeFloatExit, ColorNodeDisplayNames.CustomNodeFloatOutput, connector);
      return this.CreateExitDescriptor(nodeModel, callback);
    }

    public Tuple<NodeDescriptor, NodeBinding> CreateFileNameOutputExit(NodeCallback callback = null)
    {
      ConnectorDefinition connector = this.CreateInputConnector(ConnectorNames.CustomNodeFileNameOutput, ConnectorId.PrimaryInputFileName, ConnectorKind.FileName);
      NodeModel nodeModel = this.CreateInterfaceNodeModel(NodeModelId.CustomNodeFileNameExit, ColorNodeDisplayNames.CustomNodeFileNameOutput, connector);
      return this.CreateExitDescriptor(nodeModel, callback);
    }

    /// <summary>
    /// Float, enum and bool parameters all expose a single Float-kind output on OutputFloatValue0;
    /// they differ only in the wrapper type and the generic type handed to method_33.
    /// </summary>
    public Tuple<NodeDescriptor, NodeBinding> CreateFloatParameter(NodeCallback callback = null)
    {

      List<ConnectorDefinition> list = new List<ConnectorDefinition>() {
        this.CreateConnector(ConnectorNames.CustomNodeFloatParameter, ConnectorId.OutputFloatValue0, ConnectorDirection.Output, ConnectorKind.Float)
      };
      BindingCallback customNodeScriptCreator = new BindingCallback(node => new NamedInputNode(node, callback));
      // The binding callback is built here, and the raw callback is also passed on to method_33
      // together with the category.
      return this.method_33<FractalNode>(NodeModelId.CustomNodeFloatParameter, ColorNodeDisplayNames.CustomNodeFloatParameter, list, customNodeScriptCreator, callback, this.Category);
    }

    /// <summary>
    /// Translation X allows values from -2 to 2, shown with 2 decimal places, and starts at 0.
    /// </summary>
    public Tuple<NodeDescriptor, NodeBinding> CreateTranslationXManipulator(NodeCallback callback = null) => this.CreateManipulatorParameter(NodeModelId.CustomNodeTranslationXManipulatorParameter, ColorNodeDisplayNames.CustomNodeTranslationXManipulatorParameter, ConnectorNames.CustomNodeTranslationXManipulatorParameter, ManipulatorKind.TranslateX, -2f, 2f, 2, 0.0f, callback);

    public Tuple<NodeDescriptor, NodeBinding> CreateTranslationYManipulator(NodeCallback callback = null) => this.CreateManipulatorParameter(NodeModelId.CustomNodeTranslationYManipulatorParameter, ColorNodeDisplayNames.CustomNodeTranslationYManipulatorParameter, ConnectorNames.CustomNodeTranslationYManipulatorParameter, ManipulatorKind.TranslateY, -2f, 2f, 2, 0.0f, callback);

    /// <summary>
    /// Scale factors run from 0.2 to 5 and start at 1, which leaves the terrain at its original
    /// scale by default.
    /// </summary>
    public Tuple<NodeDescriptor, NodeBinding> CreateScaleXManipulator(NodeCallback callback = null) => this.CreateManipulatorParameter(NodeModelId.CustomNodeScaleXManipulatorParameter, ColorNodeDisplayNames.CustomNodeScaleXManipulatorParameter, ConnectorNames.CustomNodeScaleXManipulatorParameter, ManipulatorKind.ScaleX, 0.2f, 5f, 2, 1f, callback);

    public Tuple<NodeDescriptor, NodeBinding> CreateScaleYManipulator(NodeCallback callback = null) => this.CreateManipulatorParameter(NodeModelId.CustomNodeScaleYManipulatorParameter, ColorNodeDisplayNames.CustomNodeScaleYManipulatorParameter, ConnectorNames.CustomNodeScaleYManipulatorParameter, ManipulatorKind.ScaleY, 0.2f, 5f, 2, 1f, callback);

    /// <summary>
    /// Rotation uses 0 decimal places, so its values are whole numbers from -180 to 180, starting
    /// at 0.
    /// </summary>
    public Tuple<NodeDescriptor, NodeBinding> CreateRotationManipulator(NodeCallback callback = null) => this.CreateManipulatorParameter(NodeModelId.CustomNodeRotationManipulatorParameter, ColorNodeDisplayNames.CustomNodeRotationManipulatorParameter, ConnectorNames.CustomNodeRotationManipulatorParameter, ManipulatorKind.Rotate, -180f, 180f, 0, 0.0f, callback);

    /// <summary>
    /// The enum parameter still declares a Float-kind connector, so its value leaves the node as a
    /// float.
    /// </summary>
    public Tuple<NodeDescriptor, NodeBinding> CreateEnumParameter(NodeCallback callback = null)
    {

      List<ConnectorDefinition> list = new List<ConnectorDefinition>() {
        this.CreateConnector(ConnectorNames.CustomNodeEnumParameter, ConnectorId.OutputFloatValue0, ConnectorDirection.Output, ConnectorKind.Float)
      };
      BindingCallback customNodeScriptCreator = new BindingCallback(node => new NamedOutputNode(node, callback));
      return this.method_33<SmoothingNode2>(NodeModelId.CustomNodeEnumParameter, ColorNodeDisplayNames.CustomNodeEnumParameter, list, customNodeScriptCreator, callback, this.Category);
    }

    /// <summary>
    /// The bool parameter also outputs a Float-kind connector on OutputFloatValue0, like the float
    /// and enum parameters.
    /// </summary>
    public Tuple<NodeDescriptor, NodeBinding> CreateBoolParameter(NodeCallback callback = null)
    {

      List<ConnectorDefinition> list = new List<ConnectorDefinition>() {
        this.CreateConnector(ConnectorNames.CustomNodeBoolParameter, ConnectorId.OutputFloatValue0, ConnectorDirection.Output, ConnectorKind.Float)
      };
      BindingCallback customNodeScriptCreator = new BindingCallback(node => new NamedParameterNode(node, callback));
      return this.method_33<ErosionNode>(NodeModelId.CustomNodeBoolParameter, ColorNodeDisplayNames.CustomNodeBoolParameter, list, customNodeScriptCreator, callback, this.Category);
    }

    /// <summary>
    /// Clones by building a fresh node from the source model, then copying Label and Title; both
    /// nodes must cast to Shape, or the cast throws InvalidCastException.
    /// </summary>
    private GraphNode CloneCustomNode(GraphNode source)
    {
      // Going through CreateCustomNode gives the clone its own event subscriptions and copied
      // connectors instead of sharing the source's.
      GraphNode clone = this.CreateCustomNode(source.Model);
      this.method_27(clone, source);
      ((Shape) clone).Label = ((Shape) source).Label;
      ((Shape) clone).Title = ((Shape) source).Title;
      return clone;
    }

    /// <summary>
    /// The model must be a ColorNode; any other model type throws InvalidCastException at the first
    /// cast.
    /// </summary>
    private GraphNode CreateCustomNode(App.Diagram.NodeBase nodeModel)
    {
      ColorNode colorNode = (ColorNode) nodeModel;
      ActivatedNode<EmptyReferenceMapper> activatedNode = new ActivatedNode<EmptyReferenceMapper>((ComponentEntryModel) colorNode);
      // Both state events are wired before the graph steps run, so the new node already has its
      // handlers when it is returned.
      activatedNode.StateLoading += new Action<NodeBase, DataWriter>(this.method_28);
      activatedNode.StateSaving += new Action<NodeBase, DataReader>(this.method_29);
      // The four graph steps all write into the activated node's binding graph and read from the
      // model's graph; connectors are copied after method_30 and before method_31 and method_32.
      this.method_30(activatedNode.Binding.Graph, ((ComponentEntryModel) colorNode).Graph, activatedNode.Instance);
      this.CopyInterfaceConnectors(activatedNode.Binding.Graph, ((ComponentEntryModel) colorNode).Graph);
      this.method_31(activatedNode.Binding.Graph, ((ComponentEntryModel) colorNode).Graph, activatedNode.Instance);
      this.method_32(activatedNode.Binding.Graph);
      return (GraphNode) activatedNode;
    }

    /// <summary>
    /// Finds the first node whose NodeData is an IGridCell in each container and appends copies of
    /// the source node's visible connectors to the target node.
    /// </summary>
    private void CopyInterfaceConnectors(IConnectionSource target, IConnectionSource source)
    {
      GraphContainer targetContainer = (GraphContainer) target;
      // First throws InvalidOperationException when the source holds no IGridCell node; the same
      // holds for the target on the next line.
      NodeBase sourceNode = NodeSequenceExtensions.ToNodesFromReadOnlyList((GraphContainer) source).First<NodeBase>((Func<NodeBase, bool>) (node => node.NodeData is IGridCell));
      GraphNode targetNode = NodeSequenceExtensions.ToNodesFromReadOnlyList(targetContainer).First<NodeBase>((Func<NodeBase, bool>) (node => node.NodeData is IGridCell));
      // Hidden connectors are skipped. Each visible one is added through the ConnectorDefinition
      // copy constructor, so source and target never hold the same connector instance. Existing
      // connectors on the target are left in place.
      foreach (ConnectorDefinition connector in sourceNode.AllNodes.Where<ConnectorDefinition>((Func<ConnectorDefinition, bool>) (definition => definition.IsVisible)))
        targetNode.AddNode(new ConnectorDefinition(connector));
    }

    /// <summary>
    /// Shared by all entries and exits: the model gets exactly one connector, no color and the
    /// custom-node category.
    /// </summary>
    private NodeModel CreateInterfaceNodeModel(NodeModelId nodeModelId, string displayName, ConnectorDefinition connector)
    {
      NodeModel nodeModel = this.BuildParameterNode<NodeModelId>(this.Category, nodeModelId, displayName, default(Color), new List<ConnectorDefinition>()
      {
        connector
      });
      // Every interface model is created inactive.
      nodeModel.IsActive = false;
      return nodeModel;
    }

    /// <summary>
    /// Wraps the model and sets a starter script. The template expects nodes named Input, Output
    /// and Strength, and adds a sine of the distance from the terrain center to the input
    /// elevation.
    /// </summary>
    private GraphNode CreateGpuScriptNodeInstance(App.Diagram.NodeBase nodeModel)
    {
      ActivatedNode<NeighborhoodScriptNode> activatedNode = this.WrapParameterNode<NeighborhoodScriptNode>(nodeModel);
      activatedNode.Instance.Script = "// This custom node has one input terrain node named 'Input'," + Environment.NewLine + "// one output terrain node named 'Output'," + Environment.NewLine + "// and one parameter node named 'Strength'." + Environment.NewLine + "// You can change these names by renaming the nodes." + Environment.NewLine + Environment.NewLine + "// X and Y are the coordinates in meters of the current point." + Environment.NewLine + "// Width and Height are the dimensions of the output terrain in meters." + Environment.NewLine + Environment.NewLine + "// This simple code applies a wave effect on the input terrain." + Environment.NewLine + "// This effect is controlled by the 'Strength' parameter." + Environment.NewLine + Environment.NewLine + Environment.NewLine + "// Compute the distance between the current point and the center of the terrain:" + Environment.NewLine + "DeltaX = X - Width / 2" + Environment.NewLine + "DeltaY = Y - height / 2" + Environment.NewLine + Environment.NewLine + "SquaredDistance = DeltaX * DeltaX + DeltaY * DeltaY" + Environment.NewLine + Environment.NewLine + "Distance = Sqrt(SquaredDistance)" + Environment.NewLine + Environment.NewLine + "// The elevation of the output terrain is the elevation of the input terrain" + Environment.NewLine + "// plus the sine of the distance multiplied by the 'Strength' parameter:" + Environment.NewLine + "Output = Input + SinD(Distance) * Strength";
      return activatedNode;
    }

    /// <summary>
    /// Wraps the model and sets a starter Python script. The active part parses a JSON string and
    /// assigns its A and B values; the commented examples show how parameter, output and terrain
    /// node names become script variables.
    /// </summary>
    private GraphNode CreatePythonScriptNodeInstance(App.Diagram.NodeBase nodeModel)
    {
      ActivatedNode<ScriptNode> activatedNode = this.WrapParameterNode<ScriptNode>(nodeModel);
      activatedNode.Instance.Script = "# Custom Python node" + Environment.NewLine + Environment.NewLine + "import json" + Environment.NewLine + Environment.NewLine + "my_json = '{\"A\" : 512, \"B\": 256}'" + Environment.NewLine + Environment.NewLine + "# Converts JSON string into data" + Environment.NewLine + "values = json.loads(my_json)" + Environment.NewLine + Environment.NewLine + "# Set output values" + Environment.NewLine + "A = values[\"A\"]" + Environment.NewLine + "B = values[\"B\"]" + Environment.NewLine + Environment.NewLine + "# Here are some examples of code:" + Environment.NewLine + "#" + Environment.NewLine + "#------------------------------------------------" + Environment.NewLine + "# Example: Computes the cosine of an input value" + Environment.NewLine + "#   - Needs a parameter node named 'Value'" + Environment.NewLine + "#   - Needs an output node value named'Cosine'" + Environment.NewLine + "#" + Environment.NewLine + "# from math import cos" + Environment.NewLine + "# Cosine = cos(Value)" + Environment.NewLine + "#" + Environment.NewLine + "#------------------------------------------------" + Environment.NewLine + "# Example: Gets values from a JSON file" + Environment.NewLine + "#   - Needs an output value node named 'Width'" + Environment.NewLine + "#   - Needs an output value node named 'Height'" + Environment.NewLine + "#   - Needs a json file named 'data.json' in the current directory" + Environment.NewLine + "#     with the following content: {\"Width\": 512, \"Height\": 256}" + Environment.NewLine + "#" + Environment.NewLine + "#import json" + Environment.NewLine + "#with open(\"data.json\") as json_file:" + Environment.NewLine + "#    # Open the json file and load data" + Environment.NewLine + "#    values = json.loads(json_file)" + Environment.NewLine + "#" + Environment.NewLine + "#    # Set output values with the json values" + Environment.NewLine + "#    Width  = values[\"Width\"]" + Environment.NewLine + "#    Height = values[\"Height\"]" + Environment.NewLine + "#" + Environment.NewLine + "#    json_file.close()" + Environment.NewLine + "#" + Environment.NewLine + "#------------------------------------------------" + Environment.NewLine + "# Example: Applies an offset on a terrain" + Environment.NewLine + "#   - Needs an input terrain node named 'Input'" + Environment.NewLine + "#   - Needs a parameter node named 'Offset'" + Environment.NewLine + "#   - Needs an output terrain node named 'Output'" + Environment.NewLine + "#" + Environment.NewLine + "#for y in range(Input.height):" + Environment.NewLine + "#    for x in range(Input.width):" + Environment.NewLine + "#        input_value = Input.get(x, y)" + Environment.NewLine + "#        Output.set(x, y, input_value + Offset)" + Environment.NewLine + "#";
      return (GraphNode) activatedNode;
    }

    /// <summary>
    /// All three entries share this path: DepositionNode is used both to create and to clone, and
    /// each binding wraps the node in a NamedNode carrying the callback.
    /// </summary>
    private Tuple<NodeDescriptor, NodeBinding> CreateEntryDescriptor(NodeModel nodeModel, NodeCallback callback)
    {
      NodeDescriptor descriptor = new NodeDescriptor(nodeModel, new ConnectorCreator(this.WrapParameterNode<DepositionNode>), new CloneNodeHandler(this.CloneNodeWrapper<DepositionNode>));
      BindingCallback bindingCallback = new BindingCallback(node => new NamedNode(node, callback));
      NodeBinding binding = new NodeBinding(nodeModel, bindingCallback);
      return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
    }

    /// <summary>
    /// All four exits share this path: ScatterNode is used both to create and to clone, and each
    /// binding wraps the node in a NamedFlagNode carrying the callback.
    /// </summary>
    private Tuple<NodeDescriptor, NodeBinding> CreateExitDescriptor(NodeModel nodeModel, NodeCallback callback)
    {
      NodeDescriptor descriptor = new NodeDescriptor(nodeModel, new ConnectorCreator(this.WrapParameterNode<ScatterNode>), new CloneNodeHandler(this.CloneNodeWrapper<ScatterNode>));
      BindingCallback bindingCallback = new BindingCallback(node => new NamedFlagNode(node, callback));
      NodeBinding binding = new NodeBinding(nodeModel, bindingCallback);
      return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
    }

    /// <summary>
    /// Builds a float parameter with one output connector. Its create delegate stamps the
    /// manipulator kind, range, decimals and default onto every new ClampNode instance.
    /// </summary>
    private Tuple<NodeDescriptor, NodeBinding> CreateManipulatorParameter(
      NodeModelId nodeModelId,
      string displayName,
      string connectorName,
      ManipulatorKind manipulatorKind,
      float minValue,
      float maxValue,
      int decimals,
      float defaultValue,
      NodeCallback callback = null)
    {
      List<ConnectorDefinition> list = new List<ConnectorDefinition>()
      {
        this.CreateConnector(connectorName, ConnectorId.OutputFloatValue0, ConnectorDirection.Output, ConnectorKind.Float)
      };
      NodeModel nodeModel = this.BuildParameterNode<NodeModelId>(this.Category, nodeModelId, displayName, default(Color), list);
      // The closure captures the method's arguments, so every node this descriptor creates gets
      // the same settings, for example ScaleX with 0.2 to 5, 2 decimals and default 1.
      NodeDescriptor descriptor = new NodeDescriptor(nodeModel, (ConnectorCreator)(model =>
      {
        ActivatedNode<ClampNode> activatedNode = this.WrapParameterNode<ClampNode>(model);
        activatedNode.Instance.ManipulatorKind = manipulatorKind;
        activatedNode.Instance.MinimumValue = minValue;
        activatedNode.Instance.MaximumValue = maxValue;
        activatedNode.Instance.DecimalPlaces = decimals;
        activatedNode.Instance.DefaultValue = defaultValue;
        return (GraphNode) activatedNode;
      }), new CloneNodeHandler(this.CloneNodeWrapper<ClampNode>));
      BindingCallback bindingCallback = new BindingCallback(node => new NamedValueNode(node, callback));
      NodeBinding binding = new NodeBinding(nodeModel, bindingCallback);
      return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
    }

    /// <summary>
    /// Looked up again on every access; nothing is cached, so every descriptor built here gets
    /// whatever GetNodeModel returns at that moment.
    /// </summary>
    private NodeCategory Category => this.GetNodeModel(NodeModelCategoryId.CustomNode);
  }
}

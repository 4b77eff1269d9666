/*
 * Registers the color-related node types of a node graph. Each public Build method lists one
 * node's connectors and creates its model under the color category. It then returns a pair: a
 * descriptor, which tells the editor how to create and clone the node, and a binding, which makes
 * a processing object for a placed node. The methods share no mutable fields. Each one reads the
 * category through ColorGenModelView and captures its own onValueChanged callback, which it
 * forwards to the processors its binding creates. No Build method calls another.
 */
using System;
using System.Collections.Generic;

using Graph;

using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
    /// <summary>
    /// Sealed. All node setup goes through inherited helpers (CreateConnector, BuildParameterNode,
    /// WrapParameterNode, CloneNodeWrapper, GetNodeModel), so this class only picks, for each node,
    /// its connectors, ids, display names, payload type and processor type.
    /// </summary>
    public sealed class ColorNodeFactory : NodeFactory
    {
        /// <summary>
        /// Color ramp source node with one ramp output and two float parameter inputs for the
        /// height range. Its payload type is ColorRamp, while most builders here use EmptyListener.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> BuildColorRampNode(NodeCallback onValueChanged)
        {
            // The connector kind decides what can be wired to each connector. Ids repeat across
            // nodes: PrimaryOutputColorMap, for example, appears in several of these lists, each
            // in a different node.
            List<ConnectorDefinition> connectorProtos = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.AColorRamp, ConnectorId.PrimaryOutputColorRamp, ConnectorDirection.Output, ConnectorKind.COLOR_RAMP),
                CreateConnector(ConnectorNames.MinHeight, ConnectorId.MinHeight, ConnectorDirection.ParameterInput, ConnectorKind.FLOAT),
                CreateConnector(ConnectorNames.MaxHeight, ConnectorId.MaxHeight, ConnectorDirection.ParameterInput, ConnectorKind.FLOAT)
            };

            // Read through the property on every call, so each node is placed under whatever
            // GetNodeModel returns for NodeModelCategoryId.Color.
            var parentModelView = ColorGenModelView;
            // The descriptor and the binding below both receive this same retModel, which is how
            // the two halves of the returned pair refer to one node type.
            NodeModel retModel = BuildParameterNode<NodeModelId>(
                                    parentModelView,
                                    NodeModelId.CreateColorRamp,
                                    ColorNodeDisplayNames.CreateColorRamp,
                                    System.Drawing.Color.Empty,
                                    connectorProtos);

            // The ColorRamp type argument given to the connector creator and the clone handler
            // must match the type the binding casts the node to. If one is changed without the
            // other, the as cast below yields null.
            NodeDescriptor descriptor = new NodeDescriptor(retModel, new ConnectorCreator(WrapParameterNode<ColorRamp>), new CloneNodeHandler(CloneNodeWrapper<ColorRamp>));

            // The lambda body does not run here. It runs whenever the binding invokes the callback
            // for a node, and it uses the onValueChanged captured from this call. Because it uses
            // as, a node of another type reaches ColorRampNode as null instead of throwing.
            var makeExecution = new BindingCallback(
                (NodeBase node) => { return new ColorRampNode(node as ActivatedNode<ColorRamp>, onValueChanged); });

            NodeBinding binding = new NodeBinding(retModel, makeExecution);

            // Item1 is the descriptor and Item2 the binding, and callers take both from the tuple.
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Takes a terrain and a color ramp and outputs a terrain. Because the output's kind
        /// matches the first input's kind, the result can feed other terrain inputs.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> BuildApplyColorRampNode(NodeCallback onValueChanged)
        {
            // List of inputs & outputs
            List<ConnectorDefinition> connectorProtos = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.TerrainToApplyColorRamp, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.TERRAIN),
                CreateConnector(ConnectorNames.ColorRampToApply, ConnectorId.PrimaryInputColorRamp, ConnectorDirection.Input, ConnectorKind.COLOR_RAMP),
                CreateConnector(ConnectorNames.TerrainWithColorRamp, ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.TERRAIN),
            };

            var parentModelView = ColorGenModelView;
            NodeModel retModel = BuildParameterNode<NodeModelId>(
                                    parentModelView,
                                    NodeModelId.ApplyColorRamp,
                                    ColorNodeDisplayNames.ApplyColorRamp,
                                    System.Drawing.Color.Empty,
                                    connectorProtos);

            // The EmptyListener payload is paired with a binding that hands the processor the raw
            // NodeBase, so no cast happens for this node.
            NodeDescriptor descriptor = new NodeDescriptor(retModel, new ConnectorCreator(WrapParameterNode<EmptyListener>), new CloneNodeHandler(CloneNodeWrapper<EmptyListener>));

            // The same captured callback reference is passed to every ApplyColorRampProcessor this
            // binding creates.
            var makeExecution = new BindingCallback(
                (NodeBase node) => { return new ApplyColorRampProcessor(node, onValueChanged); });

            NodeBinding binding = new NodeBinding(retModel, makeExecution);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Color map generator with no map inputs; width and height arrive as float parameter
        /// inputs. The descriptor and the binding's cast share the ColorSettings payload type.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> BuildConstantColorMapNode(NodeCallback onValueChanged)
        {
            List<ConnectorDefinition> connectorProtos = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.ColorMapWidth, ConnectorId.ColorMapWidth, ConnectorDirection.ParameterInput, ConnectorKind.FLOAT),
                CreateConnector(ConnectorNames.ColorMapHeight, ConnectorId.ColorMapHeight, ConnectorDirection.ParameterInput, ConnectorKind.FLOAT),
                CreateConnector(ConnectorNames.OutputColorMap, ConnectorId.PrimaryOutputColorMap, ConnectorDirection.Output, ConnectorKind.COLOR_MAP)
            };

            var parentModelView = ColorGenModelView;
            NodeModel retModel = BuildParameterNode<NodeModelId>(
                                    parentModelView,
                                    NodeModelId.ConstantColorMap,
                                    ColorNodeDisplayNames.ConstantColorMap,
                                    System.Drawing.Color.Empty,
                                    connectorProtos);

            NodeDescriptor descriptor = new NodeDescriptor(retModel, new ConnectorCreator(WrapParameterNode<ColorSettings>), new CloneNodeHandler(CloneNodeWrapper<ColorSettings>));

            // As with the ramp node, the as cast gives null for a node that is not
            // ActivatedNode<ColorSettings>, so a mismatch is not caught here.
            var makeExecution = new BindingCallback(
                (NodeBase node) => { return new ConstantColorMapNode(node as ActivatedNode<ColorSettings>, onValueChanged); });

            NodeBinding binding = new NodeBinding(retModel, makeExecution);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Combines three mask inputs into one color map. The connector names tie each mask to the
        /// red, green or blue channel, and the Primary, Secondary and Tertiary ids keep the three
        /// apart within the node.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> BuildColorMapFromRgbNode(NodeCallback onValueChanged)
        {
            List<ConnectorDefinition> connectorProtos = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.MaskRedChannel, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.MASK),
                CreateConnector(ConnectorNames.MaskGreenChannel, ConnectorId.SecondaryInputMask, ConnectorDirection.Input, ConnectorKind.MASK),
                CreateConnector(ConnectorNames.MaskBlueChannel, ConnectorId.TertiaryInputMask, ConnectorDirection.Input, ConnectorKind.MASK),
                CreateConnector(ConnectorNames.OutputColorMap, ConnectorId.PrimaryOutputColorMap, ConnectorDirection.Output, ConnectorKind.COLOR_MAP)
            };

            var parentModelView = ColorGenModelView;
            NodeModel retModel = BuildParameterNode<NodeModelId>(
                                    parentModelView,
                                    NodeModelId.ColorMapFromRGB,
                                    ColorNodeDisplayNames.ColorMapFromRGB,
                                    System.Drawing.Color.Empty,
                                    connectorProtos);

            NodeDescriptor descriptor = new NodeDescriptor(retModel, new ConnectorCreator(WrapParameterNode<EmptyListener>), new CloneNodeHandler(CloneNodeWrapper<EmptyListener>));

            // RgbMaskColorMapNode gets the untyped node, matching the EmptyListener payload above.
            var makeExecution = new BindingCallback(
                (NodeBase node) => { return new RgbMaskColorMapNode(node, onValueChanged); });

            NodeBinding binding = new NodeBinding(retModel, makeExecution);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Mirror of BuildColorMapFromRgbNode: the same three channel names appear, but as mask
        /// outputs with output ids, fed from a single color map input.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> BuildSplitColorMapNode(NodeCallback onValueChanged)
        {
            List<ConnectorDefinition> connectorProtos = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputColorMap, ConnectorId.PrimaryInputColorMap, ConnectorDirection.Input, ConnectorKind.COLOR_MAP),
                CreateConnector(ConnectorNames.MaskRedChannel, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.MASK),
                CreateConnector(ConnectorNames.MaskGreenChannel, ConnectorId.SecondaryOutputMask, ConnectorDirection.Output, ConnectorKind.MASK),
                CreateConnector(ConnectorNames.MaskBlueChannel, ConnectorId.TertiaryOutputMask, ConnectorDirection.Output, ConnectorKind.MASK)
            };

            var parentModelView = ColorGenModelView;
            NodeModel retModel = BuildParameterNode<NodeModelId>(
                                    parentModelView,
                                    NodeModelId.SplitColorMapIntoRGB,
                                    ColorNodeDisplayNames.SplitColorMapIntoRGB,
                                    System.Drawing.Color.Empty,
                                    connectorProtos);

            NodeDescriptor descriptor = new NodeDescriptor(retModel, new ConnectorCreator(WrapParameterNode<EmptyListener>), new CloneNodeHandler(CloneNodeWrapper<EmptyListener>));

            // Like the other EmptyListener builders with untyped processors, this binding passes
            // the node through without a cast.
            var makeExecution = new BindingCallback(
                (NodeBase node) => { return new SplitColorMapProcessor(node, onValueChanged); });

            NodeBinding binding = new NodeBinding(retModel, makeExecution);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Same shape as BuildApplyColorRampNode with a color map in place of the ramp. Both use
        /// the PrimaryInputTerrain and PrimaryOutputTerrain ids and differ only in the kind of the
        /// second input.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> BuildApplyColorMapNode(NodeCallback onValueChanged)
        {
            // List of inputs & outputs
            List<ConnectorDefinition> connectorProtos = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.TerrainToApplyColorMap, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.TERRAIN),
                CreateConnector(ConnectorNames.ColorMapToApply, ConnectorId.PrimaryInputColorMap, ConnectorDirection.Input, ConnectorKind.COLOR_MAP),
                CreateConnector(ConnectorNames.TerrainWithColorMap, ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.TERRAIN),
            };

            var parentModelView = ColorGenModelView;
            NodeModel retModel = BuildParameterNode<NodeModelId>(
                                    parentModelView,
                                    NodeModelId.ApplyColorMap,
                                    ColorNodeDisplayNames.ApplyColorMap,
                                    System.Drawing.Color.Empty,
                                    connectorProtos);

            NodeDescriptor descriptor = new NodeDescriptor(retModel, new ConnectorCreator(WrapParameterNode<EmptyListener>), new CloneNodeHandler(CloneNodeWrapper<EmptyListener>));

            var makeExecution = new BindingCallback(
                (NodeBase node) => { return new ApplyColorMapProcessor(node, onValueChanged); });

            NodeBinding binding = new NodeBinding(retModel, makeExecution);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }
        /// <summary>
        /// Takes a terrain and outputs a color map, with no parameter inputs.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> BuildExtractColorMapNode(NodeCallback onValueChanged)
        {
            // List of inputs & outputs
            List<ConnectorDefinition> connectorProtos = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.TerrainContainingColorMapToExtract, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.TERRAIN),
                CreateConnector(ConnectorNames.TheExtractedColorMap, ConnectorId.PrimaryOutputColorMap, ConnectorDirection.Output, ConnectorKind.COLOR_MAP),
            };

            var parentModelView = ColorGenModelView;
            NodeModel retModel = BuildParameterNode<NodeModelId>(
                                    parentModelView,
                                    NodeModelId.ExtractColorMap,
                                    ColorNodeDisplayNames.ExtractColorMap,
                                    System.Drawing.Color.Empty,
                                    connectorProtos);

            NodeDescriptor descriptor = new NodeDescriptor(retModel, new ConnectorCreator(WrapParameterNode<EmptyListener>), new CloneNodeHandler(CloneNodeWrapper<EmptyListener>));

            // Unlike the as casts above, this direct cast throws InvalidCastException when the
            // node is not ActivatedNode<EmptyListener>. The EmptyListener arguments in the
            // descriptor line must stay in step with it.
            var makeExecution = new BindingCallback(
                (NodeBase node) => { return new ColorMapExtractNode((ActivatedNode<EmptyListener>)node, onValueChanged); });

            NodeBinding binding = new NodeBinding(retModel, makeExecution);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// The model id ColorMapFromColorRamp and the display name CreateColorMapFromColorRamp
        /// differ, so look for both when renaming this node.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> BuildColorMapFromRampNode(NodeCallback onValueChanged)
        {
            // List of inputs & outputs
            List<ConnectorDefinition> connectorProtos = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.TerrainContainingColorRampToConvert, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.TERRAIN),
                CreateConnector(ConnectorNames.TheGeneratedColorMap, ConnectorId.PrimaryOutputColorMap, ConnectorDirection.Output, ConnectorKind.COLOR_MAP),
            };

            var parentModelView = ColorGenModelView;
            NodeModel retModel = BuildParameterNode<NodeModelId>(
                                    parentModelView,
                                    NodeModelId.ColorMapFromColorRamp,
                                    ColorNodeDisplayNames.CreateColorMapFromColorRamp,
                                    System.Drawing.Color.Empty,
                                    connectorProtos);

            NodeDescriptor descriptor = new NodeDescriptor(retModel, new ConnectorCreator(WrapParameterNode<EmptyListener>), new CloneNodeHandler(CloneNodeWrapper<EmptyListener>));

            // Direct cast, as in the extract builder: a node that is not
            // ActivatedNode<EmptyListener> throws here rather than reaching the processor.
            var makeExecution = new BindingCallback(
                (NodeBase node) => { return new ColorMapFromRampProcessor((ActivatedNode<EmptyListener>)node, onValueChanged); });

            NodeBinding binding = new NodeBinding(retModel, makeExecution);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// The only builder with a VECTOR_MAP connector, yet it is still placed under the color
        /// category through ColorGenModelView.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> BuildNormalMapFromTerrainNode(NodeCallback onValueChanged)
        {
            // List of inputs & outputs
            List<ConnectorDefinition> connectorProtos = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.FirstInputTerrain, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.TERRAIN),
                CreateConnector(ConnectorNames.TheGeneratedNormalMap, ConnectorId.PrimaryOutputVectorMap, ConnectorDirection.Output, ConnectorKind.VECTOR_MAP),
            };

            var parentModelView = ColorGenModelView;
            NodeModel retModel = BuildParameterNode<NodeModelId>(
                                    parentModelView,
                                    NodeModelId.CreateNormalMapFromTerrain,
                                    ColorNodeDisplayNames.CreateNormalMapFromTerrain,
                                    System.Drawing.Color.Empty,
                                    connectorProtos);

            NodeDescriptor descriptor = new NodeDescriptor(retModel, new ConnectorCreator(WrapParameterNode<EmptyListener>), new CloneNodeHandler(CloneNodeWrapper<EmptyListener>));

            // Same direct cast and the same dependency on the EmptyListener arguments in the
            // descriptor line above.
            var makeExecution = new BindingCallback(
                (NodeBase node) => { return new NormalMapProcessor((ActivatedNode<EmptyListener>)node, onValueChanged); });

            NodeBinding binding = new NodeBinding(retModel, makeExecution);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Blends two color maps, with a mask whose connector name says it defines the blend
        /// coefficient. The base map uses the primary color map id and the map to blend in uses the
        /// secondary one.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> BuildAlphaBlendColorMapNode(NodeCallback onValueChanged)
        {
            List<ConnectorDefinition> connectorProtos = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.FirstInputColorMap, ConnectorId.PrimaryInputColorMap, ConnectorDirection.Input, ConnectorKind.COLOR_MAP),
                CreateConnector(ConnectorNames.ColorMapToBlend, ConnectorId.SecondaryInputColorMap, ConnectorDirection.Input, ConnectorKind.COLOR_MAP),
                CreateConnector(ConnectorNames.MaskDefiningBlendCoefficient, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.MASK),
                CreateConnector(ConnectorNames.OutputColorMap, ConnectorId.PrimaryOutputColorMap, ConnectorDirection.Output, ConnectorKind.COLOR_MAP)
            };

            var parentModelView = ColorGenModelView;
            NodeModel retModel = BuildParameterNode<NodeModelId>(
                                    parentModelView,
                                    NodeModelId.AlphaBlendColorMapUsingMask,
                                    ColorNodeDisplayNames.ColorMapAlphaBlendUsingMask,
                                    System.Drawing.Color.Empty,
                                    connectorProtos);

            NodeDescriptor descriptor = new NodeDescriptor(retModel, new ConnectorCreator(WrapParameterNode<EmptyListener>), new CloneNodeHandler(CloneNodeWrapper<EmptyListener>));

            // Uses as, so a node of another type reaches AlphaBlendMaskNode as null rather than
            // throwing, unlike the direct casts in the extract, ramp-to-map and normal map
            // builders.
            var makeExecution = new BindingCallback(
                (NodeBase node) => { return new AlphaBlendMaskNode(node as ActivatedNode<EmptyListener>, onValueChanged); });

            NodeBinding binding = new NodeBinding(retModel, makeExecution);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Computed on each read with no caching, so every Build call asks GetNodeModel again.
        /// Despite the name, the value is a NodeCategory.
        /// </summary>
        private NodeCategory ColorGenModelView { get { return GetNodeModel(NodeModelCategoryId.Color); } }
    }
}

/*
 * Builds the node definitions for the terrain-transformation category of a node graph. Each public
 * Create method returns a pair: a NodeDescriptor, which holds the model plus the callbacks that
 * wrap and clone an editor instance, and a NodeBinding, which holds the model plus a delegate that
 * builds the runtime node later and captures the caller's NodeCallback. The simple nodes all
 * follow one path: a connector list, then BuildParameterNode, then the descriptor, then the
 * binding closure. The twist, vector-warp and directional-warp nodes instead fill a hidden
 * ColorNode with an inner graph of port nodes wired around a neighborhood script node, and hand it
 * to a CustomNodeFactory. The terrain-warp node is read from an embedded serialized component, and
 * CreateWarpEntry renames its connectors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Core;
using Graph;

namespace TerrainNodes
{
    /// <summary>
    /// Factory of terrain-transformation nodes; each Create method is independent and looks up the
    /// category again through the Category property on every use.
    /// </summary>
    public sealed class TerrainNodeBuilders : NodeFactory
    {

        /// <summary>
        /// Resize node: one terrain input, one terrain output and three numeric parameters for
        /// width, height and cell size. The binding delegate runs later, once per bound node. It
        /// converts the node with `as`, so a node that is not an ActivatedNode&lt;GridNode&gt;
        /// reaches the GridSizeNode constructor as null.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateChangeTerrainSizeNode(NodeCallback callback)
        {

            // The input and output connectors use the PrimaryInputTerrain and PrimaryOutputTerrain
            // ids shared by every node in this class. The binding below finds the input by that
            // same id, so the id here and the id passed to GridSizeNode must stay equal.
            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainWhoseSizeHasToBeModified, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrainWithNewSize, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.NewWidth, NodeAssembly.Data.Nodes.ConnectorId.TerrainWidth, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.NewHeight, NodeAssembly.Data.Nodes.ConnectorId.TerrainHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.NewCellSize, NodeAssembly.Data.Nodes.ConnectorId.TerrainCellSize, ConnectorDirection.Parameter, ConnectorKind.Number)
            };

            NodeModel model = BuildParameterNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.ChangeTerrainSize, ColorNodeDisplayNames.ChangeTerrainSize, default, list);

            // The GridNode type argument on the wrap and clone callbacks must match the
            // ActivatedNode<GridNode> conversion in the binding; if they differ, the `as` in the
            // binding yields null.
            NodeDescriptor descriptor = new NodeDescriptor(model, this.WrapParameterNode<GridNode>, this.CloneNodeWrapper<GridNode>);

            // The anonymous delegate captures the callback parameter, so every GridSizeNode bound
            // from this pair reports through the same callback object.
            BindingCallback bindingCallback = delegate (NodeBase node)
            {

                return new GridSizeNode(node as ActivatedNode<GridNode>, callback, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain);
            };

            NodeBinding binding = new NodeBinding(model, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }


        /// <summary>
        /// Transform node: besides resize parameters it takes a default height, an input
        /// coefficient, X/Y translation, X/Y scale and a rotation angle, all as Number parameters.
        /// Instances are wrapped as ValueCurveNode, and TransformNode receives only the input
        /// connector id.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateTransformTerrainNode(NodeCallback callback)
        {

            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainToModify, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.NewWidth, NodeAssembly.Data.Nodes.ConnectorId.TerrainWidth, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.NewHeight, NodeAssembly.Data.Nodes.ConnectorId.TerrainHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.NewCellSize, NodeAssembly.Data.Nodes.ConnectorId.TerrainCellSize, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.DefaultHeightForTerrain, NodeAssembly.Data.Nodes.ConnectorId.DefaultHeightForTerrain, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.CoefficientForInputTerrain, NodeAssembly.Data.Nodes.ConnectorId.CoefficientForInputTerrain, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.TranslationX, NodeAssembly.Data.Nodes.ConnectorId.TranslationX, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.TranslationY, NodeAssembly.Data.Nodes.ConnectorId.TranslationY, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.ScaleX, NodeAssembly.Data.Nodes.ConnectorId.ScaleX, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.ScaleY, NodeAssembly.Data.Nodes.ConnectorId.ScaleY, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.RotationAngle, NodeAssembly.Data.Nodes.ConnectorId.RotationAngle, ConnectorDirection.Parameter, ConnectorKind.Number)
            };

            NodeModel model = BuildParameterNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.TransformTerrain, ColorNodeDisplayNames.TransformTerrain, default, list);

            // ValueCurveNode here and in the conversion on the binding line must stay the same
            // type, or TransformNode is given null.
            NodeDescriptor descriptor = new NodeDescriptor(model, this.WrapParameterNode<ValueCurveNode>, this.CloneNodeWrapper<ValueCurveNode>);

            BindingCallback bindingCallback = delegate (NodeBase node)
            {

                return new TransformNode(node as ActivatedNode<ValueCurveNode>, callback, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain);
            };

            NodeBinding binding = new NodeBinding(model, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);

        }



        /// <summary>
        /// Min/max height node. Unlike the others it uses CreateHeightClampInput as its wrap
        /// callback, so fresh instances start with MaxHeight set to 100. The binding passes both
        /// the input and the output connector ids to HeightRangeNode.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateSetMinMaxHeightNode(NodeCallback callback)
        {

            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainToModify, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.MinHeight, NodeAssembly.Data.Nodes.ConnectorId.MinHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.MaxHeight, NodeAssembly.Data.Nodes.ConnectorId.MaxHeight, ConnectorDirection.Parameter, ConnectorKind.Number)
            };

            NodeModel model = BuildParameterNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.SetMinMaxHeight, ColorNodeDisplayNames.SetMinMaxHeight, default, list);

            // Cloning still goes through the generic CloneNodeWrapper; only creation of a new
            // instance uses the custom initializer.
            NodeDescriptor descriptor = new NodeDescriptor(model, this.CreateHeightClampInput, this.CloneNodeWrapper<HeightClampNode>);


            BindingCallback bindingCallback = delegate (NodeBase node)
            {
                return new HeightRangeNode(node as ActivatedNode<HeightClampNode>, callback, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain);
            };

            NodeBinding binding = new NodeBinding(model, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }


        /// <summary>
        /// Scale-and-offset node. Its two parameters use ConnectorKind.HeightValue rather than
        /// Number, which sets them apart from the numeric parameters of the other nodes here.
        /// ScaleOffsetNode receives both the input and the output ids.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateScaleOffsetTerrainNode(NodeCallback callback)
        {

            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainToModify, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.Scale, NodeAssembly.Data.Nodes.ConnectorId.Scale, ConnectorDirection.Parameter, ConnectorKind.HeightValue),
                CreateConnector(ConnectorNames.Offset, NodeAssembly.Data.Nodes.ConnectorId.Offset, ConnectorDirection.Parameter, ConnectorKind.HeightValue)
            };

            NodeModel model = BuildParameterNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.ScaleOffsetTerrain, ColorNodeDisplayNames.ScaleAndOffsetTerrain, default, list);

            NodeDescriptor descriptor = new NodeDescriptor(model, this.WrapParameterNode<ScaleNode>, this.CloneNodeWrapper<ScaleNode>);


            BindingCallback bindingCallback = delegate (NodeBase node)
            {
                return new ScaleOffsetNode(node as ActivatedNode<ScaleNode>, callback, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain);
            };

            NodeBinding binding = new NodeBinding(model, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }



        /// <summary>
        /// Height-transformation node with only a terrain input and output and no parameter
        /// connectors; the per-instance state lives in the HistogramNode2 wrapped by the
        /// descriptor, and GridRampNode receives both connector ids.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateHeightTransformationNode(NodeCallback callback)
        {

            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainToModify, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain)
            };

            NodeModel model = BuildParameterNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.HeightTransformation, ColorNodeDisplayNames.HeightTransformation, default, list);

            NodeDescriptor descriptor = new NodeDescriptor(model, this.WrapParameterNode<HistogramNode2>, this.CloneNodeWrapper<HistogramNode2>);


            BindingCallback bindingCallback = delegate (NodeBase node)
            {
                return new GridRampNode(node as ActivatedNode<HistogramNode2>, callback, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain);
            };

            NodeBinding binding = new NodeBinding(model, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }


        /// <summary>
        /// Smoothing node with Radius and Strength number parameters; note that the Strength
        /// connector is labelled with ConnectorNames.SmoothStrength. GridSmoothNode receives only
        /// the input id.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateSmoothTerrainNode(NodeCallback callback)
        {

            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainToModify, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.Radius, NodeAssembly.Data.Nodes.ConnectorId.Radius, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.SmoothStrength, NodeAssembly.Data.Nodes.ConnectorId.Strength, ConnectorDirection.Parameter, ConnectorKind.Number)
            };

            NodeModel model = BuildParameterNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.SmoothTerrain, ColorNodeDisplayNames.SmoothTerrain, default, list);

            NodeDescriptor descriptor = new NodeDescriptor(model, this.WrapParameterNode<BlurNode>, this.CloneNodeWrapper<BlurNode>);

            BindingCallback bindingCallback = delegate (NodeBase node)
            {

                return new GridSmoothNode(node as ActivatedNode<BlurNode>, callback, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain);
            };

            NodeBinding binding = new NodeBinding(model, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);

        }

        /// <summary>
        /// Horizontal flip: no parameters, so instances are wrapped as EmptyListener and
        /// GridMatrixNode gets the untyped node with no conversion.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateFlipXTerrainNode(NodeCallback callback)
        {

            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainToModify, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain)
            };

            NodeModel model = BuildParameterNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.FlipXTerrain, ColorNodeDisplayNames.FlipX, default, list);

            NodeDescriptor descriptor = new NodeDescriptor(model, this.WrapParameterNode<EmptyListener>, this.CloneNodeWrapper<EmptyListener>);

            // A scale of (-1, 1) negates X and keeps Y, mirroring left to right. The transform is
            // created once, outside the delegate, so every node bound from this pair shares the
            // same GridTransform instance.
            GridTransform transform = GridTransform.CreateScale(-1f, 1f);

            BindingCallback bindingCallback = delegate (NodeBase node)
            {
                return new GridMatrixNode(node, callback, transform, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain);
            };

            NodeBinding binding = new NodeBinding(model, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Vertical flip; identical to the horizontal one except for the scale factors.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateFlipYTerrainNode(NodeCallback callback)
        {

            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainToModify, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain)
            };

            NodeModel model = BuildParameterNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.FlipYTerrain, ColorNodeDisplayNames.FlipY, default, list);

            NodeDescriptor descriptor = new NodeDescriptor(model, this.WrapParameterNode<EmptyListener>, this.CloneNodeWrapper<EmptyListener>);

            // A scale of (1, -1) keeps X and negates Y; like the horizontal flip, one instance is
            // shared by all bindings of this pair.
            GridTransform transform = GridTransform.CreateScale(1f, -1f);

            BindingCallback bindingCallback = delegate (NodeBase node)
            {
                return new GridMatrixNode(node, callback, transform, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain);
            };

            NodeBinding binding = new NodeBinding(model, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Crop node with width, height and X/Y translation parameters. GridTransformNode is built
        /// from the converted RectangleNode and the callback only, with no connector id.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateCropTerrainNode(NodeCallback callback)
        {
            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainToModify, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.NewWidth, NodeAssembly.Data.Nodes.ConnectorId.TerrainWidth, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.NewHeight, NodeAssembly.Data.Nodes.ConnectorId.TerrainHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.TranslationX, NodeAssembly.Data.Nodes.ConnectorId.TranslationX, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.TranslationY, NodeAssembly.Data.Nodes.ConnectorId.TranslationY, ConnectorDirection.Parameter, ConnectorKind.Number)
            };

            NodeModel model = BuildParameterNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.CropTerrain, ColorNodeDisplayNames.CropTerrain, default, list);

            NodeDescriptor descriptor = new NodeDescriptor(model, this.WrapParameterNode<RectangleNode>, this.CloneNodeWrapper<RectangleNode>);


            BindingCallback bindingCallback = delegate (NodeBase node)
            {

                return new GridTransformNode(node as ActivatedNode<RectangleNode>, callback);
            };

            NodeBinding binding = new NodeBinding(model, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Swirl node built as a composite. A hidden ColorNode carries the outer connectors, and
        /// its content holds an inner graph: an input port, three numeric parameter ports, a
        /// neighborhood script and an output port. CreateBaseCustomNode then turns that into the
        /// descriptor/binding pair.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateTwistTerrainNode(App.Diagram.NodeFactory nodeFactory, CustomNodeFactory customNodeFactory, NodeCallback callback)
        {

            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainToModify, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.RotationAngle, NodeAssembly.Data.Nodes.ConnectorId.RotationAngle, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.TranslationX, NodeAssembly.Data.Nodes.ConnectorId.TranslationX, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.TranslationY, NodeAssembly.Data.Nodes.ConnectorId.TranslationY, ConnectorDirection.Parameter, ConnectorKind.Number)
            };

            // The ColorNode is hidden and gets its category id set explicitly; the outer connector
            // list defined above is what users of the node see.
            ColorNode node = BuildColorNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.TwistTerrain, ColorNodeDisplayNames.TwistTerrain, default, list);
            node.CategoryId = this.Category.Id;
            node.IsVisible = false;
            node.HelpPage = "Nodes/Nodes_TerrainTransformation_Swirl.html";

            // The input port is named with ColorNodeDisplayNames.Input and the output port with
            // ColorNodeDisplayNames.Output. The script below builds its assignment from these same
            // constants, so a name change must be made in both places.
            ActivatedNode<DepositionNode> inputNode = CreateTextNodeA(nodeFactory, ColorNodeDisplayNames.Input);
            ActivatedNode<ClampNode> rotationAngleNode = CreatePairNodeE(nodeFactory, "RotationAngle", ConnectorNames.RotationAngle);
            ActivatedNode<ClampNode> translationXNode = CreatePairNodeA(nodeFactory, "TranslationX", ConnectorNames.TranslationX);
            ActivatedNode<ClampNode> translationYNode = CreatePairNodeB(nodeFactory, "TranslationY", ConnectorNames.TranslationY);
            ActivatedNode<NeighborhoodScriptNode> scriptNode = CreateEmptyNode(nodeFactory);
            ActivatedNode<ScatterNode> outputNode = CreateValueNodeA(nodeFactory, ColorNodeDisplayNames.Output);

            // Marks the rotation parameter as an angle; the other two parameter ports are plain
            // numbers.
            rotationAngleNode.Instance.IsAngle = true;
            // Each inner port is tied to the outer connector with the same id. This is how values
            // given to the composite node reach the inner graph.
            inputNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain;
            rotationAngleNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.RotationAngle;
            translationXNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.TranslationX;
            translationYNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.TranslationY;
            outputNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain;

            // Rotation ranges from -180 to 180, and both translations range from -1 to 1. In the
            // script, userCenterX = centerX + centerX * TranslationX, so for Width 512 (centerX
            // 256) a translation of -1 puts the swirl centre at x 0, 0 puts it at 256 and 1 puts
            // it at 512.
            SetRangeValues(rotationAngleNode, -180f, 180f, 1, 30f);
            SetRangeValues(translationXNode, -1f, 1f, 2, 0f);
            SetRangeValues(translationYNode, -1f, 1f, 2, 0f);


            // UnlimitedNeighborhood is enabled because the sampled offset grows with the rotation
            // and the distance from the centre, so it can reach cells well away from the current
            // one.
            scriptNode.Instance.UseNeighborhood = true;
            scriptNode.Instance.UnlimitedNeighborhood = true;
            // The rotation strength falls off with distance: power = 1 - sqrt(lengthX² +
            // lengthY²), where each length is the distance from the user centre divided by sqrt(2)
            // and by the half-size. At the centre power is 1, so with RotationAngle 30 the applied
            // angle is 30 * -2 = -60. Where the combined length reaches 1, power is 0 and there is
            // no rotation; beyond that, power turns negative and the direction reverses. The
            // rotated vector (inX, inY) is then turned into the bracketed lookup into Input.
            scriptNode.Instance.Script = "centerX = Width / 2.0" + Environment.NewLine +
                                            "centerY = Height / 2.0" + Environment.NewLine +
                                            Environment.NewLine +
                                            "userCenterX = centerX + centerX * TranslationX" + Environment.NewLine +
                                            "userCenterY = centerY + centerY * TranslationY" + Environment.NewLine +
                                            Environment.NewLine +
                                            "distanceXToCenter = (x - userCenterX) / Sqrt(2)" + Environment.NewLine +
                                            "distanceYToCenter = (y - userCenterY) / Sqrt(2)" + Environment.NewLine +
                                            Environment.NewLine +
                                            "lengthX = Abs(distanceXToCenter / centerX)" + Environment.NewLine +
                                            "lengthY = Abs(distanceYToCenter / centerY)" + Environment.NewLine +
                                            Environment.NewLine +
                                            "power = 1 - Sqrt(lengthX * lengthX + lengthY * lengthY)" + Environment.NewLine +
                                            "rotationAngleToApply = power * RotationAngle * (-2.0)" + Environment.NewLine +
                                            Environment.NewLine +
                                            "inX = distanceXToCenter * Cosd(rotationAngleToApply) - distanceYToCenter * Sind(rotationAngleToApply)" + Environment.NewLine +
                                            "inY = distanceXToCenter * Sind(rotationAngleToApply) + distanceYToCenter * Cosd(rotationAngleToApply)" + Environment.NewLine +
                                            Environment.NewLine +
                                            ColorNodeDisplayNames.Output + " = " + ColorNodeDisplayNames.Input + "[inX - x + userCenterX / Sqrt(2) + centerX / 4; inY - y + userCenterY / Sqrt(2) + centerY / 4]";

            // These connectors expose to the script the names it reads (the input terrain,
            // RotationAngle, TranslationX, TranslationY) and its terrain output. The three
            // parameter connectors use the explicit ids 9002 to 9004, while the first input and
            // the output use the generic ids.
            AddConnectorDefinition(scriptNode, ConnectorNames.OneInputTerrain, NodeAssembly.Data.Nodes.ConnectorId.GenericFirstInput, ConnectorDirection.Input, ConnectorKind.Terrain);
            AddConnectorDefinition(scriptNode, ConnectorNames.RotationAngle, (NodeAssembly.Data.Nodes.ConnectorId)9002, ConnectorDirection.Input, ConnectorKind.Number);
            AddConnectorDefinition(scriptNode, ConnectorNames.TranslationX, (NodeAssembly.Data.Nodes.ConnectorId)9003, ConnectorDirection.Input, ConnectorKind.Number);
            AddConnectorDefinition(scriptNode, ConnectorNames.TranslationY, (NodeAssembly.Data.Nodes.ConnectorId)9004, ConnectorDirection.Input, ConnectorKind.Number);
            AddConnectorDefinition(scriptNode, ConnectorNames.OneOutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.GenericFirstOutput, ConnectorDirection.Output, ConnectorKind.Terrain);

            // The node array lists the ports in the same order as the connector definitions above
            // (input, rotation, X, Y, output); keep the two lists in step when adding a parameter.
            // The script node itself is left out here but is added to the container on the next
            // line.
            ConnectNodes(scriptNode, new NodeBase[] { inputNode, rotationAngleNode, translationXNode, translationYNode, outputNode });
            ((GraphContainer)node.Content).AddNodes(new GraphNode[] { inputNode, rotationAngleNode, translationXNode, translationYNode, scriptNode, outputNode });

            // The composite is turned into the descriptor/binding pair by the shared custom-node
            // factory, not by the pattern used by the simple nodes.
            return customNodeFactory.CreateBaseCustomNode(node, nodeFactory, callback);

        }

        /// <summary>
        /// Warp node loaded from an embedded serialized component instead of being built in code.
        /// CreateWarpEntry is passed as the entry factory, so the reader calls it to create the
        /// entry model and to remap its connectors.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateTerrainWarpNode(App.Diagram.NodeFactory nodeFactory, ComponentGraphBuilder componentGraphBuilder, NodeCallback callback)
        {

            ComponentReader.EntryFactory entryFactory = CreateWarpEntry;

            ComponentEntryModel entry;
            // The stream wraps the resource bytes and is disposed when the using block ends, so
            // the whole component must be read inside it; only the finished entry is used
            // afterwards.
            using (MemoryStream memoryStream = new MemoryStream(ComponentResources.TerrainWarp))
            {

                DataReader reader = new DataReader(memoryStream);

                entry = new ComponentReader().Read(reader, entryFactory, nodeFactory, new ComponentLoadContext());
            }

            // The component graph builder turns the loaded entry into the same descriptor/binding
            // pair that the other Create methods return.
            return componentGraphBuilder.CreateComponentNodePair(entry, nodeFactory, callback);
        }

        /// <summary>
        /// Vector warp: two extra terrain inputs give per-cell X and Y displacement, scaled by an
        /// Intensity parameter. It uses the same composite pattern as the swirl node, but its port
        /// names and script names are the literals "Input" and "Output".
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateVectorWarpNode(App.Diagram.NodeFactory nodeFactory, CustomNodeFactory customNodeFactory, NodeCallback callback)
        {

            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainToModify, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.DisplacementX, NodeAssembly.Data.Nodes.ConnectorId.SecondaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.DisplacementY, NodeAssembly.Data.Nodes.ConnectorId.TertiaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.Intensity, NodeAssembly.Data.Nodes.ConnectorId.Intensity, ConnectorDirection.Parameter, ConnectorKind.Number)
            };

            ColorNode node = this.BuildColorNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.VectorWarpTerrain, ColorNodeDisplayNames.VectorWarpTerrain, default, list);
            node.CategoryId = this.Category.Id;
            node.IsVisible = false;
            node.HelpPage = "Nodes/Nodes_TerrainTransformation_VectorWarp.html";

            ActivatedNode<DepositionNode> inputNode = CreateTextNodeA(nodeFactory, "Input");
            ActivatedNode<DepositionNode> displacementXNode = CreateTextNodeA(nodeFactory, "DisplacementX");
            ActivatedNode<DepositionNode> displacementYNode = CreateTextNodeA(nodeFactory, "DisplacementY");
            ActivatedNode<FractalNode> intensityNode = CreatePairValueNode(nodeFactory, "Intensity", ColorNodeDisplayNames.Intensity);
            ActivatedNode<NeighborhoodScriptNode> scriptNode = CreateEmptyNode(nodeFactory);
            ActivatedNode<ScatterNode> outputNode = CreateValueNodeA(nodeFactory, "Output");

            inputNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain;
            displacementXNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.SecondaryInputTerrain;
            displacementYNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.TertiaryInputTerrain;
            intensityNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.Intensity;
            outputNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain;

            // Intensity ranges from 0 to 100, and the script divides it by 100. With the starting
            // value of 20 and a DisplacementX value of 5 at the current cell, the X offset is 20 /
            // 100 * 5 = 1.
            SetRangeValues(intensityNode, 0f, 100f, 0, 20f);

            // Neighborhood access is on but not unlimited, unlike the swirl node;
            // DisplacementX[0,0] and DisplacementY[0,0] read the displacement maps at the cell
            // being computed.
            scriptNode.Instance.UseNeighborhood = true;
            scriptNode.Instance.Script = "Output = Input[Intensity / 100 * DisplacementX[0,0], Intensity / 100 * DisplacementY[0,0]]";

            // Connector order is input, DisplacementX, DisplacementY, Intensity, output, with ids
            // 9002 to 9004 on the middle three. The node list passed to ConnectNodes follows the
            // same order.
            AddConnectorDefinition(scriptNode, ConnectorNames.OneInputTerrain, NodeAssembly.Data.Nodes.ConnectorId.GenericFirstInput, ConnectorDirection.Input, ConnectorKind.Terrain);
            AddConnectorDefinition(scriptNode, ConnectorNames.DisplacementX, (NodeAssembly.Data.Nodes.ConnectorId)9002, ConnectorDirection.Input, ConnectorKind.Terrain);
            AddConnectorDefinition(scriptNode, ConnectorNames.DisplacementY, (NodeAssembly.Data.Nodes.ConnectorId)9003, ConnectorDirection.Input, ConnectorKind.Terrain);
            AddConnectorDefinition(scriptNode, ConnectorNames.Intensity, (NodeAssembly.Data.Nodes.ConnectorId)9004, ConnectorDirection.Input, ConnectorKind.Number);
            AddConnectorDefinition(scriptNode, ConnectorNames.OneOutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.GenericFirstOutput, ConnectorDirection.Output, ConnectorKind.Terrain);

            ConnectNodes(scriptNode, new NodeBase[] { inputNode, displacementXNode, displacementYNode, intensityNode, outputNode });
            ((GraphContainer)node.Content).AddNodes(new GraphNode[] { inputNode, displacementXNode, displacementYNode, intensityNode, scriptNode, outputNode });

            return customNodeFactory.CreateBaseCustomNode(node, nodeFactory, callback);
        }

        /// <summary>
        /// Directional warp: a single displacement terrain is pushed along one direction given by
        /// an angle parameter, and the result is scaled by Intensity.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateDirectionalWarpNode(App.Diagram.NodeFactory nodeFactory, CustomNodeFactory customNodeFactory, NodeCallback callback)
        {
            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainToModify, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.Displacement, NodeAssembly.Data.Nodes.ConnectorId.SecondaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.Intensity, NodeAssembly.Data.Nodes.ConnectorId.Intensity, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.RotationAngle, NodeAssembly.Data.Nodes.ConnectorId.RotationAngle, ConnectorDirection.Parameter, ConnectorKind.Number)
            };

            ColorNode node = this.BuildColorNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.DirectionalWarpTerrain, ColorNodeDisplayNames.DirectionalWarpTerrain, default, list);
            node.CategoryId = this.Category.Id;
            node.IsVisible = false;
            node.HelpPage = "Nodes/Nodes_TerrainTransformation_DirectionalWarp.html";

            ActivatedNode<DepositionNode> inputNode = CreateTextNodeA(nodeFactory, "Input");
            ActivatedNode<DepositionNode> displacementNode = CreateTextNodeA(nodeFactory, "Displacement");
            // The inner angle port is named "Angle", which is the name the script uses, but it is
            // bound to the outer RotationAngle connector id on the line that sets its Connector.
            ActivatedNode<FractalNode> intensityNode = CreatePairValueNode(nodeFactory, "Intensity", ColorNodeDisplayNames.Intensity);
            ActivatedNode<ClampNode> angleNode = CreatePairNodeE(nodeFactory, "Angle", ColorNodeDisplayNames.Angle);
            ActivatedNode<NeighborhoodScriptNode> scriptNode = CreateEmptyNode(nodeFactory);
            ActivatedNode<ScatterNode> outputNode = CreateValueNodeA(nodeFactory, "Output");

            inputNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain;
            displacementNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.SecondaryInputTerrain;
            intensityNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.Intensity;
            angleNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.RotationAngle;
            outputNode.Instance.Connector = NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain;

            // Intensity ranges from 0 to 100 and Angle from -180 to 180. With Intensity 20, Angle
            // 0 and a displacement value of 10, deltaX is 20 / 100 * CosD(0) * 10 = 2.
            SetRangeValues(intensityNode, 0f, 100f, 0, 20f);
            SetRangeValues(angleNode, -180f, 180f, 0, 0f);

            scriptNode.Instance.UseNeighborhood = true;
            scriptNode.Instance.Script = "delta = Displacement[0,0]" + Environment.NewLine +
                                            "deltaX = Intensity / 100 * CosD(Angle) * delta" + Environment.NewLine +
                                            "deltaY = Intensity / 100 * SinD(angle) * delta" + Environment.NewLine +
                                            "Output = Input[deltaX, deltaY]";

            // The script node's connectors are input, Displacement, Intensity and RotationAngle
            // (ids 9002 to 9004), then the output, matching the node order given to ConnectNodes
            // below.
            AddConnectorDefinition(scriptNode, ConnectorNames.OneInputTerrain, NodeAssembly.Data.Nodes.ConnectorId.GenericFirstInput, ConnectorDirection.Input, ConnectorKind.Terrain);
            AddConnectorDefinition(scriptNode, ConnectorNames.Displacement, (NodeAssembly.Data.Nodes.ConnectorId)9002, ConnectorDirection.Input, ConnectorKind.Terrain);
            AddConnectorDefinition(scriptNode, ConnectorNames.Intensity, (NodeAssembly.Data.Nodes.ConnectorId)9003, ConnectorDirection.Input, ConnectorKind.Number);
            AddConnectorDefinition(scriptNode, ConnectorNames.RotationAngle, (NodeAssembly.Data.Nodes.ConnectorId)9004, ConnectorDirection.Input, ConnectorKind.Number);
            AddConnectorDefinition(scriptNode, ConnectorNames.OneOutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.GenericFirstOutput, ConnectorDirection.Output, ConnectorKind.Terrain);

            ConnectNodes(scriptNode, new NodeBase[] { inputNode, displacementNode, intensityNode, angleNode, outputNode });
            ((GraphContainer)node.Content).AddNodes(new GraphNode[] { inputNode, displacementNode, intensityNode, angleNode, scriptNode, outputNode });

            return customNodeFactory.CreateBaseCustomNode(node, nodeFactory, callback);
        }

        /// <summary>
        /// Wrap callback for the min/max height node: it builds the activated node from the model
        /// and sets MaxHeight to 100 before the node is returned. The explicit cast to NodeModel
        /// throws if the descriptor is given some other NodeBase.
        /// </summary>
        private ActivatedNode<HeightClampNode> CreateHeightClampInput(App.Diagram.NodeBase model)
        {

            ActivatedNode<HeightClampNode> node;

            node = new ActivatedNode<HeightClampNode>((NodeModel)model);

            node.Instance.MaxHeight = 100f;

            return node;
        }


        /// <summary>
        /// Resolves the TerrainTransformation category through GetNodeModel on every access;
        /// nothing is cached in this class.
        /// </summary>
        private NodeCategory Category
        {
            get
            {
                return GetNodeModel(NodeAssembly.Data.Nodes.NodeModelCategoryId.TerrainTransformation);
            }
        }

        /// <summary>
        /// Entry factory used by ComponentReader while loading the warp component. The
        /// connectionSource it is given is cast to GraphContainer, which throws if it is any other
        /// type, and is passed to BuildSelectorNode along with the terrain connector list.
        /// </summary>
        private ComponentEntryModel CreateWarpEntry(int id, string name, List<ConnectorDefinition> connectors, IConnectionSource connectionSource, Point2 position, Guid guid, bool flag)
        {
            List<ConnectorDefinition> list = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputTerrainToModify, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.OutputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.Intensity, NodeAssembly.Data.Nodes.ConnectorId.Intensity, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.Scale, NodeAssembly.Data.Nodes.ConnectorId.Scale, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.Seed, NodeAssembly.Data.Nodes.ConnectorId.Seed, ConnectorDirection.Parameter, ConnectorKind.Number)
            };

            // The entry is hidden and gets a help page, like the composite nodes built in code.
            ComponentEntryModel entry = BuildSelectorNode(this.Category, NodeAssembly.Data.Nodes.NodeModelId.WarpTerrain, ColorNodeDisplayNames.WarpTerrain, list, (GraphContainer)connectionSource);
            entry.IsVisible = false;
            entry.HelpPage = "Nodes/Nodes_TerrainTransformation_Warp.html";

            // The loaded component exposes generic component connector ids. These calls rename
            // them to the terrain ids used by the rest of this class, so the warp node connects
            // like the other nodes: the mandatory input becomes PrimaryInputTerrain and the first
            // output becomes PrimaryOutputTerrain.
            ReplaceConnectorId(entry, NodeAssembly.Data.Nodes.ConnectorId.ComponentFirstMandatoryInput, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain);
            ReplaceConnectorId(entry, NodeAssembly.Data.Nodes.ConnectorId.ComponentFirstOutput, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain);
            // The optional inputs, ComponentFirstOptionalInput, 12202 and 12203, become Intensity,
            // Scale and Seed in that order, each with its label.
            ReplaceLabelledConnector(entry, NodeAssembly.Data.Nodes.ConnectorId.ComponentFirstOptionalInput, NodeAssembly.Data.Nodes.ConnectorId.Intensity, ConnectorNames.Intensity);
            ReplaceLabelledConnector(entry, (NodeAssembly.Data.Nodes.ConnectorId)12202, NodeAssembly.Data.Nodes.ConnectorId.Scale, ConnectorNames.Scale);
            ReplaceLabelledConnector(entry, (NodeAssembly.Data.Nodes.ConnectorId)12203, NodeAssembly.Data.Nodes.ConnectorId.Seed, ConnectorNames.Seed);

            return entry;
        }
    }
}

/*
 * Defines the mask-transformation entries of the node catalog. Each public Create method returns a
 * pair: a NodeDescriptor that holds a model, a connector creator and a clone handler, and a
 * NodeBinding whose callback turns a placed node into a runtime node. The simple transforms build
 * a parameter model from a connector list and bind it to a dedicated runtime class. The gamma,
 * twist and vector and directional warp variants instead assemble a hidden inner graph of
 * boundary, parameter, script and output nodes and hand it to CustomNodeFactory, while the warp
 * node is read from embedded component data. The NodeCallback given to each Create method reaches
 * the runtime side either through a binding lambda or through the builder it is passed to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NodeAssembly.Data.Nodes;
using Core;
using Graph;
using NodeAssembly;
using System.IO;
using NodeAssembly.Data;

namespace TerrainNodes
{
    /// <summary>
    /// Declares no fields of its own, so each Create call builds a fresh model, descriptor and
    /// binding, and the only lookup shared between calls goes through the Category property.
    /// </summary>
    public sealed class MaskTransformNodes : NodeFactory
    {
        public MaskTransformNodes()
        {
        }
        /// <summary>
        /// Mask in, mask out, with no parameter connectors. EmptyListener serves as both the
        /// wrapper type and the clone type.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateInvertMask(NodeCallback callback)
        {
            // Despite its name, the list holds connectors of every direction, each tagged by its
            // ConnectorDirection. The PrimaryInputMask and PrimaryOutputMask IDs recur in every
            // node of this class.
            List<ConnectorDefinition> inputs = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToInvert, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask)
            };
            NodeModel model = BuildParameterNode(Category, NodeModelId.InvertMask, ColorNodeDisplayNames.InvertMask, default(Color), inputs);
            // The creator and the clone handler use the same type argument. The other Create
            // methods keep this pairing and also cast to that type in their bindings.
            NodeDescriptor item = new NodeDescriptor(model, new ConnectorCreator(WrapParameterNode<EmptyListener>), new CloneNodeHandler(CloneNodeWrapper<EmptyListener>));
            // The binding passes the raw NodeBase through, because InvertMaskTaskNode takes no
            // typed wrapper. The callback is captured from the enclosing call, so every node built
            // from this binding reports through it.
            BindingCallback createNode = (NodeBase node) => new InvertMaskTaskNode(node, callback);
            NodeBinding item2 = new NodeBinding(model, createNode);
            return new Tuple<NodeDescriptor, NodeBinding>(item, item2);
        }
        /// <summary>
        /// Adds one Float parameter, Threshold, to the basic mask-in, mask-out pair.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateReduceMask(NodeCallback callback)
        {
            List<ConnectorDefinition> inputs = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToReduce, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.Threshold, ConnectorId.Threshold, ConnectorDirection.Parameter, ConnectorKind.Float)
            };
            NodeModel model = BuildParameterNode(Category, NodeModelId.ReduceMask, ColorNodeDisplayNames.ReduceMask, default(Color), inputs);
            NodeDescriptor item = new NodeDescriptor(model, new ConnectorCreator(WrapParameterNode<ThresholdNode>), new CloneNodeHandler(CloneNodeWrapper<ThresholdNode>));
            // The `as` cast yields null instead of throwing when the node is not an
            // ActivatedNode<ThresholdNode>. Its type matches the creator and clone type on the
            // line above; if they diverged, ReduceMaskNode would receive null.
            BindingCallback createNode = (NodeBase node) => new ReduceMaskNode(node as ActivatedNode<ThresholdNode>, callback);
            NodeBinding item2 = new NodeBinding(model, createNode);
            return new Tuple<NodeDescriptor, NodeBinding>(item, item2);
        }
        /// <summary>
        /// Two Float parameters, MinValue and MaxValue, alongside the mask-in, mask-out pair.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateSetMinMaxValue(NodeCallback callback)
        {
            List<ConnectorDefinition> inputs = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.MinValue, ConnectorId.MinValue, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.MaxValue, ConnectorId.MaxValue, ConnectorDirection.Parameter, ConnectorKind.Float)
            };
            NodeModel model = BuildParameterNode(Category, NodeModelId.SetMinMaxValue, ColorNodeDisplayNames.SetMinMaxValue, default(Color), inputs);
            // The creator is CreateHeightClampNode rather than the generic WrapParameterNode, so
            // the wrapped HeightClampNode begins with MaxHeight set to 1. Cloning still goes
            // through the generic CloneNodeWrapper<HeightClampNode>.
            NodeDescriptor item = new NodeDescriptor(model, new ConnectorCreator(CreateHeightClampNode), new CloneNodeHandler(CloneNodeWrapper<HeightClampNode>));
            // HeightRangeNode is given the input and output connector IDs explicitly, the same
            // pair declared in the list above. Changing one without the other would leave the
            // runtime node pointing at a connector the model does not declare.
            BindingCallback createNode = (NodeBase node) => new HeightRangeNode(node as ActivatedNode<HeightClampNode>, callback, ConnectorId.PrimaryInputMask, ConnectorId.PrimaryOutputMask);
            NodeBinding item2 = new NodeBinding(model, createNode);
            return new Tuple<NodeDescriptor, NodeBinding>(item, item2);
        }
        /// <summary>
        /// Scale and Offset are declared as FloatOrMask, unlike the plain Float parameters
        /// elsewhere in this class, so their kind admits either a number or a mask.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateScaleOffsetMask(NodeCallback callback)
        {
            List<ConnectorDefinition> inputs = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.Scale, ConnectorId.Scale, ConnectorDirection.Parameter, ConnectorKind.FloatOrMask),
                CreateConnector(ConnectorNames.Offset, ConnectorId.Offset, ConnectorDirection.Parameter, ConnectorKind.FloatOrMask)
            };
            NodeModel model = BuildParameterNode(Category, NodeModelId.ScaleOffsetMask, ColorNodeDisplayNames.ScaleAndOffsetMask, default(Color), inputs);
            NodeDescriptor item = new NodeDescriptor(model, new ConnectorCreator(WrapParameterNode<ScaleNode>), new CloneNodeHandler(CloneNodeWrapper<ScaleNode>));
            // ScaleOffsetNode, like HeightRangeNode, receives both connector IDs along with the
            // ScaleNode wrapper.
            BindingCallback createNode = (NodeBase node) => new ScaleOffsetNode(node as ActivatedNode<ScaleNode>, callback, ConnectorId.PrimaryInputMask, ConnectorId.PrimaryOutputMask);
            NodeBinding item2 = new NodeBinding(model, createNode);
            return new Tuple<NodeDescriptor, NodeBinding>(item, item2);
        }
        /// <summary>
        /// Here the output connector comes last, after the width, height and cell-size parameters.
        /// Those three IDs are reused by the transform and crop nodes below.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateChangeMaskSize(NodeCallback callback)
        {
            List<ConnectorDefinition> inputs = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskWhoseSizeHasToBeModified, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.MaskWidth, ConnectorId.MaskWidth, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.MaskHeight, ConnectorId.MaskHeight, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.MaskCellSize, ConnectorId.MaskCellSize, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask)
            };
            NodeModel model = BuildParameterNode(Category, NodeModelId.ChangeMaskSize, ColorNodeDisplayNames.ChangeMaskSize, default(Color), inputs);
            NodeDescriptor item = new NodeDescriptor(model, new ConnectorCreator(WrapParameterNode<GridNode>), new CloneNodeHandler(CloneNodeWrapper<GridNode>));
            // GridSizeNode receives only the input ID. By contrast, the range, scale-offset and
            // ramp bindings also get the output ID.
            BindingCallback createNode = (NodeBase node) => new GridSizeNode(node as ActivatedNode<GridNode>, callback, ConnectorId.PrimaryInputMask);
            NodeBinding item2 = new NodeBinding(model, createNode);
            return new Tuple<NodeDescriptor, NodeBinding>(item, item2);
        }
        /// <summary>
        /// Declares no parameter connectors, yet uses HistogramNode2 rather than EmptyListener as
        /// its wrapper type. GridRampNode then receives that wrapper.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateValueMaskTransformation(NodeCallback callback)
        {
            List<ConnectorDefinition> inputs = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask)
            };
            NodeModel model = BuildParameterNode(Category, NodeModelId.ValueMaskTransformation, ColorNodeDisplayNames.ValueMaskTransformation, default(Color), inputs);
            NodeDescriptor item = new NodeDescriptor(model, new ConnectorCreator(WrapParameterNode<HistogramNode2>), new CloneNodeHandler(CloneNodeWrapper<HistogramNode2>));
            BindingCallback createNode = (NodeBase node) => new GridRampNode(node as ActivatedNode<HistogramNode2>, callback, ConnectorId.PrimaryInputMask, ConnectorId.PrimaryOutputMask);
            NodeBinding item2 = new NodeBinding(model, createNode);
            return new Tuple<NodeDescriptor, NodeBinding>(item, item2);
        }
        /// <summary>
        /// Radius and SmoothStrength feed a GridSmoothNode built around the BlurNode wrapper. The
        /// strength connector uses the generic Strength ID under the SmoothStrength display name.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateSmoothMask(NodeCallback callback)
        {
            List<ConnectorDefinition> inputs = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.Radius, ConnectorId.Radius, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.SmoothStrength, ConnectorId.Strength, ConnectorDirection.Parameter, ConnectorKind.Float)
            };
            NodeModel model = BuildParameterNode(Category, NodeModelId.SmoothMask, ColorNodeDisplayNames.SmoothMask, default(Color), inputs);
            NodeDescriptor item = new NodeDescriptor(model, new ConnectorCreator(WrapParameterNode<BlurNode>), new CloneNodeHandler(CloneNodeWrapper<BlurNode>));
            // Only the input ID is passed here, as in the size, transform and flip bindings.
            BindingCallback createNode = (NodeBase node) => new GridSmoothNode(node as ActivatedNode<BlurNode>, callback, ConnectorId.PrimaryInputMask);
            NodeBinding item2 = new NodeBinding(model, createNode);
            return new Tuple<NodeDescriptor, NodeBinding>(item, item2);
        }
        /// <summary>
        /// The largest parameter set in this class: ten Float parameters covering the new grid
        /// size, fill value, input coefficient, translation, scale and rotation.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateTransformMask(NodeCallback callback)
        {
            // NewWidth, NewHeight and NewCellSize reuse the MaskWidth, MaskHeight and MaskCellSize
            // IDs of CreateChangeMaskSize. What the two nodes share is the IDs, not the display
            // names.
            List<ConnectorDefinition> inputs = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.NewWidth, ConnectorId.MaskWidth, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.NewHeight, ConnectorId.MaskHeight, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.NewCellSize, ConnectorId.MaskCellSize, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.DefaultValueForMask, ConnectorId.DefaultValueForMask, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.CoefficientForInputMask, ConnectorId.CoefficientForInputMask, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.TranslationX, ConnectorId.TranslationX, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.TranslationY, ConnectorId.TranslationY, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.ScaleX, ConnectorId.ScaleX, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.ScaleY, ConnectorId.ScaleY, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.RotationAngle, ConnectorId.RotationAngle, ConnectorDirection.Parameter, ConnectorKind.Float)
            };
            NodeModel model = BuildParameterNode(Category, NodeModelId.TransformMask, ColorNodeDisplayNames.TransformMask, default(Color), inputs);
            // The wrapper type is ValueCurveNode, and TransformNode receives only the input ID.
            NodeDescriptor item = new NodeDescriptor(model, new ConnectorCreator(WrapParameterNode<ValueCurveNode>), new CloneNodeHandler(CloneNodeWrapper<ValueCurveNode>));
            BindingCallback createNode = (NodeBase node) => new TransformNode(node as ActivatedNode<ValueCurveNode>, callback, ConnectorId.PrimaryInputMask);
            NodeBinding item2 = new NodeBinding(model, createNode);
            return new Tuple<NodeDescriptor, NodeBinding>(item, item2);
        }
        /// <summary>
        /// Mask in, mask out, no parameters. The flip is fixed by the transform built below rather
        /// than by a connector.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateFlipXMask(NodeCallback callback)
        {
            List<ConnectorDefinition> inputs = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask)
            };
            NodeModel model = BuildParameterNode(Category, NodeModelId.FlipXMask, ColorNodeDisplayNames.FlipX, default(Color), inputs);
            NodeDescriptor item = new NodeDescriptor(model, new ConnectorCreator(WrapParameterNode<EmptyListener>), new CloneNodeHandler(CloneNodeWrapper<EmptyListener>));
            // Built once per CreateFlipXMask call, outside the lambda, and captured, so every node
            // from this binding receives the same transform. The factors (-1, 1) negate X and
            // leave Y; for example, a point at x = 3 maps to x = -3.
            GridTransform transform = GridTransform.CreateScale(-1f, 1f);
            // GridMatrixNode takes the raw NodeBase, so no typed cast is involved.
            BindingCallback createNode = (NodeBase node) => new GridMatrixNode(node, callback, transform, ConnectorId.PrimaryInputMask);
            NodeBinding item2 = new NodeBinding(model, createNode);
            return new Tuple<NodeDescriptor, NodeBinding>(item, item2);
        }
        public Tuple<NodeDescriptor, NodeBinding> CreateFlipYMask(NodeCallback callback)
        {
            List<ConnectorDefinition> inputs = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask)
            };
            NodeModel model = BuildParameterNode(Category, NodeModelId.FlipYMask, ColorNodeDisplayNames.FlipY, default(Color), inputs);
            NodeDescriptor item = new NodeDescriptor(model, new ConnectorCreator(WrapParameterNode<EmptyListener>), new CloneNodeHandler(CloneNodeWrapper<EmptyListener>));
            // Same shape as FlipX with the factors swapped: (1, -1) negates Y and leaves X. Again,
            // one transform is captured and shared by every node from this binding.
            GridTransform transform = GridTransform.CreateScale(1f, -1f);
            BindingCallback createNode = (NodeBase node) => new GridMatrixNode(node, callback, transform, ConnectorId.PrimaryInputMask);
            NodeBinding item2 = new NodeBinding(model, createNode);
            return new Tuple<NodeDescriptor, NodeBinding>(item, item2);
        }
        /// <summary>
        /// Reuses the width, height and translation IDs of the transform node, with four Float
        /// parameters in total.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateCropMask(NodeCallback callback)
        {
            List<ConnectorDefinition> inputs = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.NewWidth, ConnectorId.MaskWidth, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.NewHeight, ConnectorId.MaskHeight, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.TranslationX, ConnectorId.TranslationX, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.TranslationY, ConnectorId.TranslationY, ConnectorDirection.Parameter, ConnectorKind.Float)
            };
            NodeModel model = BuildParameterNode(Category, NodeModelId.CropMask, ColorNodeDisplayNames.CropMask, default(Color), inputs);
            NodeDescriptor item = new NodeDescriptor(model, new ConnectorCreator(WrapParameterNode<RectangleNode>), new CloneNodeHandler(CloneNodeWrapper<RectangleNode>));
            // Like the invert and reduce bindings, GridTransformNode receives neither the input
            // nor the output ID; it gets only the RectangleNode wrapper and the callback.
            BindingCallback createNode = (NodeBase node) => new GridTransformNode(node as ActivatedNode<RectangleNode>, callback);
            NodeBinding item2 = new NodeBinding(model, createNode);
            return new Tuple<NodeDescriptor, NodeBinding>(item, item2);
        }
        /// <summary>
        /// Builds a composite node whose inner graph raises the input mask to a gamma power through
        /// a script node. The four inner nodes are created by numeric type ID from nodeFactory and
        /// cast directly to their activated types, so a mismatch between an ID and its cast type
        /// throws InvalidCastException here.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateGammaCorrectionNode(App.Diagram.NodeFactory nodeFactory, CustomNodeFactory customNodeFactory, NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = new List<ConnectorDefinition>()
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.GammaValue, ConnectorId.GammaValue, ConnectorDirection.Parameter, ConnectorKind.Float)
            };
            // Unlike the simple nodes, the model comes from BuildColorNode. Its Content is cast to
            // GraphContainer further down. CategoryId is copied from the same Category, and the
            // model is hidden with IsVisible set to false.
            var model = BuildColorNode<NodeModelId>(Category, NodeModelId.GammaCorrection, ColorNodeDisplayNames.GammaCorrection, default(Color), connectors);
            model.CategoryId = Category.Id;
            model.IsVisible = false;
            model.HelpPage = "Nodes/Nodes_MaskTransformation_GammaCorrection.html";
            var inputNode = (ActivatedNode<DepositionNode>)nodeFactory.CreateNode(30004);
            var gammaNode = (ActivatedNode<FractalNode>)nodeFactory.CreateNode(30007);
            var scriptNode = (ActivatedNode<NeighborhoodScriptNode>)nodeFactory.CreateNode(30002);
            var outputNode = (ActivatedNode<ScatterNode>)nodeFactory.CreateNode(30006);
            // The script text below is assembled from these Name values, so the script follows any
            // change to them. Title is set only on the gamma node.
            inputNode.Name = ColorNodeDisplayNames.Input;
            gammaNode.Name = ConnectorNames.GammaValue;
            gammaNode.Instance.Title = ConnectorNames.GammaValue;
            outputNode.Name = ColorNodeDisplayNames.Output;
            // Ties each boundary node to one of the outer connector IDs declared above. The script
            // node gets no outer ID.
            inputNode.Instance.Connector = ConnectorId.PrimaryInputMask;
            gammaNode.Instance.Connector = ConnectorId.GammaValue;
            outputNode.Instance.Connector = ConnectorId.PrimaryOutputMask;
            // Gamma is bounded to 0.1 through 3 with two decimals and defaults to 1, where Pow(x,
            // 1) = x leaves the mask unchanged. For example, gamma 2 maps 0.5 to 0.25, and gamma
            // 0.5 maps 0.25 to 0.5.
            gammaNode.Instance.MinimumValue = 0.1f;
            gammaNode.Instance.MaximumValue = 3f;
            gammaNode.Instance.DecimalPlaces = 2;
            gammaNode.Instance.DefaultValue = 1f;
            // Assigns to the output node's name the input node's name raised, with Pow, to the
            // gamma node's name.
            scriptNode.Instance.Script = outputNode.Name + " = Pow(" + inputNode.Name + ", " + gammaNode.Name + ")";
            // Adds three removable connectors to the script node, with IDs 9001, 9002 and 9101.
            // The connection commands below target exactly these IDs, so a change here must be
            // mirrored there.
            scriptNode.AddConnector(new ConnectorDefinition(ConnectorNames.OneInputMask, 9001, ConnectorDirection.Input, 1, default(Point2), ConnectorFlags.Removable));
            scriptNode.AddConnector(new ConnectorDefinition(ConnectorNames.OneParameter, 9002, ConnectorDirection.Input, 4, default(Point2), ConnectorFlags.Removable));
            scriptNode.AddConnector(new ConnectorDefinition(ConnectorNames.OneOutputMask, 9101, ConnectorDirection.Output, 1, default(Point2), ConnectorFlags.Removable));
            // Each command links a fixed connector of a boundary node to the matching script
            // connector and runs immediately. The script connectors it targets were added on the
            // lines above, and the links are made before the nodes are added to the container.
            new ConnectionCommand(new ConnectorLink(inputNode, 4001), new ConnectorLink(scriptNode, 9001)).Execute();
            new ConnectionCommand(new ConnectorLink(gammaNode, 8011), new ConnectorLink(scriptNode, 9002)).Execute();
            new ConnectionCommand(new ConnectorLink(outputNode, 3001), new ConnectorLink(scriptNode, 9101)).Execute();
            ((GraphContainer)model.Content).AddNodes(new GraphNode[]
            {
                inputNode,
                gammaNode,
                scriptNode,
                outputNode
            });
            // All four nodes are added to the model's container. CustomNodeFactory then turns the
            // model into the descriptor and binding pair returned to the caller.
            return customNodeFactory.CreateBaseCustomNode(model, nodeFactory, callback);
        }
        /// <summary>
        /// Builds a composite twist node with the same boundary, script and output pattern as the
        /// gamma node, but through helper constructors and with three Float parameters: angle and
        /// the two translations.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateTwistNode(App.Diagram.NodeFactory nodeFactory, CustomNodeFactory customNodeFactory, NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.RotationAngle, ConnectorId.RotationAngle, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.TranslationX, ConnectorId.TranslationX, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.TranslationY, ConnectorId.TranslationY, ConnectorDirection.Parameter, ConnectorKind.Float)
            };
            var model = BuildColorNode<NodeModelId>(Category, NodeModelId.TwistMask, ColorNodeDisplayNames.TwistMask, default(Color), connectors);
            model.CategoryId = Category.Id;
            model.IsVisible = false;
            model.HelpPage = "Nodes/Nodes_MaskTransformation_Swirl.html";
            // The literal names passed here, RotationAngle, TranslationX and TranslationY, match
            // the identifiers the script reads. Input and Output come from the same
            // ColorNodeDisplayNames constants that the script's last line uses.
            var inputNode = CreateTextNodeB(nodeFactory, ColorNodeDisplayNames.Input);
            var angleNode = CreatePairNodeE(nodeFactory, "RotationAngle", ConnectorNames.RotationAngle);
            var translationXNode = CreatePairNodeA(nodeFactory, "TranslationX", ConnectorNames.TranslationX);
            var translationYNode = CreatePairNodeB(nodeFactory, "TranslationY", ConnectorNames.TranslationY);
            var scriptNode = CreateEmptyNode(nodeFactory);
            var outputNode = CreateValueNodeB(nodeFactory, ColorNodeDisplayNames.Output);
            // IsAngle is set only on the angle node.
            angleNode.Instance.IsAngle = true;
            inputNode.Instance.Connector = ConnectorId.PrimaryInputMask;
            angleNode.Instance.Connector = ConnectorId.RotationAngle;
            translationXNode.Instance.Connector = ConnectorId.TranslationX;
            translationYNode.Instance.Connector = ConnectorId.TranslationY;
            outputNode.Instance.Connector = ConnectorId.PrimaryOutputMask;
            // The angle gets the bounds -180 and 180 with 30 as its last argument. The
            // translations get -1 and 1 with 0. Per the userCenter lines of the script, a
            // translation of 1 moves the centre from half the width to the full width.
            SetRangeValues(angleNode, -180f, 180f, 1, 30f);
            SetRangeValues(translationXNode, -1f, 1f, 2, 0f);
            SetRangeValues(translationYNode, -1f, 1f, 2, 0f);
            // Twist alone among these nodes also sets UnlimitedNeighborhood. The script's last
            // line indexes Input with inX - x + userCenterX/√2 + centerX/4 and the matching Y
            // term. At the centre of the 100×100 example below, inX is 0, which gives -50 + 35.36
            // + 12.5 ≈ -2.14.
            scriptNode.Instance.UseNeighborhood = true;
            scriptNode.Instance.UnlimitedNeighborhood = true;
            // Trace for a 100×100 grid with zero translation and RotationAngle 30: centerX,
            // centerY, userCenterX and userCenterY are all 50. At x = y = 50 both distances are 0,
            // power is 1, and rotationAngleToApply is 1 × 30 × -2 = -60. At x = y = 0 each
            // distance is -50/√2 ≈ -35.36 and each length ≈ 0.707; the root of their squares' sum
            // is 1, so power is 0 and no rotation applies. With nonzero translation, power can
            // drop below 0 and reverse the direction.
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
            // The script connector IDs run GenericFirstInput, 9002, 9003, 9004,
            // GenericFirstOutput. The array passed to ConnectNodes lists the boundary nodes in
            // this same order: input, angle, translation X, translation Y, output.
            AddConnectorDefinition(scriptNode, ConnectorNames.OneInputMask, ConnectorId.GenericFirstInput, ConnectorDirection.Input, ConnectorKind.Mask);
            AddConnectorDefinition(scriptNode, ConnectorNames.RotationAngle, (ConnectorId)9002, ConnectorDirection.Input, ConnectorKind.Float);
            AddConnectorDefinition(scriptNode, ConnectorNames.TranslationX, (ConnectorId)9003, ConnectorDirection.Input, ConnectorKind.Float);
            AddConnectorDefinition(scriptNode, ConnectorNames.TranslationY, (ConnectorId)9004, ConnectorDirection.Input, ConnectorKind.Float);
            AddConnectorDefinition(scriptNode, ConnectorNames.OneOutputMask, ConnectorId.GenericFirstOutput, ConnectorDirection.Output, ConnectorKind.Mask);
            ConnectNodes(scriptNode, new NodeBase[]
            {
                inputNode,
                angleNode,
                translationXNode,
                translationYNode,
                outputNode
            });
            ((GraphContainer)model.Content).AddNodes(new GraphNode[]
            {
                inputNode,
                angleNode,
                translationXNode,
                translationYNode,
                scriptNode,
                outputNode
            });
            // As in the gamma node, CustomNodeFactory turns the hidden graph into the returned
            // pair.
            return customNodeFactory.CreateBaseCustomNode(model, nodeFactory, callback);
        }
        /// <summary>
        /// Unlike the script-based nodes, the warp graph is deserialized from the embedded
        /// ComponentResources.MaskWarp bytes. CreateWarpComponent is passed to ComponentReader as
        /// its component creator.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateWarpNode(App.Diagram.NodeFactory nodeFactory, ComponentGraphBuilder componentBuilder, NodeCallback callback)
        {
            ComponentReader.ComponentCreator createComponent = new ComponentReader.ComponentCreator(CreateWarpComponent);
            ComponentEntryModel model;
            // The stream is disposed when the using block ends, so reading must finish inside the
            // block; only the resulting model leaves it.
            using (MemoryStream memoryStream = new MemoryStream(ComponentResources.MaskWarp))
            {
                DataReader reader = new DataReader(memoryStream);
                model = new ComponentReader().Read(reader, createComponent, nodeFactory, new ComponentReadContext());
            }
            // ComponentGraphBuilder, not CustomNodeFactory, produces the pair for this node.
            return componentBuilder.CreateComponentNodePair(model, nodeFactory, callback);
        }
        /// <summary>
        /// Builds a composite warp node that reads two extra masks, the X and Y displacements, plus
        /// an Intensity parameter, and shifts the lookup into the input mask by them.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateVectorWarpNode(App.Diagram.NodeFactory nodeFactory, CustomNodeFactory customNodeFactory, NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.DisplacementX, ConnectorId.SecondaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.DisplacementY, ConnectorId.TertiaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.Intensity, ConnectorId.Intensity, ConnectorDirection.Parameter, ConnectorKind.Float)
            };
            var model = BuildColorNode<NodeModelId>(Category, NodeModelId.VectorWarpMask, ColorNodeDisplayNames.VectorWarpMask, default(Color), connectors);
            model.CategoryId = Category.Id;
            model.IsVisible = false;
            model.HelpPage = "Nodes/Nodes_MaskTransformation_VectorWarp.html";
            // Here the names are literals, and they must equal the identifiers in the script
            // below: Input, DisplacementX, DisplacementY, Intensity and Output. Unlike the gamma
            // and twist nodes, the script does not derive them from the constants.
            var inputNode = CreateTextNodeB(nodeFactory, "Input");
            var displacementXNode = CreateTextNodeB(nodeFactory, "DisplacementX");
            var displacementYNode = CreateTextNodeB(nodeFactory, "DisplacementY");
            var intensityNode = CreatePairValueNode(nodeFactory, "Intensity", ColorNodeDisplayNames.Intensity);
            var scriptNode = CreateEmptyNode(nodeFactory);
            var outputNode = CreateValueNodeB(nodeFactory, "Output");
            // The two displacement nodes take the secondary and tertiary input IDs, which match
            // the outer connectors declared above.
            inputNode.Instance.Connector = ConnectorId.PrimaryInputMask;
            displacementXNode.Instance.Connector = ConnectorId.SecondaryInputMask;
            displacementYNode.Instance.Connector = ConnectorId.TertiaryInputMask;
            intensityNode.Instance.Connector = ConnectorId.Intensity;
            outputNode.Instance.Connector = ConnectorId.PrimaryOutputMask;
            // Intensity gets the bounds 0 and 100 with 20 as its last argument.
            SetRangeValues(intensityNode, 0f, 100f, 0, 20f);
            scriptNode.Instance.UseNeighborhood = true;
            // Trace on a 200×300 grid with Intensity 20: Scale = 200 × 20 / 250 = 16. A
            // displacement sample of 0.5 gives an offset of 0, a sample of 1 gives 8, and a sample
            // of 0 gives -8, on each axis separately. Each displacement mask is read with the
            // [0,0] index.
            scriptNode.Instance.Script = "Scale = Min(Width, Height) * Intensity / 250" + Environment.NewLine +
                "Output = Input[Scale * (DisplacementX[0,0] - 0.5), Scale * (DisplacementY[0,0] - 0.5)]";
            // The order of connector IDs, GenericFirstInput, 9002, 9003, 9004, GenericFirstOutput,
            // matches the order of nodes in the ConnectNodes array below.
            AddConnectorDefinition(scriptNode, ConnectorNames.OneInputMask, ConnectorId.GenericFirstInput, ConnectorDirection.Input, ConnectorKind.Mask);
            AddConnectorDefinition(scriptNode, ConnectorNames.DisplacementX, (ConnectorId)9002, ConnectorDirection.Input, ConnectorKind.Mask);
            AddConnectorDefinition(scriptNode, ConnectorNames.DisplacementY, (ConnectorId)9003, ConnectorDirection.Input, ConnectorKind.Mask);
            AddConnectorDefinition(scriptNode, ConnectorNames.Intensity, (ConnectorId)9004, ConnectorDirection.Input, ConnectorKind.Float);
            AddConnectorDefinition(scriptNode, ConnectorNames.OneOutputMask, ConnectorId.GenericFirstOutput, ConnectorDirection.Output, ConnectorKind.Mask);
            ConnectNodes(scriptNode, new NodeBase[]
            {
                inputNode,
                displacementXNode,
                displacementYNode,
                intensityNode,
                outputNode
            });
            ((GraphContainer)model.Content).AddNodes(new GraphNode[]
            {
                inputNode,
                displacementXNode,
                displacementYNode,
                intensityNode,
                scriptNode,
                outputNode
            });
            return customNodeFactory.CreateBaseCustomNode(model, nodeFactory, callback);
        }
        /// <summary>
        /// Builds a composite warp node that shifts the lookup into the input mask along one
        /// direction. The shift length comes from a single displacement mask scaled by Intensity,
        /// and the direction comes from the angle parameter.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateDirectionalWarpNode(App.Diagram.NodeFactory nodeFactory, CustomNodeFactory customNodeFactory, NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.Displacement, ConnectorId.SecondaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.Intensity, ConnectorId.Intensity, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.RotationAngle, ConnectorId.RotationAngle, ConnectorDirection.Parameter, ConnectorKind.Float)
            };
            var model = BuildColorNode<NodeModelId>(Category, NodeModelId.DirectionalWarpMask, ColorNodeDisplayNames.DirectionalWarpMask, default(Color), connectors);
            model.CategoryId = Category.Id;
            model.IsVisible = false;
            model.HelpPage = "Nodes/Nodes_MaskTransformation_DirectionalWarp.html";
            var inputNode = CreateTextNodeB(nodeFactory, "Input");
            var displacementNode = CreateTextNodeB(nodeFactory, "Displacement");
            var intensityNode = CreatePairValueNode(nodeFactory, "Intensity", ColorNodeDisplayNames.Intensity);
            // The angle node is named Angle, the identifier the script's CosD call reads, and it
            // is bound to the outer RotationAngle ID.
            var angleNode = CreatePairNodeE(nodeFactory, "Angle", ColorNodeDisplayNames.Angle);
            var scriptNode = CreateEmptyNode(nodeFactory);
            var outputNode = CreateValueNodeB(nodeFactory, "Output");
            inputNode.Instance.Connector = ConnectorId.PrimaryInputMask;
            displacementNode.Instance.Connector = ConnectorId.SecondaryInputMask;
            intensityNode.Instance.Connector = ConnectorId.Intensity;
            angleNode.Instance.Connector = ConnectorId.RotationAngle;
            outputNode.Instance.Connector = ConnectorId.PrimaryOutputMask;
            // Intensity gets the bounds 0 and 100 with 20 as its last argument. The angle gets
            // -180 and 180 with 0.
            SetRangeValues(intensityNode, 0f, 100f, 0, 20f);
            SetRangeValues(angleNode, -180f, 180f, 0, 0f);
            scriptNode.Instance.UseNeighborhood = true;
            // Trace on a 200×300 grid with Intensity 20 and a displacement sample of 1: scale is
            // 200, and delta = 0.5 × 20 × 200 / 400 = 5. With Angle 0, CosD gives 1, so deltaX is
            // 5. A sample of 0.5 gives a delta of 0, and a sample of 0 gives -5.
            scriptNode.Instance.Script = "scale = Min(Width, Height)" + Environment.NewLine +
                "delta = (Displacement[0,0] - 0.5) * Intensity * scale / 400" + Environment.NewLine +
                "deltaX = CosD(Angle) * delta" + Environment.NewLine +
                "deltaY = SinD(angle) * delta" + Environment.NewLine +
                "Output = Input[deltaX, deltaY]";
            // The connector IDs follow the same order as the nodes listed for ConnectNodes: input,
            // displacement, intensity, angle, output.
            AddConnectorDefinition(scriptNode, ConnectorNames.OneInputMask, ConnectorId.GenericFirstInput, ConnectorDirection.Input, ConnectorKind.Mask);
            AddConnectorDefinition(scriptNode, ConnectorNames.Displacement, (ConnectorId)9002, ConnectorDirection.Input, ConnectorKind.Mask);
            AddConnectorDefinition(scriptNode, ConnectorNames.Intensity, (ConnectorId)9003, ConnectorDirection.Input, ConnectorKind.Float);
            AddConnectorDefinition(scriptNode, ConnectorNames.RotationAngle, (ConnectorId)9004, ConnectorDirection.Input, ConnectorKind.Float);
            AddConnectorDefinition(scriptNode, ConnectorNames.OneOutputMask, ConnectorId.GenericFirstOutput, ConnectorDirection.Output, ConnectorKind.Mask);
            ConnectNodes(scriptNode, new NodeBase[]
            {
                inputNode,
                displacementNode,
                intensityNode,
                angleNode,
                outputNode
            });
            ((GraphContainer)model.Content).AddNodes(new GraphNode[]
            {
                inputNode,
                displacementNode,
                intensityNode,
                angleNode,
                scriptNode,
                outputNode
            });
            return customNodeFactory.CreateBaseCustomNode(model, nodeFactory, callback);
        }

        /// <summary>
        /// Connector creator for SetMinMaxValue. The nested initializer assigns MaxHeight on the
        /// existing Instance rather than replacing Instance. The direct cast to NodeModel throws if
        /// model is of another type.
        /// </summary>
        private ActivatedNode<HeightClampNode> CreateHeightClampNode(App.Diagram.NodeBase model)
        {
            return new ActivatedNode<HeightClampNode>((NodeModel)model)
            {
                Instance =
                {
                    MaxHeight = 1f
                }
            };
        }
        /// <summary>
        /// Recomputed on each access through GetNodeModel with nothing cached. The composite nodes
        /// read it twice: once for their Build call and once for CategoryId.
        /// </summary>
        private NodeCategory Category
        {
            get
            {
                return GetNodeModel(NodeModelCategoryId.MaskTransformation);
            }
        }
        /// <summary>
        /// Component creator used by CreateWarpNode. It builds the warp's outer model inside the
        /// supplied container, then renames the component's generic connector IDs to the fixed IDs
        /// declared in its list.
        /// </summary>
        private ComponentEntryModel CreateWarpComponent(int typeId, string title, List<ConnectorDefinition> definitions, IConnectionSource container, Point2 position, Guid guid, bool isNew)
        {
            List<ConnectorDefinition> connectors = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToModify, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.OutputMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.Intensity, ConnectorId.Intensity, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.Scale, ConnectorId.Scale, ConnectorDirection.Parameter, ConnectorKind.Float),
                CreateConnector(ConnectorNames.Seed, ConnectorId.Seed, ConnectorDirection.Parameter, ConnectorKind.Float)
            };
            ComponentEntryModel model = BuildSelectorNode<NodeModelId>(Category, NodeModelId.WarpMask, ColorNodeDisplayNames.WarpMask, connectors, (GraphContainer)container);
            model.IsVisible = false;
            model.HelpPage = "Nodes/Nodes_MaskTransformation_Warp.html";
            // The mandatory input and the output are renamed without labels. The optional inputs
            // also receive display names, with 12202 and 12203 becoming Scale and Seed.
            ReplaceConnectorId(model, ConnectorId.ComponentFirstMandatoryInput, ConnectorId.PrimaryInputMask);
            ReplaceConnectorId(model, ConnectorId.ComponentFirstOutput, ConnectorId.PrimaryOutputMask);
            ReplaceLabelledConnector(model, ConnectorId.ComponentFirstOptionalInput, ConnectorId.Intensity, ConnectorNames.Intensity);
            ReplaceLabelledConnector(model, (ConnectorId)12202, ConnectorId.Scale, ConnectorNames.Scale);
            ReplaceLabelledConnector(model, (ConnectorId)12203, ConnectorId.Seed, ConnectorNames.Seed);
            return model;
        }
    }
}

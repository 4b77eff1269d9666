/*
 * Builds descriptor and binding pairs for the nodes of a component graph, all filed under the
 * Component category. Each public method defines the node's connectors and model. It then pairs a
 * descriptor, which says how a node is created and cloned, with a binding, which says which
 * controller object wraps a created node. Input pairs get one output connector and ExtendedNode,
 * and output pairs get one input connector and TertiaryNode, with the controller picked by
 * ExitMode. Parameter pairs go through method_33 or CreateManipulatorPair with a typed node and
 * its controller. CreateComponentNodePair also writes the given factory into the inherited
 * innerFactory field, so each call replaces the value stored by the previous one.
 */
using Core;
using Graph;
using NodeAssembly.Data.Nodes;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TerrainNodes
{
	/// <summary>
	/// Sealed builder on top of NodeBuilderBase, which supplies the connector, model and wrapping
	/// helpers used throughout. Every method returns a fresh Tuple whose first item is the
	/// descriptor and whose second is the binding built for the same model.
	/// </summary>
	public sealed class ComponentGraphBuilder : NodeBuilderBase
	{
		public ComponentGraphBuilder()
		{
		}

		/// <summary>
		/// Uses the caller's ComponentEntryModel as it is instead of building one. New nodes come
		/// from CreateComponentNode and copies from CloneComponentNode. The binding wraps each live
		/// node in a MultiInputNode. The callback defaults to null and is handed to that wrapper
		/// without a check.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateComponentNodePair(ComponentEntryModel entryModel, App.Diagram.NodeFactory factory, NodeCallback callback = null)
		{
			// Assigned on every call before anything is built, so the field always holds the
			// factory of the most recent call.
			innerFactory = factory;
			NodeDescriptor descriptor = new NodeDescriptor(entryModel, new ConnectorCreator(CreateComponentNode), new CloneNodeHandler(CloneComponentNode));
			NodeBinding binding = new NodeBinding(entryModel, (NodeBase node) => new MultiInputNode(node, callback));
			return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
		}

		/// <summary>
		/// Input pairs all follow one pattern: one output connector with a matching ConnectorKind,
		/// wrapped into an inactive model by CreateEntryModel, then paired by CreateEntryPair. They
		/// differ only in names, connector id, kind and model id.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateTerrainInputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateOutputConnector(ConnectorNames.ComponentTerrainInput, ConnectorId.PrimaryOutputTerrain, ConnectorKind.Terrain);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentTerrainEntry, ColorNodeDisplayNames.ComponentTerrainInput, connector);
			return CreateEntryPair(model, callback);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateMaskInputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateOutputConnector(ConnectorNames.ComponentMaskInput, ConnectorId.PrimaryOutputMask, ConnectorKind.Mask);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentMaskEntry, ColorNodeDisplayNames.ComponentMaskInput, connector);
			return CreateEntryPair(model, callback);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateColorRampInputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateOutputConnector(ConnectorNames.ComponentColorRampInput, ConnectorId.PrimaryOutputColorRamp, ConnectorKind.ColorRamp);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentColorRampEntry, ColorNodeDisplayNames.ComponentColorRampInput, connector);
			return CreateEntryPair(model, callback);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateColorMapInputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateOutputConnector(ConnectorNames.ComponentColorMapInput, ConnectorId.PrimaryOutputColorMap, ConnectorKind.ColorMap);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentColorMapEntry, ColorNodeDisplayNames.ComponentColorMapInput, connector);
			return CreateEntryPair(model, callback);
		}

		/// <summary>
		/// The float input uses OutputFloatValue0 instead of a Primary connector id. The generic
		/// input below reuses that same id and differs only in its ConnectorKind.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateFloatInputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateOutputConnector(ConnectorNames.ComponentFloatInput, ConnectorId.OutputFloatValue0, ConnectorKind.Float);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentFloatEntry, ColorNodeDisplayNames.ComponentFloatInput, connector);
			return CreateEntryPair(model, callback);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateNormalMapInputPair(NodeCallback callback = null)
		{
			// The connector kind is NormalMap while the connector id and model id use the
			// VectorMap names. Keep these three values together when editing.
			ConnectorDefinition connector = CreateOutputConnector(ConnectorNames.ComponentNormalMapInput, ConnectorId.PrimaryOutputVectorMap, ConnectorKind.NormalMap);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentVectorMapEntry, ColorNodeDisplayNames.ComponentNormalMapInput, connector);
			return CreateEntryPair(model, callback);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateGenericInputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateOutputConnector(ConnectorNames.ComponentGenericInput, ConnectorId.OutputFloatValue0, ConnectorKind.Generic);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentGenericEntry, ColorNodeDisplayNames.ComponentGenericInput, connector);
			return CreateEntryPair(model, callback);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateFloatOrMaskInputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateOutputConnector(ConnectorNames.ComponentFloatOrMaskInput, ConnectorId.PrimaryOutputFloatOrMask, ConnectorKind.FloatOrMask);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentFloatOrMaskEntry, ColorNodeDisplayNames.ComponentFloatOrMaskInput, connector);
			return CreateEntryPair(model, callback);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateFileNameInputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateOutputConnector(ConnectorNames.ComponentFileNameInput, ConnectorId.PrimaryOutputFileName, ConnectorKind.FileName);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentFileNameEntry, ColorNodeDisplayNames.ComponentFileNameInput, connector);
			return CreateEntryPair(model, callback);
		}

		/// <summary>
		/// Output pairs mirror the input pairs. They use an input connector and go through
		/// CreateExitPair. Terrain and mask pass ExitMode.Inverted, so their binding builds a
		/// ConnectorLinkHandler.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateTerrainOutputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateInputConnector(ConnectorNames.ComponentTerrainOutput, ConnectorId.PrimaryInputTerrain, ConnectorKind.Terrain);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentTerrainExit, ColorNodeDisplayNames.ComponentTerrainOutput, connector);
			return CreateExitPair(model, callback, ExitMode.Inverted);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateMaskOutputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateInputConnector(ConnectorNames.ComponentMaskOutput, ConnectorId.PrimaryInputMask, ConnectorKind.Mask);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentMaskExit, ColorNodeDisplayNames.ComponentMaskOutput, connector);
			return CreateExitPair(model, callback, ExitMode.Inverted);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateColorRampOutputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateInputConnector(ConnectorNames.ComponentColorRampOutput, ConnectorId.PrimaryInputColorRamp, ConnectorKind.ColorRamp);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentColorRampExit, ColorNodeDisplayNames.ComponentColorRampOutput, connector);
			// The color ramp output and the rest of the outputs below, except float, use
			// ExitMode.Standard and get a ConnectorBehavior controller.
			return CreateExitPair(model, callback, ExitMode.Standard);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateColorMapOutputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateInputConnector(ConnectorNames.ComponentColorMapOutput, ConnectorId.PrimaryInputColorMap, ConnectorKind.ColorMap);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentColorMapExit, ColorNodeDisplayNames.ComponentColorMapOutput, connector);
			return CreateExitPair(model, callback, ExitMode.Standard);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateFloatOutputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateInputConnector(ConnectorNames.ComponentFloatOutput, ConnectorId.InputFloatValue0, ConnectorKind.Float);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentFloatExit, ColorNodeDisplayNames.ComponentFloatOutput, connector);
			// Only the float output passes ExitMode.Reversed, which makes CreateExitPair bind a
			// FloatConnectorSync.
			return CreateExitPair(model, callback, ExitMode.Reversed);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateNormalMapOutputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateInputConnector(ConnectorNames.ComponentNormalMapOutput, ConnectorId.PrimaryInputVectorMap, ConnectorKind.NormalMap);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentVectorMapExit, ColorNodeDisplayNames.ComponentNormalMapOutput, connector);
			return CreateExitPair(model, callback, ExitMode.Standard);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateGenericOutputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateInputConnector(ConnectorNames.ComponentGenericOutput, ConnectorId.InputFloatValue0, ConnectorKind.Generic);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentGenericExit, ColorNodeDisplayNames.ComponentGenericOutput, connector);
			return CreateExitPair(model, callback, ExitMode.Standard);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateFloatOrMaskOutputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateInputConnector(ConnectorNames.ComponentFloatOrMaskOutput, ConnectorId.PrimaryInputFloatOrMask, ConnectorKind.FloatOrMask);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentFloatOrMaskExit, ColorNodeDisplayNames.ComponentFloatOrMaskOutput, connector);
			return CreateExitPair(model, callback, ExitMode.Standard);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateFileNameOutputPair(NodeCallback callback = null)
		{
			ConnectorDefinition connector = CreateInputConnector(ConnectorNames.ComponentFileNameOutput, ConnectorId.PrimaryInputFileName, ConnectorKind.FileName);
			NodeModel model = CreateEntryModel(NodeModelId.ComponentFileNameExit, ColorNodeDisplayNames.ComponentFileNameOutput, connector);
			return CreateExitPair(model, callback, ExitMode.Standard);
		}

		/// <summary>
		/// Parameter pairs build their connector list here and hand it to method_33 with the node
		/// type as the generic argument. The callback goes both into the binding lambda and into
		/// method_33 directly. Float parameters use FloatRangeSetting nodes driven by a
		/// FloatParameterController.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateFloatParameterPair(NodeCallback callback = null)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				CreateConnector(ConnectorNames.ComponentFloatParameter, ConnectorId.OutputFloatValue0, ConnectorDirection.Output, ConnectorKind.Float)
			};
			BindingCallback bindingCallback = (NodeBase node) => new FloatParameterController(node, callback);
			return method_33<FloatRangeSetting>(NodeModelId.ComponentFloatParameter, ColorNodeDisplayNames.ComponentFloatParameter, list, bindingCallback, callback, ComponentCategory);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateAngleParameterPair(NodeCallback callback = null)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				CreateConnector(ConnectorNames.ComponentAngleParameter, ConnectorId.OutputFloatValue0, ConnectorDirection.Output, ConnectorKind.Float)
			};
			// The as cast gives null when the node is not an ActivatedNode<AngleNode>, and that
			// null is what ZeroDefaultHandler receives. The node type passed to method_33 must
			// therefore stay AngleNode.
			BindingCallback bindingCallback = (NodeBase node) => new ZeroDefaultHandler(node as ActivatedNode<AngleNode>, callback);
			return method_33<AngleNode>(NodeModelId.ComponentAngleParameter, ColorNodeDisplayNames.ComponentAngleParameter, list, bindingCallback, callback, ComponentCategory);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateTranslationXManipulatorPair(NodeCallback callback = null)
		{
			// Translation manipulators run from -2 to 2 with 2 decimal places and start at 0. For
			// example, a new TranslationX node gets MinimumValue -2, MaximumValue 2, DecimalPlaces
			// 2 and DefaultValue 0.
			return CreateManipulatorPair(NodeModelId.ComponentTranslationXManipulatorParameter, ColorNodeDisplayNames.ComponentTranslationXManipulatorParameter, ConnectorNames.ComponentTranslationXManipulatorParameter, ManipulatorKind.TranslationX, -2f, 2f, 2, 0f, callback);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateTranslationYManipulatorPair(NodeCallback callback = null)
		{
			return CreateManipulatorPair(NodeModelId.ComponentTranslationYManipulatorParameter, ColorNodeDisplayNames.ComponentTranslationYManipulatorParameter, ConnectorNames.ComponentTranslationYManipulatorParameter, ManipulatorKind.TranslationY, -2f, 2f, 2, 0f, callback);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateScaleXManipulatorPair(NodeCallback callback = null)
		{
			// Scale manipulators run from 0.2 to 5 with 2 decimal places and start at 1. Their
			// range does not include 0.
			return CreateManipulatorPair(NodeModelId.ComponentScaleXManipulatorParameter, ColorNodeDisplayNames.ComponentScaleXManipulatorParameter, ConnectorNames.ComponentScaleXManipulatorParameter, ManipulatorKind.ScaleX, 0.2f, 5f, 2, 1f, callback);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateScaleYManipulatorPair(NodeCallback callback = null)
		{
			return CreateManipulatorPair(NodeModelId.ComponentScaleYManipulatorParameter, ColorNodeDisplayNames.ComponentScaleYManipulatorParameter, ConnectorNames.ComponentScaleYManipulatorParameter, ManipulatorKind.ScaleY, 0.2f, 5f, 2, 1f, callback);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateRotationManipulatorPair(NodeCallback callback = null)
		{
			// Rotation runs from -180 to 180 with 0 decimal places, so it shows whole numbers, and
			// starts at 0.
			return CreateManipulatorPair(NodeModelId.ComponentRotationManipulatorParameter, ColorNodeDisplayNames.ComponentRotationManipulatorParameter, ConnectorNames.ComponentRotationManipulatorParameter, ManipulatorKind.Rotation, -180f, 180f, 0, 0f, callback);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateFileNameParameterPair(NodeCallback callback = null)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				CreateConnector(ConnectorNames.ComponentFileNameParameter, ConnectorId.PrimaryOutputFileName, ConnectorDirection.Output, ConnectorKind.FileName)
			};
			// The binding casts to ActivatedNode<ExportSettings2>, matching the type argument
			// given to method_33 on the next line.
			BindingCallback bindingCallback = (NodeBase node) => new OutputFileNameUpdater(node as ActivatedNode<ExportSettings2>, callback);
			return method_33<ExportSettings2>(NodeModelId.ComponentFileNameParameter, ColorNodeDisplayNames.ComponentFileNameParameter, list, bindingCallback, callback, ComponentCategory);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateEnumParameterPair(NodeCallback callback = null)
		{
			// Enum and bool parameters both publish their value on a Float connector at
			// OutputFloatValue0. Each has its own node type and controller.
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				CreateConnector(ConnectorNames.ComponentEnumParameter, ConnectorId.OutputFloatValue0, ConnectorDirection.Output, ConnectorKind.Float)
			};
			BindingCallback bindingCallback = (NodeBase node) => new EnumParameterController(node, callback);
			return method_33<EnumParameter>(NodeModelId.ComponentEnumParameter, ColorNodeDisplayNames.ComponentEnumParameter, list, bindingCallback, callback, ComponentCategory);
		}

		public Tuple<NodeDescriptor, NodeBinding> CreateBoolParameterPair(NodeCallback callback = null)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				CreateConnector(ConnectorNames.ComponentBoolParameter, ConnectorId.OutputFloatValue0, ConnectorDirection.Output, ConnectorKind.Float)
			};
			BindingCallback bindingCallback = (NodeBase node) => new BoolParameterController(node, callback);
			return method_33<CheckboxNode>(NodeModelId.ComponentBoolParameter, ColorNodeDisplayNames.ComponentBoolParameter, list, bindingCallback, callback, ComponentCategory);
		}

		/// <summary>
		/// The model must be a ComponentEntryModel, or the cast throws InvalidCastException.
		/// method_28 is attached to StateLoading and method_29 to StateSaving before method_30,
		/// method_31 and method_32 run. Those three run in that order on the node's binding graph,
		/// the first two also with the model's Graph and the node's ReferenceMapper instance.
		/// </summary>
		private GraphNode CreateComponentNode(App.Diagram.NodeBase model)
		{
			ComponentEntryModel entryModel = (ComponentEntryModel)model;
			ActivatedNode<ReferenceMapper> node = new ActivatedNode<ReferenceMapper>(entryModel);
			node.StateLoading += new Action<NodeBase, DataWriter>(method_28);
			node.StateSaving += new Action<NodeBase, DataReader>(method_29);
			method_30(node.Binding.Graph, entryModel.Graph, node.Instance);
			method_31(node.Binding.Graph, entryModel.Graph, node.Instance);
			method_32(node.Binding.Graph);
			return node;
		}

		/// <summary>
		/// A clone is not a member-wise copy. It is a new node built from the source's model
		/// through CreateComponentNode, so it gets its own event handlers and graph setup.
		/// method_27 then gets both nodes. Label and Title are copied last, so they override
		/// anything set earlier.
		/// </summary>
		private GraphNode CloneComponentNode(GraphNode source)
		{
			GraphNode clone = CreateComponentNode(source.Model);
			method_27(clone, source);
			clone.Label = source.Label;
			clone.Title = source.Title;
			return clone;
		}

		/// <summary>
		/// Shared by the five manipulator pairs. The descriptor lambda captures kind, range,
		/// precision and default value. Every node created through it is therefore a Manipulator
		/// set to those values, written straight after WrapParameterNode returns. Copies go through
		/// CloneNodeWrapper&lt;Manipulator&gt; instead of this lambda.
		/// </summary>
		private Tuple<NodeDescriptor, NodeBinding> CreateManipulatorPair(NodeModelId modelId, string displayName, string connectorName, ManipulatorKind kind, float minValue, float maxValue, int precision, float defaultValue, NodeCallback callback = null)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				CreateConnector(connectorName, ConnectorId.OutputFloatValue0, ConnectorDirection.Output, ConnectorKind.Float)
			};
			NodeModel model = BuildParameterNode<NodeModelId>(ComponentCategory, modelId, displayName, default(Color), list);
			NodeDescriptor descriptor = new NodeDescriptor(model, nodeModel =>
			{
				ActivatedNode<Manipulator> node = WrapParameterNode<Manipulator>(nodeModel);
				node.Instance.ManipulatorKind = kind;
				node.Instance.MinimumValue = minValue;
				node.Instance.MaximumValue = maxValue;
				node.Instance.DecimalPlaces = precision;
				node.Instance.DefaultValue = defaultValue;
				return node;
			}, new CloneNodeHandler(CloneNodeWrapper<Manipulator>));
			// The binding casts to ActivatedNode<Manipulator>, the type the descriptor lambda
			// above creates.
			BindingCallback bindingCallback = (NodeBase node) => new ManipulatorController(node as ActivatedNode<Manipulator>, callback);
			NodeBinding binding = new NodeBinding(model, bindingCallback);
			return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
		}

		/// <summary>
		/// Used for both input and output models, since the connector's direction is set by the
		/// caller. IsActive is set to false after BuildParameterNode returns, so every model made
		/// here ends up inactive whatever the builder set.
		/// </summary>
		private NodeModel CreateEntryModel(NodeModelId modelId, string displayName, ConnectorDefinition connector)
		{
			NodeModel model = BuildParameterNode<NodeModelId>(ComponentCategory, modelId, displayName, default(Color), new List<ConnectorDefinition>
			{
				connector
			});
			model.IsActive = false;
			return model;
		}

		/// <summary>
		/// Input nodes are created and cloned as ExtendedNode. The binding wraps each in a
		/// NamedNodeBase carrying the callback.
		/// </summary>
		private Tuple<NodeDescriptor, NodeBinding> CreateEntryPair(NodeModel model, NodeCallback callback)
		{
			NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(WrapParameterNode<ExtendedNode>), new CloneNodeHandler(CloneNodeWrapper<ExtendedNode>));
			NodeBinding binding = new NodeBinding(model, (NodeBase node) => new NamedNodeBase(node, callback));
			return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
		}

		/// <summary>
		/// Output nodes are always created and cloned as TertiaryNode. Only the controller in the
		/// binding depends on mode.
		/// </summary>
		private Tuple<NodeDescriptor, NodeBinding> CreateExitPair(NodeModel model, NodeCallback callback, ExitMode mode = ExitMode.Standard)
		{
			NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(WrapParameterNode<TertiaryNode>), new CloneNodeHandler(CloneNodeWrapper<TertiaryNode>));
			NodeBinding binding;
			// Reversed picks FloatConnectorSync, Inverted picks ConnectorLinkHandler, and Standard
			// or any other value falls to ConnectorBehavior. Each one casts the node to
			// ActivatedNode<TertiaryNode>, matching the descriptor above.
			switch (mode)
			{
			case ExitMode.Reversed:
				binding = new NodeBinding(model, (NodeBase node) => new FloatConnectorSync(node as ActivatedNode<TertiaryNode>, callback));
				break;
			case ExitMode.Inverted:
				binding = new NodeBinding(model, (NodeBase node) => new ConnectorLinkHandler(node as ActivatedNode<TertiaryNode>, callback));
				break;
			default:
				binding = new NodeBinding(model, (NodeBase node) => new ConnectorBehavior(node as ActivatedNode<TertiaryNode>, callback));
				break;
			}
			return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
		}

		/// <summary>
		/// Looked up through GetNodeModel with NodeModelCategoryId.Component on every read, not
		/// stored in a field.
		/// </summary>
		private NodeCategory ComponentCategory
		{
			get
			{
				return GetNodeModel(NodeModelCategoryId.Component);
			}
		}

		/// <summary>
		/// Selects which controller CreateExitPair binds to an output node. Standard, the first
		/// member, is also the parameter's default value.
		/// </summary>
		private enum ExitMode
		{
			Standard,
			Reversed,
			Inverted
		}
	}
}

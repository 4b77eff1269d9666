/*
 * Builds and wires diagram nodes for derived factories. Connector definitions are made from typed
 * ids and kinds cast to int. The Build methods arrange the enabled connectors with a
 * ConnectorLayout and take the node size and header geometry from it. The Create methods ask an
 * App.Diagram.NodeFactory for a node by fixed id, cast it to the expected ActivatedNode wrapper
 * and fill in caption, title or code. The remaining methods edit nodes that already exist: they
 * add dynamic connectors, link nodes through ConnectionCommand, set float ranges and re-point
 * connectors inside a component's content graph.
 */
using Core;
using Graph;
using NodeAssembly.Data.Nodes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace TerrainNodes
{
	public class NodeFactory
	{
		/// <summary>
		/// Resolves the category provider from the service locator on every call instead of holding
		/// on to it.
		/// </summary>
		protected NodeCategory GetNodeModel(NodeModelCategoryId categoryId) => ServiceLocator.Resolve<INodeCategoryProvider>().GetCategory(categoryId);

		protected ConnectorDefinition CreateInputConnector(string name, ConnectorId connectorId, ConnectorKind kind) => this.CreateConnector(name, connectorId, ConnectorDirection.Input, kind);

		protected ConnectorDefinition CreateOutputConnector(string name, ConnectorId connectorId, ConnectorKind kind) => this.CreateConnector(name, connectorId, ConnectorDirection.Output, kind);

		/// <summary>
		/// Ids and kinds are stored as ints, and connectors made here get a default position and no
		/// flags, unlike AddConnectorDefinition, which marks its connectors Dynamic.
		/// </summary>
		protected ConnectorDefinition CreateConnector(string name, ConnectorId connectorId, ConnectorDirection direction, ConnectorKind kind) => new ConnectorDefinition(name, (int)connectorId, direction, (int)kind, default(Point2), ConnectorFlags.None);

		protected NodeModel CreateParameterNode<T>(NodeCategory category, T type, string title, Color color) where T : IConvertible => this.BuildParameterNode<T>(category, type, title, color, new List<ConnectorDefinition>());

		protected NodeModel CreateParameterNodeWithConnector<T>(NodeCategory category, T type, string title, Color color, ConnectorDefinition connector) where T : IConvertible => this.BuildParameterNode<T>(category, type, title, color, new List<ConnectorDefinition>() { connector });

		/// <summary>
		/// The layout only sees enabled connectors, but the model receives the full list, disabled
		/// ones included; the node size and all header geometry come from the arranged layout.
		/// </summary>
		protected NodeModel BuildParameterNode<T>(NodeCategory category, T type, string title, Color color, List<ConnectorDefinition> connectors) where T : IConvertible
		{
			ConnectorLayout layout = new ConnectorLayout();
			layout.Arrange(connectors.Where(connector => connector.IsEnabled));
			// For an enum type argument this gives its underlying integer value, which becomes the
			// node's type id; for enums the culture has no effect.
			int typeId = type.ToInt32(CultureInfo.CurrentCulture);
			return new NodeModel(category, typeId, title, connectors, layout.Size, color, true)
			{
				Layout = layout,
				Header = new NodeHeader(title, layout.HeaderLocation, layout.HeaderSize, layout.HeaderTextLocation, null, 0f, default(Color))
			};
		}

		/// <summary>
		/// Follows the same layout steps as BuildParameterNode, but produces a component entry that
		/// holds the given content graph and takes no color.
		/// </summary>
		protected ComponentEntryModel BuildSelectorNode<T>(NodeCategory category, T type, string title, List<ConnectorDefinition> connectors, GraphContainer content) where T : IConvertible
		{
			ConnectorLayout layout = new ConnectorLayout();
			layout.Arrange(connectors.Where(connector => connector.IsEnabled));
			int typeId = type.ToInt32(CultureInfo.CurrentCulture);
			return new ComponentEntryModel(category, typeId, title, connectors, content, layout.Size, null)
			{
				Layout = layout,
				Header = new NodeHeader(title, layout.HeaderLocation, layout.HeaderSize, layout.HeaderTextLocation, null, 0f, default(Color))
			};
		}

		/// <summary>
		/// Works like BuildSelectorNode, but every color node starts with its own new, empty
		/// content graph and gets its color through the Color property.
		/// </summary>
		protected ColorNode BuildColorNode<T>(NodeCategory category, T type, string title, Color color, List<ConnectorDefinition> connectors) where T : IConvertible
		{
			ConnectorLayout layout = new ConnectorLayout();
			layout.Arrange(connectors.Where(connector => connector.IsEnabled));
			int typeId = type.ToInt32(CultureInfo.CurrentCulture);
			return new ColorNode(category, typeId, title, connectors, new GraphContainer(), layout.Size, null)
			{
				Color = color,
				Layout = layout,
				Header = new NodeHeader(title, layout.HeaderLocation, layout.HeaderSize, layout.HeaderTextLocation, null, 0f, default(Color))
			};
		}

		/// <summary>
		/// The model must be a NodeModel, or the cast throws.
		/// </summary>
		protected ActivatedNode<T> WrapParameterNode<T>(App.Diagram.NodeBase model) where T : IGraphNode, new() => new ActivatedNode<T>((NodeModel)model);

		/// <summary>
		/// The copy shares the source's Model object, takes its caption and description, and copies
		/// the wrapped instance's state through CopyFrom; source must really be an
		/// ActivatedNode&lt;T&gt;, or the cast at the CopyFrom step throws.
		/// </summary>
		protected ActivatedNode<T> CloneNodeWrapper<T>(GraphNode source) where T : IGraphNode, new()
		{
			ActivatedNode<T> result = new ActivatedNode<T>(source.Model)
			{
				Caption = source.Caption,
				Description = source.Description
			};
			result.Instance.CopyFrom(((ActivatedNode<T>)(object)source).Instance);
			return result;
		}

		/// <summary>
		/// Each Create method below asks the diagram factory for a fixed node id and casts the
		/// result to the wrapper type it returns, so the id and the wrapper type must agree, or the
		/// cast throws.
		/// </summary>
		protected ActivatedNode<DepositionNode> CreateTextNodeA(App.Diagram.NodeFactory factory, string caption)
		{
			var node = (ActivatedNode<DepositionNode>)(object)factory.CreateNode(30003);
			node.Caption = caption;
			return node;
		}

		protected ActivatedNode<DepositionNode> CreateTextNodeB(App.Diagram.NodeFactory factory, string caption)
		{
			var node = (ActivatedNode<DepositionNode>)(object)factory.CreateNode(30004);
			node.Caption = caption;
			return node;
		}

		protected ActivatedNode<ScatterNode> CreateValueNodeA(App.Diagram.NodeFactory factory, string caption)
		{
			var node = (ActivatedNode<ScatterNode>)(object)factory.CreateNode(30005);
			node.Caption = caption;
			return node;
		}

		protected ActivatedNode<ScatterNode> CreateValueNodeB(App.Diagram.NodeFactory factory, string caption)
		{
			var node = (ActivatedNode<ScatterNode>)(object)factory.CreateNode(30006);
			node.Caption = caption;
			return node;
		}

		/// <summary>
		/// The title is written both to the instance and to the wrapper's caption, so the two start
		/// out equal; code goes only to the instance.
		/// </summary>
		protected ActivatedNode<FractalNode> CreatePairValueNode(App.Diagram.NodeFactory factory, string title, string code)
		{
			var node = (ActivatedNode<FractalNode>)(object)factory.CreateNode(30007);
			node.Instance.Title = title;
			node.Caption = title;
			node.Instance.Code = code;
			return node;
		}

		protected ActivatedNode<ClampNode> CreatePairNodeA(App.Diagram.NodeFactory factory, string title, string code)
		{
			var node = (ActivatedNode<ClampNode>)(object)factory.CreateNode(30010);
			node.Instance.Title = title;
			node.Caption = title;
			node.Instance.Code = code;
			return node;
		}

		protected ActivatedNode<ClampNode> CreatePairNodeB(App.Diagram.NodeFactory factory, string title, string code)
		{
			var node = (ActivatedNode<ClampNode>)(object)factory.CreateNode(30011);
			node.Instance.Title = title;
			node.Caption = title;
			node.Instance.Code = code;
			return node;
		}

		protected ActivatedNode<ClampNode> CreatePairNodeC(App.Diagram.NodeFactory factory, string title, string code)
		{
			var node = (ActivatedNode<ClampNode>)(object)factory.CreateNode(30012);
			node.Instance.Title = title;
			node.Caption = title;
			node.Instance.Code = code;
			return node;
		}

		protected ActivatedNode<ClampNode> CreatePairNodeD(App.Diagram.NodeFactory factory, string title, string code)
		{
			var node = (ActivatedNode<ClampNode>)(object)factory.CreateNode(30013);
			node.Instance.Title = title;
			node.Caption = title;
			node.Instance.Code = code;
			return node;
		}

		protected ActivatedNode<ClampNode> CreatePairNodeE(App.Diagram.NodeFactory factory, string title, string code)
		{
			var node = (ActivatedNode<ClampNode>)(object)factory.CreateNode(30014);
			node.Instance.Title = title;
			node.Caption = title;
			node.Instance.Code = code;
			return node;
		}

		/// <summary>
		/// Unlike the other Create methods, this leaves the caption as the factory set it.
		/// </summary>
		protected ActivatedNode<NeighborhoodScriptNode> CreateEmptyNode(App.Diagram.NodeFactory factory) => (ActivatedNode<NeighborhoodScriptNode>)(object)factory.CreateNode(30002);

		/// <summary>
		/// Connectors added here carry the Dynamic flag and a default position.
		/// </summary>
		protected void AddConnectorDefinition(NodeBase node, string name, ConnectorId connectorId, ConnectorDirection direction, ConnectorKind kind) => node.AddConnector(new ConnectorDefinition(name, (int)connectorId, direction, (int)kind, default(Point2), ConnectorFlags.Dynamic));

		/// <summary>
		/// Sources that have output connectors (entries, parameters) go to the target's inputs
		/// 9001, 9002, ..., the rest (exits) to its outputs 9101, 9102, ...; two counters keep the
		/// two ranges numbered independently, so three sources with outputs and two without use
		/// 9001-9003 and 9101-9102.
		/// </summary>
		protected void ConnectNodes(NodeBase target, params NodeBase[] sources)
		{
			int primaryIndex = 0;
			int secondaryIndex = 0;
			// Sources are numbered in argument order, and with no sources nothing is connected.
			foreach (NodeBase source in sources)
			{
				// The link always starts at the source's first connector, whatever its direction;
				// a source with no connectors makes First throw.
				int connectorIndex = source.Connectors.First().Index;
				if (source.OutputConnectors.Any())
				{
                    // Each ConnectionCommand executes at once, so the links are made one by one as
                    // the loop runs.
                    new ConnectionCommand(new ConnectorLink(source, connectorIndex), new ConnectorLink(target, 9001 + primaryIndex)).Execute();
					primaryIndex++;
				}
				else
				{
                    new ConnectionCommand(new ConnectorLink(source, connectorIndex), new ConnectorLink(target, 9101 + secondaryIndex)).Execute();
					secondaryIndex++;
				}
			}
		}

		protected void SetRangeValues(NodeBase node, float minimum, float maximum, int decimalPlaces, float defaultValue)
		{
			// The node's data must be a FloatRangeSetting, and the four values are stored exactly
			// as passed.
			FloatRangeSetting setting = (FloatRangeSetting)(object)node.NodeData;
			setting.MinimumValue = minimum;
			setting.MaximumValue = maximum;
			setting.DecimalPlaces = decimalPlaces;
			setting.DefaultValue = defaultValue;
		}

		/// <summary>
		/// Only the first node in the content graph whose data links to oldConnector is changed; if
		/// no node does, First throws.
		/// </summary>
		protected void ReplaceConnectorId(ComponentEntryModel entry, ConnectorId oldConnector, ConnectorId newConnector) =>  (NodeSequenceExtensions.ToNodesFromReadOnlyList((GraphContainer)(object)entry.Content).First(node => node.NodeData is IConnectorLink link && link.Connector == oldConnector).NodeData as IConnectorLink).Connector = newConnector;

		/// <summary>
		/// Finds the first editor node bound to oldConnector and sets its caption, its editor title
		/// and its connector together, so the node's label and the editor's title end up the same.
		/// </summary>
		protected void ReplaceLabelledConnector(ComponentEntryModel entry, ConnectorId oldConnector, ConnectorId newConnector, string label)
		{
			NodeBase node = (from candidate in NodeSequenceExtensions.ToNodesFromReadOnlyList((GraphContainer)(object)entry.Content)
							   where candidate.NodeData is INodeEditor candidateEditor && ((IConnectorLink)candidateEditor).Connector == oldConnector
							   select candidate).First();
			INodeEditor editor = (INodeEditor)(object)node.NodeData;
			node.Caption = label;
			editor.Title = label;
			((IConnectorLink)editor).Connector = newConnector;
		}
	}
}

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
	/// The base of the builders of component and custom nodes: the node-model helpers of
	/// NodeFactory under the names these builders use, and what a component node's instance
	/// needs: its own copy of its model's inner graph, and the inner parameters' values saved,
	/// read and cloned with the node.
	/// </summary>
	public abstract class NodeBuilderBase : NodeFactory
	{
		/// <summary>
		/// The registry the inner nodes of a component are copied with.
		/// </summary>
		protected App.Diagram.NodeFactory innerFactory;

		/// <summary>
		/// The node type of a parameter node inside a component: settings T, one model.
		/// </summary>
		protected Tuple<NodeDescriptor, NodeBinding> method_33<T>(NodeModelId modelId, string title, List<ConnectorDefinition> connectors, BindingCallback bindingCallback, NodeCallback callback, NodeCategory category) where T : IGraphNode, new()
		{
			NodeModel model = BuildParameterNode(category, modelId, title, default(Color), connectors);
			NodeDescriptor descriptor = new NodeDescriptor(model, WrapParameterNode<T>, CloneNodeWrapper<T>);
			return new Tuple<NodeDescriptor, NodeBinding>(descriptor, new NodeBinding(model, bindingCallback));
		}

		/// <summary>
		/// A clone takes the values the source's inner nodes hold (its parameters).
		/// </summary>
		protected void method_27(GraphNode clone, GraphNode source)
		{
			Dictionary<Shape, Shape> sourceMap = Mapper(source).ReferenceMap;
			foreach (KeyValuePair<Shape, Shape> pair in Mapper(clone).ReferenceMap)
			{
				if (sourceMap.TryGetValue(pair.Key, out Shape inner) && inner is NodeBase sourceNode)
				{
					((ICopyable)((NodeBase)pair.Value).NodeData).CopyFrom((ICopyable)sourceNode.NodeData);
				}
			}
		}

		/// <summary>
		/// Saves the settings of the inner parameter nodes with the component node, each under
		/// its identifier, so they are found again when the model's graph has changed.
		/// </summary>
		protected void method_28(NodeBase node, DataWriter writer)
		{
			List<NodeBase> editors = InnerEditors(node).ToList();
			using (SerializationScope.BeginWrite(writer, ParameterKey.Generation4))
			{
				writer.WriteInt32(editors.Count);
				foreach (NodeBase editor in editors)
				{
					using (SerializationScope.BeginWrite(writer, ParameterKey.Erosion0))
					{
						writer.WriteGuid(((IConnectorLink)editor.NodeData).Identifier);
						((IBatchInfo)editor.NodeData).Serialize(writer);
					}
				}
			}
		}

		/// <summary>
		/// Reads what method_28 saved; a value whose parameter is gone is skipped.
		/// </summary>
		protected void method_29(NodeBase node, DataReader reader)
		{
			if (!reader.TryEnterSection(ParameterKey.Generation4, ReadFlags.Optional))
			{
				return;
			}
			List<NodeBase> editors = InnerEditors(node).ToList();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				using (SerializationScope.BeginRead(reader, ParameterKey.Erosion0))
				{
					Guid identifier = reader.ReadGuid();
					NodeBase editor = editors.FirstOrDefault(candidate => ((IConnectorLink)candidate.NodeData).Identifier == identifier);
					if (editor != null)
					{
						((IBatchInfo)editor.NodeData).Deserialize(reader);
					}
				}
			}
			reader.ExitSection(ParameterKey.Generation4);
		}

		/// <summary>
		/// The instance's inner graph gets a copy of each node of the model's graph; the mapper
		/// keeps which copy stands for which model node.
		/// </summary>
		protected void method_30(IConnectionSource target, IConnectionSource source, ReferenceMapper mapper)
		{
			foreach (GraphNode node in ((GraphContainer)source).Regions)
			{
				GraphNode copy = innerFactory.ClonePort(node);
				copy.Position = node.Position;
				((GraphContainer)target).AddRegion(copy);
				mapper.ReferenceMap[node] = copy;
			}
		}

		/// <summary>
		/// The copies are linked as the model's nodes are.
		/// </summary>
		protected void method_31(IConnectionSource target, IConnectionSource source, ReferenceMapper mapper)
		{
			foreach (GraphNode node in ((GraphContainer)source).Regions)
			{
				foreach (ConnectorDefinition connector in node.AllConnectors.Where(input => input.Kind != ConnectorDirection.Output))
				{
					foreach (ConnectorLink link in node.FindLinks(connector.Id) ?? Enumerable.Empty<ConnectorLink>())
					{
						GraphNode copy = (GraphNode)mapper.ReferenceMap[node];
						GraphNode linked = (GraphNode)mapper.ReferenceMap[link.Node];
						new ConnectionCommand(new ConnectorLink(linked, link.Index), new ConnectorLink(copy, connector.Id)).Execute();
					}
				}
			}
		}

		/// <summary>
		/// A copied inner node starts outdated, so the instance computes with its own inputs.
		/// </summary>
		protected void method_32(IConnectionSource target)
		{
			foreach (NodeBase node in NodeSequenceExtensions.ToNodesFromReadOnlyList((GraphContainer)target))
			{
				node.State = NodeState.Outdated;
			}
		}

		private static ReferenceMapper Mapper(GraphNode node) => (ReferenceMapper)((NodeBase)node).NodeData;

		private static IEnumerable<NodeBase> InnerEditors(NodeBase node)
		{
			return NodeSequenceExtensions.ToNodesFromReadOnlyList((GraphContainer)node.Binding.Graph).Where(inner => inner.NodeData is INodeEditor).OrderBy(inner => ((IConnectorLink)inner.NodeData).Identifier);
		}
	}
}

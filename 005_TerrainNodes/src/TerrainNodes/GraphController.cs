using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Diagram;
using Core;
using Graph;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	/// <summary>
	/// The graph editor's controller for terrain graphs. Besides the editing of 003's controller
	/// it makes components (a selection replaced by one component node) and custom nodes, opens a
	/// component's graph for editing and puts the edited graph in place (its instances replaced
	/// as one step), renames the nodes that stand for a component's connectors together with the
	/// connector, and reads documents with their component node types. Each component model of
	/// the document is a node type of the registry while it is on the document.
	/// </summary>
	public sealed class GraphController : ConfigurableLayoutCommands
	{
		private readonly GraphEditor graphEditor;

		private readonly NodeCallback callback;

		/// <summary>
		/// The components open for editing, innermost last: the graph they were opened from, the
		/// model and the copy of it being edited.
		/// </summary>
		private readonly Stack<Tuple<Board, ComponentEntryModel, ComponentEntryModel>> openComponents = new Stack<Tuple<Board, ComponentEntryModel, ComponentEntryModel>>();

		public GraphController(App.Diagram.NodeFactory nodeFactory, GraphEditor graphEditor, NodeCallback callback)
			: base(nodeFactory)
		{
			this.graphEditor = graphEditor;
			this.callback = callback;
			CommandBus.CommandPublished += OnCommand;
		}

		/// <summary>
		/// The component whose graph is being edited, or null.
		/// </summary>
		public ComponentEntryModel OpenComponent => openComponents.Count > 0 ? openComponents.Peek().Item3 : null;

		/// <summary>
		/// The open document, also while one of its components is open for editing.
		/// </summary>
		public Board Document => openComponents.Count > 0 ? openComponents.Last().Item1 : CurrentBoard;

		/// <summary>
		/// New components go to the component library category.
		/// </summary>
		public override int MaxItems => (int)NodeModelCategoryId.ComponentLibrary;

		/// <summary>
		/// The categories a component can be listed under; the component library is among them
		/// also before any component is in it.
		/// </summary>
		public override IEnumerable<Link> GetTargets(TargetScope scope) => Catalog.Categories.Union(new[] { Catalog.GetCategory(NodeModelCategoryId.ComponentLibrary) });

		public override bool CanGroup(IEnumerable<Shape> items) => items.OfType<WorldState>().Any();

		public override NodeModel CreateGroup(string name, IEnumerable<Shape> items)
		{
			return new NodeGraphBuilder(nodeFactory).CreateNode(Catalog.GetCategory(NodeModelCategoryId.ComponentLibrary), NextComponentId(), name, items);
		}

		/// <summary>
		/// The selection is replaced by a node of the new component, wired as the selection was.
		/// </summary>
		public override void AddToGroup(NodeModel group, List<Shape> items)
		{
			Executor.Execute(new ChainedNodeSession(CurrentBoard, nodeFactory, (ComponentEntryModel)group, items));
		}

		/// <summary>
		/// A new custom node model (an input, a strength parameter, a GPU script and an output; or,
		/// advanced, a Python script and its two outputs) and a node of it at the position, as one
		/// step.
		/// </summary>
		public void CreateCustomNode(Point2 position, TerrainGraphBuilder.BuildMode mode = TerrainGraphBuilder.BuildMode.Basic)
		{
			ColorNode model = new TerrainGraphBuilder(nodeFactory).CreateNode(Catalog.GetCategory(NodeModelCategoryId.CustomNodeLibrary), NextComponentId(), ColorNodeDisplayNames.CustomNode, mode);
			Executor.Execute(new ComponentSession(model, CurrentBoard, nodeFactory, position));
		}

		/// <summary>
		/// A copy of the component's model to edit; its graph is what the view shows until the
		/// component is closed.
		/// </summary>
		public Board OpenComponentOf(WorldState node)
		{
			ComponentEntryModel model = (ComponentEntryModel)node.Model;
			ComponentEntryModel copy = model is ColorNode colorNode ? new TerrainGraphBuilder(nodeFactory).CopyNode(colorNode, colorNode.Id, true) : new NodeGraphBuilder(nodeFactory).CloneNode(model, model.Id, true);
			openComponents.Push(Tuple.Create(CurrentBoard, model, copy));
			// The script of a custom node open for editing is compiled for the node it was opened
			// from (its shader is that node's).
			foreach (NodeBase script in NodeSequenceExtensions.ToNodesFromReadOnlyList((Board)copy.Content).Where(inner => inner.NodeData is IGridCell))
			{
				((IGridCell)script.NodeData).Node = node;
			}
			return (Board)copy.Content;
		}

		/// <summary>
		/// The edited copy takes the model's place: its connectors follow the nodes that stand for
		/// them, and each node of the component is replaced by one of the copy that keeps its
		/// parameters and wires (one undoable step). Gives the graph the component was opened from.
		/// </summary>
		public Board CloseComponent()
		{
			Tuple<Board, ComponentEntryModel, ComponentEntryModel> open = openComponents.Pop();
			ComponentEntryModel copy = open.Item3;
			UpdateConnectors(copy);
			Executor.Execute(new ActionBuilder(nodeFactory, open.Item1).BuildActions(new List<ComponentEntryModel> { copy }, string.Format(CommandStrings.UpdateComponentParameterNode, copy.Name)));
			return open.Item1;
		}

		/// <summary>
		/// A component node pasted from another document brings its node type (its model comes
		/// into the document with the paste).
		/// </summary>
		protected override Shape CloneItem(Shape item)
		{
			if (item is WorldState node && node.Source is ComponentNodeModel model && !nodeFactory.Contains(model.Int32_0))
			{
				nodeFactory.Add(ComponentType(model));
			}
			return base.CloneItem(item);
		}

		/// <summary>
		/// A node that stands for a connector of a component (an entry, exit or parameter) is
		/// renamed with the connector: of the component being edited, or of the component node it
		/// is inside of.
		/// </summary>
		public override CommandResult SetNodeText(WorldState node, string firstText, string secondText)
		{
			if (node is NodeBase inner && inner.NodeData is IConnectorLink link && firstText != node.Label)
			{
				ComponentEntryModel open = OpenComponent;
				if (open != null && open.Content == CurrentBoard && open.Connectors.Any(connector => connector.Id == (int)link.Connector))
				{
					Executor.Execute(inner.NodeData is INodeEditor ? (ns1.ICommand)new RenameComponentCommand(inner, open, firstText, node.Label) : new ConnectorRenameCommand(inner, open, firstText, node.Label));
					return CommandResult.Success;
				}
				if (link.Node != null)
				{
					Executor.Execute(inner.NodeData is INodeEditor ? (ns1.ICommand)new ParameterRenameCommand(inner, firstText, node.Label) : new NodeRenameCommand(inner, firstText, node.Label));
					return CommandResult.Success;
				}
			}
			return base.SetNodeText(node, firstText, secondText);
		}

		/// <summary>
		/// Reads a document; its component models become node types.
		/// </summary>
		public Board Read(DataReader reader)
		{
			NodeSerializer.NodeCreator createModel = (id, name, connectors, graph, size, guid, custom) => custom
				? new TerrainGraphBuilder(nodeFactory).CreateNodeWithId(Catalog.GetCategory(NodeModelCategoryId.CustomNodeLibrary), id, name, connectors, graph, size, guid)
				: (NodeModel)new NodeGraphBuilder(nodeFactory).CreateNodeWithId(Catalog.GetCategory(NodeModelCategoryId.ComponentLibrary), id, name, connectors, graph, size, guid);
			Board board = new GraphSerializer().Build(reader, nodeFactory, createModel, ComponentType);
			TieComponentNodes(board.Regions);
			return board;
		}

		/// <summary>
		/// The node types of a document's components leave the registry with the document, and
		/// those of the document opened come in.
		/// </summary>
		public void UseComponentTypes(Board document)
		{
			foreach (int id in ComponentIds.ToList())
			{
				nodeFactory.RemoveById(id);
			}
			foreach (NodeModel model in document.ChildBoards)
			{
				nodeFactory.Add(ComponentType(model));
			}
		}

		/// <summary>
		/// The node type of a component model: its descriptor (for the registry, in place of an
		/// older one of the same id) and its nodes' controller.
		/// </summary>
		public NodeFactoryEntry ComponentType(NodeModel model)
		{
			Tuple<NodeDescriptor, NodeBinding> nodeType = model is ColorNode colorNode
				? new CustomNodeFactory().CreateBaseCustomNode(colorNode, nodeFactory, callback)
				: new ComponentGraphBuilder().CreateComponentNodePair((ComponentEntryModel)model, nodeFactory, callback);
			if (nodeFactory.Contains(model.Int32_0))
			{
				nodeFactory.RemoveById(model.Int32_0);
			}
			graphEditor.AddBinding(nodeType.Item2);
			return nodeType.Item1;
		}

		/// <summary>
		/// Each node that stands for a connector and has none yet gets the next free id of its
		/// band (entries from 12001, parameters from 12201, exits from 12401) and a connector of
		/// its kind named after it; connectors whose node is gone are dropped.
		/// </summary>
		private static void UpdateConnectors(ComponentEntryModel model)
		{
			List<NodeBase> links = NodeSequenceExtensions.ToNodesFromReadOnlyList((Board)model.Content).Where(node => node.NodeData is IConnectorLink).ToList();
			foreach (NodeBase node in links.Where(node => ((IConnectorLink)node.NodeData).Connector == ConnectorId.None))
			{
				int first = node.NodeData is TertiaryNode ? (int)ConnectorId.ComponentFirstOutput : node.NodeData is INodeEditor ? (int)ConnectorId.ComponentFirstOptionalInput : (int)ConnectorId.ComponentFirstMandatoryInput;
				int id = first;
				while (links.Any(other => (int)((IConnectorLink)other.NodeData).Connector == id))
				{
					id++;
				}
				((IConnectorLink)node.NodeData).Connector = (ConnectorId)id;
				ElementKind direction = node.NodeData is TertiaryNode ? ElementKind.Output : node.NodeData is INodeEditor ? ElementKind.Parameter : ElementKind.Input;
				model.Connectors.Add(new ConnectorModel(node.Label, id, direction, node.AllConnectors.First().Channel, default(Point2), Toggle.Off));
			}
			model.Connectors.RemoveAll(connector => !links.Any(node => (int)((IConnectorLink)node.NodeData).Connector == connector.Id));
			ConnectorLayout layout = new ConnectorLayout();
			layout.Arrange(model.Connectors);
			model.Layout = layout;
			model.Position = layout.Size;
			model.Header = new NodeHeader(model.Name, layout.HeaderLocation, layout.HeaderSize, layout.HeaderTextLocation, null, 0f, default(System.Drawing.Color));
		}

		/// <summary>
		/// A component model added to a board (on creation, undo or redo) is a node type again. A
		/// component node added to a board gets its controller at once: it ties the nodes of its
		/// graph to it, which their controllers need before they compute.
		/// </summary>
		private void OnCommand(ICommand command)
		{
			if (command is GraphObjectReference added && (added.Kind == CommandKind.Added || added.Kind == CommandKind.AddedMany))
			{
				TieComponentNodes(added.Target as IEnumerable<WorldState> ?? new[] { added.Target }.OfType<WorldState>());
			}
			else if (command is NodeReference reference && reference.Action == ComponentAction.Added && reference.Node is ComponentEntryModel)
			{
				nodeFactory.Add(ComponentType(reference.Node));
			}
			else if (command is ComponentNodeReference customReference && customReference.Phase == Phase.First)
			{
				nodeFactory.Add(ComponentType(customReference.Node));
			}
			// One taken from the board (its creation undone, or deleted) is none any more.
			NodeModel removed = (command as NodeReference)?.Action == ComponentAction.Removed ? ((NodeReference)command).Node as ComponentEntryModel : (command as ComponentNodeReference)?.Phase == Phase.Third ? ((ComponentNodeReference)command).Node : null;
			if (removed != null && nodeFactory.Entries.Any(entry => entry.Node == removed))
			{
				nodeFactory.RemoveById(removed.Int32_0);
			}
		}

		private void TieComponentNodes(IEnumerable<WorldState> nodes)
		{
			foreach (WorldState node in nodes.Where(candidate => candidate.Binding != null && candidate.Source is ComponentNodeModel && graphEditor.HasBinding(candidate)))
			{
				graphEditor.GetExecution(node);
			}
		}

		private IEnumerable<int> ComponentIds => nodeFactory.Entries.Select(entry => entry.Node.Int32_0).Where(id => id >= (int)NodeModelId.ComponentFirstValue && id <= (int)NodeModelId.ComponentLastValue);

		private int NextComponentId() => Math.Max((int)NodeModelId.ComponentFirstValue, ComponentIds.DefaultIfEmpty(0).Max() + 1);

		private static INodeCategoryProvider Catalog => ServiceLocator.Resolve<INodeCategoryProvider>();
	}
}

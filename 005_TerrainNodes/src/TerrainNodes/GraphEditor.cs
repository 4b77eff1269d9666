using System.Collections.Generic;
using System.Linq;
using Core;
using Graph;

namespace TerrainNodes
{
	/// <summary>
	/// Gives each node of the open document its controller, made by the binding of the node's
	/// type (NodeBinding) the first time it is asked for and kept until the node leaves the graph.
	/// A controller set up here shows the node's description as the node's tooltip.
	/// </summary>
	public sealed class GraphEditor : IGraphEditor, ICacheStore
	{
		private readonly Dictionary<int, NodeBinding> bindings = new Dictionary<int, NodeBinding>();

		private readonly Dictionary<GraphNode, IExportExecution> controllers = new Dictionary<GraphNode, IExportExecution>();

		public GraphEditor(IEnumerable<NodeBinding> bindings)
		{
			foreach (NodeBinding binding in bindings)
			{
				this.bindings[binding.Model.Int32_0] = binding;
			}
			ServiceLocator.Get<IMessageBus>().CommandPublished += OnCommand;
		}

		/// <summary>
		/// The controllers of a node type added later (a component of the document), in place of
		/// an older binding of the same type.
		/// </summary>
		public void AddBinding(NodeBinding binding)
		{
			this.bindings[binding.Model.Int32_0] = binding;
		}

		public bool HasBinding(GraphNode graphNode) => bindings.ContainsKey(graphNode.Model.Int32_0);

		public IExportExecution GetExecution(GraphNode graphNode)
		{
			if (!controllers.TryGetValue(graphNode, out IExportExecution controller))
			{
				controller = bindings[graphNode.Model.Int32_0].Callback((NodeBase)graphNode);
				controllers.Add(graphNode, controller);
				controller.Attach();
				controller.Initialize();
				graphNode.LabelFunc = node => controller.BuildDescription();
			}
			return controller;
		}

		/// <summary>
		/// The controllers of the nodes of a document that is closed go with it.
		/// </summary>
		public void Clear()
		{
			controllers.Values.ToList().ForEach(controller => controller.Dispose());
			controllers.Clear();
		}

		private void OnCommand(ICommand command)
		{
			if (command is NodeCommand notice && (notice.Kind == CommandKind.Removed || notice.Kind == CommandKind.RemovedMany))
			{
				foreach (GraphNode node in notice.Kind == CommandKind.Removed ? new[] { notice.Node } : notice.Nodes)
				{
					Release(node);
				}
			}
		}

		/// <summary>
		/// A node's controller goes with it, and so do those of a component node's graph (a
		/// script node's shader is let go).
		/// </summary>
		private void Release(GraphNode node)
		{
			if (controllers.TryGetValue(node, out IExportExecution controller))
			{
				controller.Dispose();
				controllers.Remove(node);
			}
			if (node.Binding?.Graph is App.Diagram.Board graph)
			{
				graph.Regions.ToList().ForEach(Release);
			}
		}
	}
}

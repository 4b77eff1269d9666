/*
 * Applies a custom-node command together with a runner for a new graph node, created from the
 * color node's type and placed at the given position, as one undoable action. Execute and Redo run
 * the command before the runner.
 */
using System;
using Core;
using Graph;

namespace TerrainNodes
{
	public sealed class ComponentSession : IDisposable, IAction
	{
		private readonly ColorNode colorNode;

		private readonly App.Diagram.NodeFactory factory;

		private readonly App.Diagram.CustomNodeCommand binding;

		private readonly NodeRunner runner;

		public ComponentSession(ColorNode node, GraphContainer container, App.Diagram.NodeFactory nodeFactory, Point2 position)
		{
			colorNode = node;
			factory = nodeFactory;
			binding = new App.Diagram.CustomNodeCommand(container, node, true);
			GraphNode graphNode = factory.CreateNode(((NodeModel)node).TypeId);
			((Shape)graphNode).Position = position;
			runner = new NodeRunner(container, graphNode);
		}

		public void Dispose()
		{
			runner.Dispose();
		}

		public void Execute()
		{
			binding.Execute();
			runner.Execute();
		}

		public void Undo()
		{
			// Undo reverses the two steps in the opposite order, runner first. Dispose releases
			// only the runner.
			runner.Undo();
			binding.Undo();
		}

		public void Redo()
		{
			binding.Redo();
			runner.Redo();
		}

		public string Description => string.Format(CommandStrings.CreateCustomNodeModel, ((ComponentEntryModel)colorNode).Name);
	}
}

using System;
using System.Collections.Generic;
using App.Diagram;

namespace TerrainNodes
{
	/// <summary>
	/// Replaces a node in its graph by a copy made of another model (a component node by one of
	/// the component's new version): the node's wires are removed, the copy's wires made.
	/// </summary>
	public sealed class CopyAction : CommandBase, IAction, IDisposable
	{
		private readonly NodeBase original;

		private readonly NodeBase copy;

		private readonly GraphContainer graph;

		private readonly NodeBatch removeLinks;

		private readonly CreateLinksCommand createLinks;

		private bool executed;

		/// <param name="links">The original's wires.</param>
		/// <param name="copyLinks">The wires the copy takes over.</param>
		/// <param name="keepLinks">Whether the copy is wired at all.</param>
		/// <param name="notifyRemoved">Whether the removed wires are announced.</param>
		/// <param name="notifyAdded">Whether the new wires are announced.</param>
		public CopyAction(NodeBase original, NodeBase copy, List<ConnectionCommand> links, List<ConnectionCommand> copyLinks, GraphContainer graph, bool keepLinks, bool notifyRemoved, bool notifyAdded)
		{
			this.original = original;
			this.copy = copy;
			this.graph = graph;
			removeLinks = new NodeBatch(links, notifyRemoved);
			createLinks = keepLinks ? new CreateLinksCommand(copyLinks, notifyAdded) : null;
		}

		public new void Dispose()
		{
			graph.DestroyRegion(executed ? original : copy);
		}

		public void Execute()
		{
			graph.AddRegion(copy);
			Replace();
		}

		public void Redo()
		{
			graph.AttachRegion(copy);
			Replace();
		}

		public void Undo()
		{
			graph.AttachRegion(original);
			method_8(CommandKind.Added, original, false, false);
			createLinks?.Undo();
			removeLinks.Undo();
			method_8(CommandKind.Removing, copy, false, false);
			graph.DetachRegion(copy);
			method_8(CommandKind.Removed, copy, false, false);
			executed = false;
		}

		public string Description => "Action_ReplaceNode (internal action)";

		private void Replace()
		{
			method_8(CommandKind.Added, copy, false, false);
			removeLinks.Execute();
			createLinks?.Execute();
			method_8(CommandKind.Removing, original, false, false);
			graph.DetachRegion(original);
			method_8(CommandKind.Removed, original, false, false);
			executed = true;
		}
	}
}

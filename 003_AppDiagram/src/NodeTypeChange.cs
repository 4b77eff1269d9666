using System;
using System.Collections.Generic;
using System.Linq;
using ns1;

namespace App.Diagram
{
	public class NodeTypeChange : CommandBase, IDisposable, ICommand, ICommandFactory
	{
		public static string DisplayName
		{
			get
			{
				return Messages.ChangeNodeType;
			}
		}

		public NodeTypeChange(Board board, WorldState newNode, WorldState oldNode)
		{
			this.board = board;
			this.newNode = newNode;
			this.oldNode = oldNode;
			// Link lists must be filled before the two link commands are built, since each takes
			// its list here.
			this.CollectLinks(this.newNode, this.oldNode);
			this.removeLinks = new NodeBatch(this.oldLinks, true);
			this.createLinks = new CreateLinksCommand(this.newLinks, true);
		}

		public void Dispose()
		{
			// After undo the new node is off the board and gets destroyed; after execute the old
			// one is.
			if (this.undone)
			{
				this.board.DestroyRegion(this.newNode);
				return;
			}
			if (this.executed)
			{
				this.board.DestroyRegion(this.oldNode);
				return;
			}
			if (!this.executed)
			{
				// Never executed, so the new node was never added and is disposed directly.
				this.newNode.Dispose();
			}
		}

		public ICommand Rebind(object parameter)
		{
			Tuple<WorldState, WorldState, Board> arg = (Tuple<WorldState, WorldState, Board>)parameter;
			NodeTypeChange command = new NodeTypeChange(arg.Item3, arg.Item1, arg.Item2);
			// The new command shares this one's subscribers.
			command.Completed += this.Completed;
			return command;
		}

		public void Execute()
		{
			// Execute uses AddRegion while Redo uses AttachRegion, since the node is already known
			// to the board after the first run.
			this.board.AddRegion(this.newNode);
			this.method_8(NodeAction.Added, this.newNode, false, false);
			// Old links are removed before new ones are made, so a target slot is free when
			// relinked.
			this.removeLinks.Execute();
			this.createLinks.Execute();
			this.method_8(NodeAction.Removing, this.oldNode, false, false);
			this.board.DetachRegion(this.oldNode);
			this.method_8(NodeAction.Removed, this.oldNode, false, false);
			this.executed = true;
			// Completed fires only on the first execute, not on redo.
			Action<WorldState, WorldState> action = this.Completed;
			if (action != null)
			{
				action(this.newNode, this.oldNode);
			}
		}

		public void Redo()
		{
			this.board.AttachRegion(this.newNode);
			this.method_8(NodeAction.Added, this.newNode, false, false);
			this.removeLinks.Redo();
			this.createLinks.Redo();
			this.method_8(NodeAction.Removing, this.oldNode, false, false);
			this.board.DetachRegion(this.oldNode);
			this.method_8(NodeAction.Removed, this.oldNode, false, false);
			this.executed = true;
			this.undone = false;
		}

		public void Undo()
		{
			this.board.AttachRegion(this.oldNode);
			this.method_8(NodeAction.Added, this.oldNode, false, false);
			// Reverse of redo: new links go first, then old links come back.
			this.createLinks.Undo();
			this.removeLinks.Undo();
			this.method_8(NodeAction.Removing, this.newNode, false, false);
			this.board.DetachRegion(this.newNode);
			this.method_8(NodeAction.Removed, this.newNode, false, false);
			this.executed = false;
			this.undone = true;
		}

		public string Description
		{
			get
			{
				return Messages.ChangeNodeType;
			}
		}

		public event Action<WorldState, WorldState> Completed;

		private void CollectLinks(WorldState newNode, WorldState oldNode)
		{
			using (IEnumerator<int> enumerator = (from j in oldNode.NodesWithLinks
				select j.Id).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					int portIndex = enumerator.Current;
					ConnectorModel connector = this.FindMatchingConnector(newNode, oldNode, portIndex);
					// Copied to a list so adding pairs cannot disturb the enumeration of the old
					// node's links.
					List<Slot> list = new List<Slot>(oldNode.FindLinks(portIndex));
					list.ForEach(delegate(Slot slot)
					{
						this.AddPair(newNode, oldNode, portIndex, slot, connector);
					});
				}
			}
		}

		private ConnectorModel FindMatchingConnector(WorldState newNode, WorldState oldNode, int portIndex)
		{
			ConnectorModel connector = oldNode.GetNode<int>(portIndex);
			// Connectors of the same kind with the flag set are sorted the same way on both nodes,
			// so a position in one list maps to the same position in the other.
			List<ConnectorModel> list = oldNode.AllNodes.Where((ConnectorModel link) => connector.Kind == link.Kind && link.IsActive).ToList<ConnectorModel>();
			list.Sort(LayoutComparers.CreateComparer());
			int index = list.IndexOf(connector);
			List<ConnectorModel> list2 = newNode.AllNodes.Where((ConnectorModel link) => connector.Kind == link.Kind && link.IsActive).ToList<ConnectorModel>();
			list2.Sort(LayoutComparers.CreateComparer());
			// If the new node has fewer such connectors, the link has no counterpart and is
			// dropped.
			if (index >= list2.Count<ConnectorModel>())
			{
				return null;
			}
			ConnectorModel candidate = list2.ElementAt(index);
			// A match at the same position still counts only when its second number equals the old
			// one.
			bool flag = candidate.Channel != connector.Channel;
			ConnectorModel result;
			if (flag)
			{
				result = null;
			}
			else
			{
				result = candidate;
			}
			return result;
		}

		private void AddPair(WorldState newNode, WorldState oldNode, int portIndex, Slot slot, ConnectorModel connector)
		{
			SlotPair item = new SlotPair(new Slot(oldNode, portIndex), slot);
			this.oldLinks.Add(item);
			// Every old link is removed, but only matched ones are recreated on the new node.
			bool flag = connector != null;
			if (flag)
			{
				SlotPair item2 = new SlotPair(new Slot(newNode, connector.Id), slot);
				this.newLinks.Add(item2);
			}
		}

		private readonly Board board;

		private readonly WorldState newNode;

		private readonly WorldState oldNode;

		private readonly NodeBatch removeLinks;

		private readonly CreateLinksCommand createLinks;

		private bool executed;

		private bool undone;

		private readonly List<SlotPair> oldLinks = new List<SlotPair>();

		private readonly List<SlotPair> newLinks = new List<SlotPair>();
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Pastes copies of nodes at a location, keeping their layout and the links among the originals.
	/// Copies and originals pair up by their place in the two lists.
	/// </summary>
	public class CopyNodesCommand : CommandBase, IDisposable, ICommand
	{
		private readonly Board board;

		private readonly List<WorldState> copies;

		private readonly CreateLinksCommand createLinks;

		private bool executed;

		private bool undone;

		public CopyNodesCommand(List<WorldState> copies, Board board, List<WorldState> originals, Point2 location)
		{
			this.board = board;
			this.copies = new List<WorldState>(copies);
			Point2 offset = location - new Point2(originals.Min(node => node.Location.X), originals.Min(node => node.Location.Y));
			for (int i = 0; i < copies.Count; i++)
			{
				copies[i].Location = originals[i].Location + offset;
			}
			// Each link is taken once, from its output side, and only when both ends were copied.
			List<SlotPair> links = new List<SlotPair>();
			for (int i = 0; i < originals.Count; i++)
			{
				foreach (ConnectorModel output in originals[i].NodesWithLinks.Where(connector => connector.Kind == ElementKind.Output))
				{
					foreach (Slot target in originals[i].FindLinks(output.Id))
					{
						int other = originals.IndexOf(target.Owner);
						if (other >= 0)
						{
							links.Add(new SlotPair(new Slot(copies[i], output.Id), new Slot(copies[other], target.Index)));
						}
					}
				}
			}
			this.createLinks = new CreateLinksCommand(links, true);
		}

		public void Execute()
		{
			this.board.AddRegions(this.copies);
			this.executed = true;
			this.NotifyNodesAdded(this.copies);
			this.createLinks.Execute();
		}

		public void Redo()
		{
			this.copies.ForEach(this.board.AttachRegion);
			this.executed = true;
			this.undone = false;
			this.NotifyNodesAdded(this.copies);
			this.createLinks.Redo();
		}

		public void Undo()
		{
			this.createLinks.Undo();
			this.NotifyNodesRemoving(this.copies);
			this.copies.ForEach(this.board.DetachRegion);
			this.executed = false;
			this.undone = true;
			this.NotifyNodesRemoved(this.copies);
		}

		public string Description => string.Format(Messages.CopyNodes, this.copies.Count);

		/// <summary>
		/// Undone copies are destroyed by the board; copies never added are disposed directly.
		/// </summary>
		public void Dispose()
		{
			if (this.undone)
			{
				this.copies.ForEach(this.board.DestroyRegion);
			}
			else if (!this.executed)
			{
				this.copies.ForEach(node => node.Dispose());
			}
		}
	}
}

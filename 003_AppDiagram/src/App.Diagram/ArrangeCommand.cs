using System.Collections.Generic;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Sets nodes to new positions (aligning or spacing them); undo puts back the old ones.
	/// </summary>
	public class ArrangeCommand : CommandBase, ICommand
	{
		private readonly List<WorldState> nodes;

		private readonly List<Point2> oldPositions;

		private readonly List<Point2> newPositions;

		public ArrangeCommand(List<WorldState> nodes, List<Point2> oldPositions, List<Point2> newPositions, string description)
		{
			this.nodes = new List<WorldState>(nodes);
			this.oldPositions = oldPositions;
			this.newPositions = newPositions;
			this.Description = description;
		}

		public string Description { get; }

		public void Execute()
		{
			this.Place(this.newPositions);
		}

		public void Redo()
		{
			this.Place(this.newPositions);
		}

		public void Undo()
		{
			this.Place(this.oldPositions);
		}

		private void Place(List<Point2> positions)
		{
			for (int i = 0; i < this.nodes.Count; i++)
			{
				this.nodes[i].Position = positions[i];
			}
			this.NotifySelectionChanged(this.nodes, new List<ColoredShape>());
		}
	}
}

using System.Collections.Generic;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Moves one node from one position to another.
	/// </summary>
	public class NodeMoveCommand : CommandBase, ICommand, ICommandFactory
	{
		private readonly WorldState node;

		private readonly Point2 from;

		private readonly Point2 to;

		public NodeMoveCommand(WorldState node, Point2 from, Point2 to)
		{
			this.node = node;
			this.from = from;
			this.to = to;
		}

		public ICommand Rebind(object state)
		{
			return new NodeMoveCommand((WorldState)state, this.from, this.to);
		}

		public void Execute()
		{
			this.MoveTo(this.to);
		}

		public void Redo()
		{
			this.MoveTo(this.to);
		}

		public void Undo()
		{
			this.MoveTo(this.from);
		}

		public string Description => string.Format(Messages.MoveNode, this.node.Source.Name);

		private void MoveTo(Point2 position)
		{
			this.node.Position = position;
			this.NotifySelectionChanged(new List<WorldState> { this.node }, new List<ColoredShape>());
		}
	}
}

using System;
using ns1;

namespace App.Diagram
{
	public class CreateGroup : CommandBase, ICommand, ICommandFactory
	{
		public CreateGroup(Board board, ColoredShape group)
		{
			this.board = board;
			this.group = group;
		}

		public ICommand Rebind(object parameter)
		{
			Tuple<ColoredShape, Board> tuple = (Tuple<ColoredShape, Board>)parameter;
			ColoredShape group = tuple.Item1;
			Board board = tuple.Item2;
			return new CreateGroup(board, group);
		}

		public void Execute()
		{
			// Redo reuses Execute, so both add the marker and send the same notice.
			this.board.AddMarker(this.group);
			this.method_10(GroupAction.Added, this.group, false, false);
		}

		public void Redo()
		{
			this.Execute();
		}

		public void Undo()
		{
			// One notice before removal and one after, mirroring the component node commands.
			this.method_10(GroupAction.Removing, this.group, false, false);
			this.board.RemoveMarker(this.group);
			this.method_10(GroupAction.Removed, this.group, false, false);
		}

		public string Description
		{
			get
			{
				return string.Format(Messages.CreateGroup, this.group.Label);
			}
		}

		private readonly Board board;

		private readonly ColoredShape group;
	}
}

using System;
using System.Collections.Generic;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Deletes one group (the items inside it stay).
	/// </summary>
	class GroupCommand : DeleteGroupsCommand, ICommand, ICommandFactory
	{
		private readonly ColoredShape group;

		public GroupCommand(Board board, ColoredShape group) : base(board, new List<ColoredShape> { group })
		{
			this.group = group;
		}

		public ICommand Rebind(object state)
		{
			Tuple<ColoredShape, Board> tuple = (Tuple<ColoredShape, Board>)state;
			return new GroupCommand(tuple.Item2, tuple.Item1);
		}

		public new string Description => string.Format(Messages.DeleteGroup, this.group.Label);
	}
}

using System;
using ns1;

namespace App.Diagram
{
	public class CreateNode2 : CommandBase, IDisposable, ICommand, ICommandFactory
	{
		public CreateNode2(Board board, WorldState node)
		{
			this.board = board;
			this.node = node;
		}

		public virtual void Dispose()
		{
			// After undo the node is detached and must be destroyed by the board.
			if (this.undone)
			{
				this.board.DestroyRegion(this.node);
				return;
			}
			// If never added, the board does not hold the node, so it is disposed directly; while
			// added, it is left alone.
			if (!this.added)
			{
				this.node.Dispose();
			}
		}

		public virtual ICommand Rebind(object parameter)
		{
			Tuple<WorldState, Board> tuple = (Tuple<WorldState, Board>)parameter;
			WorldState node = tuple.Item1;
			Board board = tuple.Item2;
			return new CreateNode2(board, node);
		}

		public virtual void Execute()
		{
			// First run adds the node; Redo only reattaches it.
			this.board.AddRegion(this.node);
			this.added = true;
			this.method_8(NodeAction.Added, this.node, false, false);
		}

		public virtual void Redo()
		{
			this.board.AttachRegion(this.node);
			this.undone = false;
			this.added = true;
			this.method_8(NodeAction.Added, this.node, false, false);
		}

		public virtual void Undo()
		{
			this.method_8(NodeAction.Removing, this.node, false, false);
			this.board.DetachRegion(this.node);
			this.added = false;
			this.undone = true;
			this.method_8(NodeAction.Removed, this.node, false, false);
		}

		public virtual string Description
		{
			get
			{
				string createNode = Messages.CreateNode;
				// The description uses the name of the node's type object.
				string text = string.Format(createNode, this.node.Source.Name);
				return text;
			}
		}

		protected readonly WorldState node;

		protected readonly Board board;

		private bool added;

		private bool undone;
	}
}

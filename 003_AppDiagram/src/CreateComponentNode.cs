using ns1;

namespace App.Diagram
{
	public class CreateComponentNode : CommandBase, ICommand
	{
		public CreateComponentNode(Board board, NodeModel model, bool executeNow = false)
		{
			this.board = board;
			this.model = model;
			// With executeNow the board is changed at once, and the first Execute becomes a no-op
			// so the child board is not added twice.
			bool flag = executeNow;
			if (flag)
			{
				this.Execute();
				this.executedOnCreate = true;
			}
		}

		public void Execute()
		{
			bool flag = !this.executedOnCreate;
			if (flag)
			{
				this.board.AddChildBoard(this.model);
				this.method_14(ComponentAction.Added, this.model);
			}
		}

		public void Redo()
		{
			this.board.AddChildBoard(this.model);
			this.method_14(ComponentAction.Added, this.model);
		}

		public void Undo()
		{
			// Listeners are told before and after removal so they can act while the model is still
			// attached.
			this.method_14(ComponentAction.Removing, this.model);
			this.board.RemoveChildBoard(this.model);
			this.method_14(ComponentAction.Removed, this.model);
		}

		public string Description
		{
			get
			{
				return string.Format(Messages.CreateComponentNodeModel, this.model.Name);
			}
		}

		private readonly Board board;

		private readonly NodeModel model;

		private readonly bool executedOnCreate;
	}
}

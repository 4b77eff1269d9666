using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Undoable command that adds a custom node model to a board.
	/// </summary>
	public class CustomNodeCommand : CommandBase, ICommand
	{
		private readonly Board board;

		private readonly NodeModel nodeModel;

		private readonly bool alreadyExecuted;

		/// <summary>
		/// With executeNow the node is added at once and the flag makes a later Execute call do
		/// nothing, so it is not added twice.
		/// </summary>
		public CustomNodeCommand(Board board, NodeModel nodeModel, bool executeNow = false)
		{
			this.board = board;
			this.nodeModel = nodeModel;
			if (executeNow)
			{
				this.Execute();
				this.alreadyExecuted = true;
			}
		}

		public void Execute()
		{
			if (this.alreadyExecuted)
			{
				return;
			}
			this.board.AddChildBoard(this.nodeModel);
			this.method_15(CommandPhase.First, this.nodeModel);
		}

		public void Redo()
		{
			this.board.AddChildBoard(this.nodeModel);
			this.method_15(CommandPhase.First, this.nodeModel);
		}

		/// <summary>
		/// Notifications bracket the removal so listeners see the phase before and after the node
		/// leaves the board.
		/// </summary>
		public void Undo()
		{
			this.method_15(CommandPhase.Second, this.nodeModel);
			this.board.RemoveChildBoard(this.nodeModel);
			this.method_15(CommandPhase.Third, this.nodeModel);
		}

		public string Description
		{
			get
			{
				return "Create custom node model " + this.nodeModel.Name + " [internal]";
			}
		}
	}
}

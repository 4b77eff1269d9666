using System;
using ns1;

namespace App.Diagram
{
	public class CompositeNodeEdit : CommandBase, IDisposable, ICommand, ICommandFactory
	{
		/// <summary>
		/// Both parts are built eagerly; the node must exist before the model action on the pair
		/// can run.
		/// </summary>
		public CompositeNodeEdit(Board board, WorldState node, SlotPair pair)
		{
			this.createNode = new CreateNode2(board, node);
			this.modelAction = new ModelAction(pair, true);
		}

		public void Execute()
		{
			this.createNode.Execute();
			this.modelAction.Execute();
		}

		public void Undo()
		{
			// Undo runs in reverse order so the pair change is reverted while its node is still on
			// the board.
			this.modelAction.Undo();
			this.createNode.Undo();
		}

		public void Redo()
		{
			this.createNode.Redo();
			this.modelAction.Redo();
		}

		public virtual ICommand Rebind(object parameter)
		{
			Tuple<SlotPair, WorldState, Board> tuple = (Tuple<SlotPair, WorldState, Board>)parameter;
			SlotPair pair = tuple.Item1;
			WorldState node = tuple.Item2;
			Board board = tuple.Item3;
			return new CompositeNodeEdit(board, node, pair);
		}

		public virtual void Dispose()
		{
			// Only the node command owns disposable state; the model action has nothing to
			// release.
			this.createNode.Dispose();
		}

		public string Description
		{
			get
			{
				return this.createNode.Description;
			}
		}

		private readonly CreateNode2 createNode;

		private readonly ModelAction modelAction;
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using ns1;

namespace App.Diagram
{
	public class DeleteComponentNode : IDisposable, ICommand
	{
		/// <summary>
		/// Every nested board that holds regions of this model gets its own delete command, built
		/// now so undo and redo replay the same set.
		/// </summary>
		public DeleteComponentNode(Board board, NodeModel model, bool includeNested = true, bool executeNow = false)
		{
			this.commands = new List<ICommand>();
			this.model = model;
			this.board = board;
			bool flag = includeNested;
			if (flag)
			{
				IEnumerable<Board> nestedBoards = board.NestedBoards;
				nestedBoards.ForEach(delegate(Board graphModel)
				{
					List<WorldState> list = (from nodeModel in graphModel.Regions
					where nodeModel.Source == model
					select nodeModel).ToList<WorldState>();
					// Boards without matching regions add no command.
					bool isEmpty = list.Count == 0;
					if (!isEmpty)
					{
						ICommand item = new DeleteNodesCommand(graphModel, list);
						this.commands.Add(item);
					}
				});
			}
			bool flag2 = executeNow;
			if (flag2)
			{
				this.Execute();
				this.executedOnCreate = true;
			}
		}

		public void Execute()
		{
			bool flag = this.executedOnCreate;
			if (!flag)
			{
				// Regions are deleted between the two notices and before the model itself is
				// removed.
				this.Notify(ComponentAction.Removing, this.model);
				this.commands.ForEach(delegate(ICommand action)
				{
					action.Execute();
				});
				this.board.RemoveChildBoard(this.model);
				this.Notify(ComponentAction.Removed, this.model);
				this.deleted = true;
			}
		}

		public void Redo()
		{
			this.Notify(ComponentAction.Removing, this.model);
			this.commands.ForEach(delegate(ICommand action)
			{
				action.Redo();
			});
			this.board.RemoveChildBoard(this.model);
			this.Notify(ComponentAction.Removed, this.model);
			this.deleted = true;
		}

		public void Undo()
		{
			// Undo restores the model first so its regions have something to refer to when they
			// come back.
			this.board.AddChildBoard(this.model);
			this.Notify(ComponentAction.Added, this.model);
			this.commands.ForEach(delegate(ICommand action)
			{
				action.Undo();
			});
			this.deleted = false;
		}

		public void Dispose()
		{
			// Nothing is released unless the model is currently deleted, since an undone delete
			// leaves everything live.
			bool flag = this.deleted;
			if (flag)
			{
				this.commands.ForEach(delegate(ICommand action)
				{
					IDisposable disposable = action as IDisposable;
					bool flag2 = disposable != null;
					if (flag2)
					{
						disposable.Dispose();
					}
				});
				// The model's own resource is released last, after the nested region commands.
				this.model.Graph.Dispose();
			}
		}

		public string Description
		{
			get
			{
				return string.Format(Messages.DeleteComponentNodeModel, this.model.Name);
			}
		}

		private void Notify(ComponentAction action, NodeModel target)
		{
			ServiceLocator.Resolve<ICommandBus>().imethod_0(new NodeReference(action, target));
		}

		private readonly List<ICommand> commands;

		private readonly Board board;

		private readonly NodeModel model;

		private readonly bool executedOnCreate;

		private bool deleted;
	}
}

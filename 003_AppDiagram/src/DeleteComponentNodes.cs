using System;
using System.Collections.Generic;
using ns1;

namespace App.Diagram
{
	public class DeleteComponentNodes : ICommand
	{
		public DeleteComponentNodes(Board board, List<NodeModel> models)
		{
			this.board = board;
			this.models = models;
		}

		public void Execute()
		{
			// Child commands are built and run here, so Redo and Undo rely on Execute having run
			// first.
			List<ICommand> list = new List<ICommand>();
			foreach (NodeModel model in this.models)
			{
				ICommand item = new DeleteComponentNode(this.board, model, true, false);
				item.Execute();
				list.Add(item);
			}
			// The composite gets an empty description; this class supplies its own count-based
			// text.
			this.composite = new CompositeAction(list, "");
		}

		public void Redo()
		{
			this.composite.Redo();
		}

		public void Undo()
		{
			this.composite.Undo();
		}

		public string Description
		{
			get
			{
				return string.Format(Messages.DeleteComponentNodeModels, this.models.Count);
			}
		}

		private readonly Board board;

		private readonly List<NodeModel> models;

		private CompositeAction composite;
	}
}

using System;
using System.Collections.Generic;

namespace ns1
{
	/// <summary>
	/// Runs the editor's commands and keeps their undo and redo history. A command leaving the
	/// history (a redo step dropped by a new command) is disposed, which frees what it removed.
	/// </summary>
	public class CommandExecutor
	{
		private readonly List<ICommand> undoSteps = new List<ICommand>();

		private readonly Stack<ICommand> redoSteps = new Stack<ICommand>();

		public bool CanUndo => undoSteps.Count > 0;

		public bool CanRedo => redoSteps.Count > 0;

		public void Execute(ICommand command)
		{
			command.Execute();
			while (redoSteps.Count > 0)
			{
				(redoSteps.Pop() as IDisposable)?.Dispose();
			}
			undoSteps.Add(command);
		}

		public void Enqueue(ICommand command) => Execute(command);

		public void Undo()
		{
			ICommand command = undoSteps[undoSteps.Count - 1];
			undoSteps.RemoveAt(undoSteps.Count - 1);
			command.Undo();
			redoSteps.Push(command);
		}

		public void Redo()
		{
			ICommand command = redoSteps.Pop();
			command.Redo();
			undoSteps.Add(command);
		}

		/// <summary>
		/// Joins the last count steps into one, named after the step descriptionIndex places below
		/// the newest (0 = the newest), e.g. a copied node and its move after a Ctrl-drag.
		/// </summary>
		public void Refresh(int count, int descriptionIndex)
		{
			List<ICommand> steps = undoSteps.GetRange(undoSteps.Count - count, count);
			undoSteps.RemoveRange(undoSteps.Count - count, count);
			string description = steps[steps.Count - 1 - descriptionIndex].Description;
			undoSteps.Add(new CompositeAction(steps, description));
		}
	}
}

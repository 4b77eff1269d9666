/*
 * Wraps a described command so each Execute, Undo or Redo first runs the inner action and then
 * publishes a message on the bus: the execute message after Execute and Redo, the undo message
 * after Undo.
 */
using Core;

namespace TerrainNodes
{
	internal sealed class CommandPair : IDescribedCommand, IAction
	{
		private readonly IDescribedCommand inner;

		private readonly ICommand executeCommand;

		private readonly ICommand undoCommand;

		public CommandPair(IDescribedCommand innerCommand, ICommand onExecute, ICommand onUndo)
		{
			inner = innerCommand;
			executeCommand = onExecute;
			undoCommand = onUndo;
		}

		public IAction Rebind(object target)
		{
			// Rebinding returns only the inner command's rebound action, so the published messages
			// are not carried over to it.
			return inner.Rebind(target);
		}

		public void Execute()
		{
			((IAction)inner).Execute();
			MessageBus.Publish(executeCommand);
		}

		public void Undo()
		{
			((IAction)inner).Undo();
			MessageBus.Publish(undoCommand);
		}

		public void Redo()
		{
			((IAction)inner).Redo();
			MessageBus.Publish(executeCommand);
		}

		public string Description => ((IAction)inner).Description;

		private IMessageBus MessageBus => ServiceLocator.Resolve<IMessageBus>();
	}
}

/*
 * Undoable edit of a neighborhood script node's script and column. Execute and Redo apply the new
 * pair and Undo restores the old pair; in both directions the column is set before the script,
 * then a NodeUpdated command is published on the message bus.
 */
using Core;
using Graph;

namespace TerrainNodes
{
	internal sealed class ScriptUpdateCommand : IDescribedCommand, IAction
	{
		private readonly ActivatedNode<NeighborhoodScriptNode> node;

		private readonly string oldScript;

		private readonly string newScript;

		private readonly int oldColumn;

		private readonly int newColumn;

		public ScriptUpdateCommand(ActivatedNode<NeighborhoodScriptNode> scriptNode, string previousScript, string script, int previousColumn, int column)
		{
			node = scriptNode;
			oldScript = previousScript;
			newScript = script;
			oldColumn = previousColumn;
			newColumn = column;
		}

		public IAction Rebind(object target)
		{
			// Copies both value pairs onto another activated node, so the same edit can be
			// replayed against a different instance.
			return new ScriptUpdateCommand((ActivatedNode<NeighborhoodScriptNode>)target, oldScript, newScript, oldColumn, newColumn);
		}

		public void Execute()
		{
			node.Instance.Column = newColumn;
			node.Instance.Script = newScript;
			MessageBus.Publish(new NodeCommand(CommandKind.NodeUpdated, node));
		}

		public void Undo()
		{
			node.Instance.Column = oldColumn;
			node.Instance.Script = oldScript;
			MessageBus.Publish(new NodeCommand(CommandKind.NodeUpdated, node));
		}

		public void Redo()
		{
			Execute();
		}

		public string Description => "Update script node script [Internal]";

		private IMessageBus MessageBus => ServiceLocator.Resolve<IMessageBus>();
	}
}

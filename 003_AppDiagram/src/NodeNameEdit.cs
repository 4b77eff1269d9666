using System;
using ns1;

namespace App.Diagram
{
	public class NodeNameEdit : CommandBase, IDisposable, ICommand, ICommandFactory
	{
		public NodeNameEdit(WorldState node, string label, string title)
		{
			this.node = node;
			this.newLabel = label;
			this.newTitle = title;
		}

		public void Dispose()
		{
		}

		public ICommand Rebind(object parameter)
		{
			return new NodeNameEdit((WorldState)parameter, this.newLabel, this.newTitle);
		}

		public void Execute()
		{
			// Old names are read when first executed; Redo then skips this capture so undo keeps
			// the original values.
			this.oldLabel = this.node.Label;
			this.oldTitle = this.node.Title;
			this.Redo();
		}

		public void Redo()
		{
			this.node.Label = this.newLabel;
			this.node.Title = this.newTitle;
			// Undo sends the same notice, so listeners cannot tell the direction from it.
			ServiceLocator.Resolve<ICommandBus>().imethod_0(new NodeNameCommand(NodeAction.Renamed, this.node));
		}

		public void Undo()
		{
			this.node.Label = this.oldLabel;
			this.node.Title = this.oldTitle;
			ServiceLocator.Resolve<ICommandBus>().imethod_0(new NodeNameCommand(NodeAction.Renamed, this.node));
		}

		public string Description
		{
			get
			{
				return Messages.ChangeNodeName;
			}
		}

		private WorldState node;

		private string newLabel;

		private string newTitle;

		private string oldLabel;

		private string oldTitle;
	}
}

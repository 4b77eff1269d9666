using Core;

namespace TerrainNodes
{
	/// <summary>
	/// The undoable change of a node's settings: the settings swap of NodeToggle (Execute and Redo
	/// put the new settings on the node, Undo the old ones, each a copy taken when the command was
	/// made). With notify the node's change is published, so the node and those that follow it
	/// compute again.
	/// </summary>
	public class GridOverrideValue : NodeToggle
	{
		private readonly bool notify;

		public GridOverrideValue(NodeBase node, IGraphNode oldData, IGraphNode newData, bool notify) : base(node, oldData, newData)
		{
			this.notify = notify;
		}

		protected IGraphNode currentValue => this.oldData;

		protected IGraphNode storedValue => this.newData;

		protected IGraphNode firstNode => this.oldData;

		protected IGraphNode secondNode => this.newData;

		public override void Execute()
		{
			base.Execute();
			this.Notify();
		}

		public override void Undo()
		{
			base.Undo();
			this.Notify();
		}

		public override void Redo()
		{
			base.Redo();
			this.Notify();
		}

		public override IAction Rebind(object target)
		{
			return new GridOverrideValue((NodeBase)target, this.oldData, this.newData, this.notify);
		}

		private void Notify()
		{
			if (this.notify)
			{
				ServiceLocator.Get<IMessageBus>().Publish(new NodeCommand(CommandKind.ParameterChanged, this.node));
			}
		}
	}
}

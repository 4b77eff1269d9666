using System;
using Core;

namespace TerrainNodes
{
	/// <summary>
	/// The undoable change of a node's settings: Execute and Redo put the new settings on the
	/// node, Undo the old ones, each a copy taken when the command was made. With notify the
	/// node's change is published, so the node and those that follow it compute again.
	/// </summary>
	public class GridOverrideValue : IDescribedCommand, IAction
	{
		protected NodeBase node;

		protected IGraphNode oldData;

		protected IGraphNode newData;

		private readonly bool notify;

		public GridOverrideValue(NodeBase node, IGraphNode oldData, IGraphNode newData, bool notify)
		{
			this.node = node;
			this.oldData = Copy(oldData);
			this.newData = Copy(newData);
			this.notify = notify;
		}

		public virtual string Description => string.Format(CommandStrings.UpdateNode, this.node.Definition.Name);

		protected IGraphNode currentValue => this.oldData;

		protected IGraphNode storedValue => this.newData;

		protected IGraphNode firstNode => this.oldData;

		protected IGraphNode secondNode => this.newData;

		public virtual void Execute()
		{
			this.Apply(this.newData);
		}

		public virtual void Undo()
		{
			this.Apply(this.oldData);
		}

		public virtual void Redo()
		{
			this.Apply(this.newData);
		}

		public virtual IAction Rebind(object target)
		{
			return new GridOverrideValue((NodeBase)target, this.oldData, this.newData, this.notify);
		}

		private void Apply(IGraphNode data)
		{
			((ICopyable)this.node.NodeData).CopyFrom((ICopyable)data);
			if (this.notify)
			{
				ServiceLocator.Get<IMessageBus>().Publish(new NodeCommand(CommandKind.ParameterChanged, this.node));
			}
		}

		private static IGraphNode Copy(IGraphNode data)
		{
			IGraphNode copy = (IGraphNode)Activator.CreateInstance(data.GetType());
			((ICopyable)copy).CopyFrom((ICopyable)data);
			return copy;
		}
	}
}

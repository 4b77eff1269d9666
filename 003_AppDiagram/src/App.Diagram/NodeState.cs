using System.Collections.Generic;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Removes one link; undo connects it again. A link given as Disconnected was cut already (the
	/// canvas cuts a wire end while it is dragged away), so only its removal is recorded. With
	/// notify the change is announced on the bus, inclusive or not.
	/// </summary>
	public class NodeState : ConnectionCommandBase, ICommand, ICommandFactory
	{
		private readonly SlotPair link;

		private readonly NodeState.NodeStateKind kind;

		private readonly bool notify;

		private readonly bool inclusive;

		public NodeState(SlotPair link, NodeState.NodeStateKind kind, bool notify, bool inclusive)
		{
			this.link = link;
			this.kind = kind;
			this.notify = notify;
			this.inclusive = inclusive;
		}

		public NodeState(SlotPair link, NodeState.PortDirection direction, bool notify, bool inclusive)
			: this(link, NodeState.NodeStateKind.const_0, notify, inclusive)
		{
		}

		public ICommand Rebind(object state)
		{
			return new NodeState((SlotPair)state, this.kind, this.notify, this.inclusive);
		}

		public void Execute()
		{
			this.Apply(false);
		}

		public void Redo()
		{
			this.Execute();
		}

		public void Undo()
		{
			this.Apply(true);
		}

		public string Description => string.Format(Messages.DeleteLink, this.BuildPairDescription(new List<SlotPair> { this.link }));

		public SlotPair method_16()
		{
			return this.link;
		}

		private void Apply(bool connect)
		{
			if (connect)
			{
				this.link.Connect();
			}
			else if (this.link.IsLinked())
			{
				this.link.Disconnect();
			}
			if (this.notify)
			{
				this.method_9(connect ? NodeAction.LinkAdded : NodeAction.LinkRemoved, this.link, true, this.inclusive);
			}
		}

		/// <summary>
		/// The link's state when the command is made; const_0 is a link known to be there.
		/// </summary>
		public enum NodeStateKind
		{
			const_0,
			Connected,
			Disconnected
		}

		public enum PortDirection
		{
			const_0
		}
	}
}

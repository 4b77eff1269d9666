using System.Collections.Generic;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Connects one link; undo disconnects it. With notify the change is announced on the bus.
	/// </summary>
	public class ModelAction : ConnectionCommandBase, ICommand, ICommandFactory
	{
		private readonly SlotPair link;

		private readonly bool notify;

		public ModelAction(SlotPair link, bool notify)
		{
			this.link = link;
			this.notify = notify;
		}

		public ICommand Rebind(object state)
		{
			return new ModelAction((SlotPair)state, this.notify);
		}

		public void Execute()
		{
			this.link.Connect();
			if (this.notify)
			{
				this.RunHorizontalOperation(new List<SlotPair> { this.link });
			}
		}

		public void Redo()
		{
			this.Execute();
		}

		public void Undo()
		{
			this.link.Disconnect();
			if (this.notify)
			{
				this.RunVerticalOperation(new List<SlotPair> { this.link });
			}
		}

		public string Description => string.Format(Messages.CreateLink, this.BuildPairDescription(new List<SlotPair> { this.link }));

		public SlotPair GetLink()
		{
			return this.link;
		}
	}
}

using System.Collections.Generic;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Replaces links by one new link, as when a link end is dragged to another connector. The
	/// canvas may have cut the old links already while dragging; those still there are cut here.
	/// </summary>
	public class ConnectCommand : ConnectionCommandBase, ICommand, ICommandFactory
	{
		private readonly List<SlotPair> oldLinks;

		private readonly SlotPair newLink;

		private readonly ConnectCommand.ConnectMode mode;

		public ConnectCommand(List<SlotPair> oldLinks, SlotPair newLink, ConnectCommand.ConnectMode mode)
		{
			this.oldLinks = new List<SlotPair>(oldLinks);
			this.newLink = newLink;
			this.mode = mode;
		}

		public ConnectCommand(SlotPair oldLink, SlotPair newLink, ConnectCommand.ConnectMode mode)
			: this(new List<SlotPair> { oldLink }, newLink, mode)
		{
		}

		public ICommand Rebind(object state)
		{
			return new ConnectCommand(this.oldLinks, (SlotPair)state, this.mode);
		}

		public void Execute()
		{
			this.oldLinks.ForEach(delegate(SlotPair link)
			{
				if (link.IsLinked())
				{
					link.Disconnect();
				}
			});
			this.newLink.Connect();
			this.RunVerticalOperation(this.oldLinks);
			this.RunHorizontalOperation(new List<SlotPair> { this.newLink });
		}

		public void Redo()
		{
			this.Execute();
		}

		public void Undo()
		{
			this.newLink.Disconnect();
			this.oldLinks.ForEach(link => link.Connect());
			this.RunVerticalOperation(new List<SlotPair> { this.newLink });
			this.RunHorizontalOperation(this.oldLinks);
		}

		public string Description => string.Format(Messages.ChangeLink, this.BuildPairDescription(new List<SlotPair> { this.newLink }));

		public enum ConnectMode
		{
			Connect
		}
	}
}

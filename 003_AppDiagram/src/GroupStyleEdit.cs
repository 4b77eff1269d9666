using System;
using System.Drawing;
using ns1;

namespace App.Diagram
{
	public class GroupStyleEdit : CommandBase, IDisposable, ICommand, ICommandFactory
	{
		public GroupStyleEdit(ColoredShape group, string label, string title, Color color)
		{
			this.group = group;
			this.newLabel = label;
			this.newTitle = title;
			this.newColor = color;
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// The new label, title and colour carry over; only the target group changes.
		/// </summary>
		public ICommand Rebind(object parameter)
		{
			return new GroupStyleEdit((ColoredShape)parameter, this.newLabel, this.newTitle, this.newColor);
		}

		public void Execute()
		{
			// The old values are captured at execute time, not construction, so they reflect the
			// group as it is when the command first runs.
			this.oldLabel = this.group.Label;
			this.oldTitle = this.group.Title;
			this.oldColor = this.group.Color;
			this.Redo();
		}

		public void Redo()
		{
			this.group.Label = this.newLabel;
			this.group.Title = this.newTitle;
			this.group.Color = this.newColor;
			// The same notice is sent for redo and undo so listeners refresh either way.
			ServiceLocator.Resolve<ICommandBus>().imethod_0(new GroupCommand2(GroupAction.Changed, this.group));
		}

		public void Undo()
		{
			this.group.Label = this.oldLabel;
			this.group.Title = this.oldTitle;
			this.group.Color = this.oldColor;
			ServiceLocator.Resolve<ICommandBus>().imethod_0(new GroupCommand2(GroupAction.Changed, this.group));
		}

		public string Description
		{
			get
			{
				return Messages.ChangeGroupParameters;
			}
		}

		private readonly ColoredShape group;

		private readonly string newLabel;

		private readonly string newTitle;

		private readonly Color newColor;

		private string oldLabel;

		private string oldTitle;

		private Color oldColor;
	}
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace ns1
{
	/// <summary>
	/// Several commands run as one undo step: in order on Execute and Redo, in reverse on Undo.
	/// </summary>
	public class CompositeAction : ICommand, IDisposable
	{
		private readonly List<ICommand> commands;

		public CompositeAction(List<ICommand> commands, string description)
		{
			this.commands = commands;
			Description = description;
		}

		public CompositeAction(IEnumerable<ICommand> commands, string description)
			: this(commands.ToList(), description)
		{
		}

		/// <summary>
		/// The steps, then the steps that follow from them (run after, undone before).
		/// </summary>
		public CompositeAction(List<ICommand> commands, List<ICommand> followingCommands, string description)
			: this(commands.Concat(followingCommands).ToList(), description)
		{
		}

		public string Description { get; }

		public void Execute() => commands.ForEach(command => command.Execute());

		public void Redo() => commands.ForEach(command => command.Redo());

		public void Undo() => Enumerable.Reverse(commands).ToList().ForEach(command => command.Undo());

		public void Dispose() => commands.OfType<IDisposable>().ToList().ForEach(command => command.Dispose());
	}
}

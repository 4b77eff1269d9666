using System.Collections.Generic;
using System.Linq;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Moves nodes and groups by one offset; undo moves them back.
	/// </summary>
	public class MoveItemsCommand : CommandBase, ICommand, ICommandFactory
	{
		protected readonly List<Shape> items;

		protected readonly Point2 offset;

		public MoveItemsCommand(IEnumerable<Shape> items, Point2 offset)
		{
			this.items = new List<Shape>(items);
			this.offset = offset;
		}

		public ICommand Rebind(object state)
		{
			return new MoveItemsCommand((IEnumerable<Shape>)state, this.offset);
		}

		public void Execute()
		{
			this.MoveBy(this.offset);
		}

		public void Redo()
		{
			this.MoveBy(this.offset);
		}

		public void Undo()
		{
			this.MoveBy(-this.offset);
		}

		public virtual string Description => string.Format(Messages.MoveGraphObjects, this.items.Count);

		private void MoveBy(Point2 delta)
		{
			this.items.ForEach(item => item.Position += delta);
			this.NotifySelectionChanged(this.items.OfType<WorldState>().ToList(), this.items.OfType<ColoredShape>().ToList());
		}
	}
}

/*
 * Undoable move of a color stop from one ramp position to another that keeps the stop's entry.
 * Undo performs the reverse move, and both directions apply the ramp.
 */
using Core;
namespace TerrainNodes
{
	public sealed class ChangeColorValueCommand : ColorRampCommandNode, IDescribedCommand, IAction
	{
		private float oldPosition;

		private float newPosition;

		public string Description
		{
			get
			{
				return CommandStrings.ChangeColorValue;
			}
		}

		public ChangeColorValueCommand(ActivatedNode<ColorRamp> node, float oldPosition, float newPosition) : base(node)
		{
			this.oldPosition = oldPosition;
			this.newPosition = newPosition;
		}

		public IAction Rebind(object node)
		{
			return new ChangeColorValueCommand((ActivatedNode<ColorRamp>)node, this.oldPosition, this.newPosition);
		}

		public void Execute()
		{
			// The entry is read before Remove because removal drops it. For example, moving 0.3 to
			// 0.7 takes the entry at 0.3, deletes key 0.3 and adds that entry under 0.7; Undo does
			// the reverse.
			ColorRampEntry item = base.Ramp.Stops[this.oldPosition];
			base.Ramp.Stops.Remove(this.oldPosition);
			base.Ramp.Stops.Add(this.newPosition, item);
			this.ApplyRamp();
		}

		public void Redo()
		{
			this.Execute();
		}

		public void Undo()
		{
			ColorRampEntry item = base.Ramp.Stops[this.newPosition];
			base.Ramp.Stops.Remove(this.newPosition);
			base.Ramp.Stops.Add(this.oldPosition, item);
			this.ApplyRamp();
		}
	}
}

/*
 * Undoable change of the color ramp's MaxValue. The constructor captures the current MaxValue for
 * Undo, Execute and Redo set the new value, and every step calls ApplyRamp.
 */
using Core;
namespace TerrainNodes
{
	public sealed class ChangeMaxHeightCommand : ColorRampCommandNode, IDescribedCommand, IAction
	{
		private float oldValue;

		private float newValue;

		public string Description
		{
			get
			{
				return CommandStrings.ChangeMaxHeight;
			}
		}

		public ChangeMaxHeightCommand(ActivatedNode<ColorRamp> node, float newValue) : base(node)
		{
			this.oldValue = base.Ramp.MaxValue;
			this.newValue = newValue;
		}

		public IAction Rebind(object node)
		{
			// Only the new value is carried over; the old value is captured again from the rebound
			// node's ramp.
			return new ChangeMaxHeightCommand((ActivatedNode<ColorRamp>)node, this.newValue);
		}

		public void Execute()
		{
			base.Ramp.MaxValue = this.newValue;
			this.ApplyRamp();
		}

		public void Redo()
		{
			this.Execute();
		}

		public void Undo()
		{
			base.Ramp.MaxValue = this.oldValue;
			this.ApplyRamp();
		}
	}
}

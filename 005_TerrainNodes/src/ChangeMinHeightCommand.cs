/*
 * Undoable change of the color ramp's MinValue. The constructor captures the current MinValue for
 * Undo, Execute and Redo set the new value, and every step calls ApplyRamp.
 */
using Core;
namespace TerrainNodes
{
	public sealed class ChangeMinHeightCommand : ColorRampCommandNode, IDescribedCommand, IAction
	{
		private float oldValue;

		private float newValue;

		public string Description
		{
			get
			{
				return CommandStrings.ChangeMinHeight;
			}
		}

		public ChangeMinHeightCommand(ActivatedNode<ColorRamp> node, float newValue) : base(node)
		{
			this.oldValue = base.Ramp.MinValue;
			this.newValue = newValue;
		}

		public IAction Rebind(object node)
		{
			// Only the new value is carried over; the old value is captured again from the rebound
			// node's ramp.
			return new ChangeMinHeightCommand((ActivatedNode<ColorRamp>)node, this.newValue);
		}

		public void Execute()
		{
			base.Ramp.MinValue = this.newValue;
			this.ApplyRamp();
		}

		public void Redo()
		{
			this.Execute();
		}

		public void Undo()
		{
			base.Ramp.MinValue = this.oldValue;
			this.ApplyRamp();
		}
	}
}

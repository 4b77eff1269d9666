/*
 * Undoable change of a color ramp's interpolation mode. The constructor records the ramp's current
 * interpolation as the undo value. Execute and Redo set the new mode, Undo restores the old one,
 * and each step applies the ramp.
 */
using Core;
namespace TerrainNodes
{
	public sealed class ChangeColorRampTypeCommand : ColorRampCommandNode, IDescribedCommand, IAction
	{
		private RampInterpolation oldInterpolation;

		private RampInterpolation newInterpolation;

		public string Description
		{
			get
			{
				return CommandStrings.ChangeColorRampType;
			}
		}

		public ChangeColorRampTypeCommand(ActivatedNode<ColorRamp> node, RampInterpolation newInterpolation) : base(node)
		{
			this.oldInterpolation = base.Ramp.Interpolation;
			this.newInterpolation = newInterpolation;
		}

		public IAction Rebind(object node)
		{
			// Only the new mode is carried over; the old mode is read again from the rebound
			// node's ramp.
			return new ChangeColorRampTypeCommand((ActivatedNode<ColorRamp>)node, this.newInterpolation);
		}

		public void Execute()
		{
			base.Ramp.Interpolation = this.newInterpolation;
			this.ApplyRamp();
		}

		public void Redo()
		{
			this.Execute();
		}

		public void Undo()
		{
			base.Ramp.Interpolation = this.oldInterpolation;
			this.ApplyRamp();
		}
	}
}

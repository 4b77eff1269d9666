/*
 * Undoable swap of a whole color ramp. The command keeps ColorRamp instances built from the old
 * and new ramps and copies one of them into the node's ramp with CopyFrom. Execute applies the
 * ramp only when refreshOnDo is set, Undo and Redo always apply it, and a rebound command always
 * refreshes.
 */
using Core;
namespace TerrainNodes
{
	public sealed class ChangeColorRampCommand : ColorRampCommandNode, IDescribedCommand, IAction
	{
		private ColorRamp oldRamp;

		private ColorRamp newRamp;

		private bool refreshOnDo;

		public string Description
		{
			get
			{
				return CommandStrings.ChangeColorRamp;
			}
		}

		public ChangeColorRampCommand(ActivatedNode<ColorRamp> node, ColorRamp oldRamp, ColorRamp newRamp, bool refreshOnDo) : base(node)
		{
			this.oldRamp = new ColorRamp(oldRamp);
			this.newRamp = new ColorRamp(newRamp);
			this.refreshOnDo = refreshOnDo;
		}

		public IAction Rebind(object node)
		{
			return new ChangeColorRampCommand((ActivatedNode<ColorRamp>)node, this.oldRamp, this.newRamp, true);
		}

		public void Execute()
		{
			base.Ramp.CopyFrom(this.newRamp);
			// With refreshOnDo false, the ramp data still changes, but ApplyRamp is not called
			// here.
			if (this.refreshOnDo)
			{
				this.ApplyRamp();
			}
		}

		public void Undo()
		{
			base.Ramp.CopyFrom(this.oldRamp);
			this.ApplyRamp();
		}

		public void Redo()
		{
			base.Ramp.CopyFrom(this.newRamp);
			this.ApplyRamp();
		}
	}
}

/*
 * Undoable replacement of the color stored at one ramp position. The constructor reads the current
 * entry there as the undo value. Execute and Redo write the new entry and Undo writes the old one,
 * each followed by ApplyRamp.
 */
using Core;
namespace TerrainNodes
{
	public sealed class ChangeColorCommand : ColorRampCommandNode, IDescribedCommand, IAction
	{
		private ColorRampEntry oldColor;

		private ColorRampEntry newColor;

		private float position;

		public string Description
		{
			get
			{
				return CommandStrings.ChangeColor;
			}
		}

		public ChangeColorCommand(ActivatedNode<ColorRamp> node, float position, ColorRampEntry newColor) : base(node)
		{
			// This is read at construction, so the position must already hold a stop. Rebind
			// builds a fresh command, so the old entry is read again from the rebound node's ramp.
			this.oldColor = base.Ramp.Stops[position];
			this.newColor = newColor;
			this.position = position;
		}

		public IAction Rebind(object node)
		{
			return new ChangeColorCommand((ActivatedNode<ColorRamp>)node, this.position, this.newColor);
		}

		public void Execute()
		{
			base.Ramp.Stops[this.position] = this.newColor;
			this.ApplyRamp();
		}

		public void Redo()
		{
			this.Execute();
		}

		public void Undo()
		{
			base.Ramp.Stops[this.position] = this.oldColor;
			this.ApplyRamp();
		}
	}
}

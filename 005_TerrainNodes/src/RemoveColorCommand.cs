/*
 * Undoable deletion of the color stop at one ramp position. The constructor saves that stop's
 * entry so Undo can add it back at the same position, and each step applies the ramp.
 */
using Core;
namespace TerrainNodes
{
	public sealed class RemoveColorCommand : ColorRampCommandNode, IDescribedCommand, IAction
	{
		private ColorRampEntry color;

		private float position;

		public string Description
		{
			get
			{
				return CommandStrings.RemoveColor;
			}
		}

		public RemoveColorCommand(ActivatedNode<ColorRamp> node, float position) : base(node)
		{
			this.color = base.Ramp.Stops[position];
			this.position = position;
		}

		public IAction Rebind(object node)
		{
			// Rebinding reads the saved entry again from the rebound node's ramp.
			return new RemoveColorCommand((ActivatedNode<ColorRamp>)node, this.position);
		}

		public void Execute()
		{
			base.Ramp.Stops.Remove(this.position);
			this.ApplyRamp();
		}

		public void Redo()
		{
			this.Execute();
		}

		public void Undo()
		{
			base.Ramp.Stops.Add(this.position, this.color);
			this.ApplyRamp();
		}
	}
}

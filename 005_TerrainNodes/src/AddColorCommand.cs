/*
 * Undoable edit that inserts a color stop into a node's color ramp at a given position and removes
 * it again on undo. Every step calls ApplyRamp after changing the stops, and Redo simply repeats
 * Execute.
 */
using Core;
namespace TerrainNodes
{
	public sealed class AddColorCommand : ColorRampCommandNode, IDescribedCommand, IAction
	{
		private ColorRampEntry color;

		private float position;

		public string Description
		{
			get
			{
				return CommandStrings.AddColor;
			}
		}

		public AddColorCommand(ActivatedNode<ColorRamp> node, ColorRampEntry color, float position) : base(node)
		{
			this.color = color;
			this.position = position;
		}

		public IAction Rebind(object node)
		{
			return new AddColorCommand((ActivatedNode<ColorRamp>)node, this.color, this.position);
		}

		public void Execute()
		{
			base.Ramp.Stops.Add(this.position, this.color);
			this.ApplyRamp();
		}

		public void Redo()
		{
			this.Execute();
		}

		public void Undo()
		{
			// Undo removes by position alone, so it depends on the stop still sitting at the
			// position Execute used.
			base.Ramp.Stops.Remove(this.position);
			this.ApplyRamp();
		}
	}
}

/*
 * Pans the view by dragging, when the interaction controller allows it for the pressed button.
 */
using System.Windows.Forms;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
	internal sealed class PanTool : ToolBase
	{
		private InteractionController interaction;

		public PanTool(InteractionController interaction)
		{
			this.interaction = interaction;
		}

		public override bool HandleMouse(IDiagramItem hitItem, IDiagramItem selectedItem, Vector2 position, MouseEventArgs e, Keys modifiers, ClickMode clickMode)
		{
			return clickMode == ClickMode.Normal && this.interaction.CanStartPan(e);
		}

		public override void UpdateBounds(ref RectF viewport, Vector2 position, Vector2 delta, IDiagramItem hitItem)
		{
			// The viewport moves opposite to the cursor, so dragging right by 5 shifts the
			// viewport origin left by 5 and the content follows the cursor.
			viewport.Position = Vector2.Subtract(viewport.Position, delta);
		}

		public override bool CanUndo
		{
			get
			{
				return true;
			}
		}
	}
}

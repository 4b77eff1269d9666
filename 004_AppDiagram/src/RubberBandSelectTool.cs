/*
 * Draws a selection rectangle from the press point and selects the entries it covers. The press is
 * recorded twice: in world coordinates for selecting and in screen coordinates for painting.
 * UpdateBounds reselects from the world rectangle on every update, and Paint fills the screen
 * rectangle up to the current mouse location.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
	internal sealed class RubberBandSelectTool : ToolBase
	{
		private readonly InteractionController interaction;

		private Vector2 screenStart;

		private Vector2 worldStart;

		public RubberBandSelectTool(InteractionController interaction)
		{
			this.interaction = interaction;
		}

		public override bool HandleMouse(IDiagramItem hitItem, IDiagramItem selectedItem, Vector2 position, MouseEventArgs e, Keys modifiers, ClickMode clickMode)
		{
			bool result;
			if (clickMode != ClickMode.Normal)
			{
				result = false;
			}
			else if (hitItem != null && !(hitItem is GroupItem))
			{
				result = false;
			}
			else
			{
				bool started;
				if (started = this.interaction.CanStartSecondary(e))
				{
					this.worldStart = position;
					this.screenStart = new Vector2(e.Location);
				}
				result = started;
			}
			return result;
		}

		public override void Begin(IDiagramItem target)
		{
		}

		public override void Cancel()
		{
		}

		public override void Paint(SceneRenderer renderer, Point location)
		{
			renderer.FillBackground(this.GetScreenRect(location).ToRectangle());
		}

		public override void UpdateBounds(ref RectF viewport, Vector2 position, Vector2 delta, IDiagramItem hitItem)
		{
			RectF selection = this.GetWorldRect(position);
			List<DiagramItemBase> found = this.Model.EntriesIn(selection);
			// Two or more entries become an ItemCollection, one entry is selected directly, and
			// none clears the selection, so shrinking the band deselects.
			if (found.Count > 1)
			{
				this.Controller.Selection = new ItemCollection(found);
				return;
			}
			if (found.Count == 1)
			{
				this.Controller.Selection = found[0];
				return;
			}
			this.Controller.Selection = null;
		}

		public override bool CanApply(IDiagramItem item)
		{
			return false;
		}

		private RectF GetScreenRect(Point location)
		{
			Vector2 current = new Vector2(location);
			// The component-wise minimum and absolute difference let the band be dragged in any
			// direction. A start of (50,40) and a current point of (20,60) give origin (20,40) and
			// size (30,20).
			Vector2 origin = Vector2.Min(this.screenStart, current);
			Vector2 size = Vector2.Abs(Vector2.Subtract(this.screenStart, current));
			return new RectF(origin, size);
		}

		private RectF GetWorldRect(Vector2 position)
		{
			Vector2 origin = Vector2.Min(this.worldStart, position);
			Vector2 size = Vector2.Abs(Vector2.Subtract(this.worldStart, position));
			return new RectF(origin, size);
		}
	}
}

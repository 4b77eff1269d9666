/*
 * Draws a whole diagram scene in its constructor, inside a GraphicsStateScope: the grid first,
 * then groups, links and finally nodes with their pins. Each item's highlight is found in the
 * passed list and its weight is forwarded to the item renderer, while the selected item only
 * changes a link's color. Groups and nodes whose screen rectangle misses the clip area are
 * skipped. The instance keeps the graphics, settings and viewport, so callers can later add a
 * floating link or fill a background area.
 */
using ns1;
using ns3;
using ns5;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace App.Diagram
{
	public sealed class SceneRenderer
	{
		private Graphics graphics;

		private DiagramModel model;

		private RenderSettings settings;

		private Viewport viewport;

		private List<TaggedValue> highlights;

		private IDiagramItem selectedItem;

		public SceneRenderer(Graphics graphics, DiagramModel model, RenderSettings settings, Viewport viewport, List<TaggedValue> highlights, IDiagramItem selectedItem)
		{
			this.graphics = graphics;
			this.model = model;
			this.settings = settings;
			this.viewport = viewport;
			this.highlights = highlights;
			this.selectedItem = selectedItem;
			// Later calls paint over earlier ones, so nodes end up above links, and links above
			// groups and the grid.
			using (new GraphicsStateScope(graphics))
			{
				DrawGrid();
				DrawGroups();
				DrawLinks();
				DrawNodes();
			}
		}

		public void DrawHighlight(EndpointModel endpoint, Vector2 position)
		{
			// Builds a fresh LinkRenderer on the stored graphics to draw a link from the endpoint
			// to a free position.
			new LinkRenderer(viewport, settings).DrawFloatingLink(graphics, endpoint, position);
		}

		public void FillBackground(Rectangle area)
		{
			graphics.FillRectangle(new SolidBrush(settings.BackgroundColor), area);
		}

		private void DrawGrid()
		{
			if (!settings.ShowGrid)
			{
				return;
			}
			// Grid spacing in model units, doubled until it spans more than 20 pixels on screen;
			// if TransformLength gave 7.5 for 25, 15 for 50 and 30 for 100, the loop would stop at
			// a step of 100.
			float step = 25f;
			Pen pen = new Pen(settings.GridColor, 1f);
			Viewport inverse = viewport.Invert();
			float screenStep = viewport.TransformLength(step);
			while (screenStep <= 20f)
			{
				step *= 2f;
				screenStep = viewport.TransformLength(step);
			}
			RectF bounds = new RectF(graphics.ClipBounds);
			// The clip rectangle is mapped back into model space, so only the visible part of the
			// grid is drawn.
			RectF area = inverse.TransformRect(bounds);
			// The edges snap outward to multiples of step: with step 50, a left edge of 130
			// becomes 100, and a right edge of 370 becomes (7 + 1) * 50 = 400, so the lines cover
			// the whole visible area.
			float left = (float)Math.Floor((double)(area.Left / step)) * step;
			float right = (float)(Math.Floor((double)(area.Right / step)) + 1.0) * step;
			float top = (float)Math.Floor((double)(area.Top / step)) * step;
			float bottom = (float)(Math.Floor((double)(area.Bottom / step)) + 1.0) * step;
			Vector2 start = viewport.TransformPoint(new Vector2(left, top));
			Vector2 end = viewport.TransformPoint(new Vector2(right, bottom));
			// Lines are placed in screen space, screenStep apart, starting from the transformed
			// snapped corner.
			float x = start.X;
			while (x < end.X)
			{
				graphics.DrawLine(pen, x, start.Y, x, end.Y);
				x += screenStep;
			}
			float y = start.Y;
			while (y < end.Y)
			{
				graphics.DrawLine(pen, start.X, y, end.X, y);
				y += screenStep;
			}
		}

		private void DrawGroups()
		{
			foreach (GroupItem group in model.Markers)
			{
				DrawGroup(group);
			}
		}

		private void DrawNodes()
		{
			foreach (NodeItem node in model.Regions)
			{
				DrawNode(node);
			}
		}

		private void DrawLinks()
		{
			LinkRenderer linkRenderer = new LinkRenderer(viewport, settings);
			ConnectionItem selectedLink = selectedItem as ConnectionItem;
			foreach (NodeItem item in model.Regions)
			{
				foreach (int pinId in item.BackwardLinkedNodes.Select((PinModel c) => c.Id))
				{
					// One link bundle is drawn per linked input pin, from the node the link enters,
					// so each one is drawn once.
					ConnectionItem link = new ConnectionItem(new EndpointModel(item, pinId), item.FindFirstLink<int>(pinId));
					bool isSelected = ConnectionItem.smethod_0(selectedLink, link);
					// The link is built anew on each pass, so the highlight lookup goes through
					// Equals rather than reference comparison.
					TaggedValue highlight = highlights.FirstOrDefault((TaggedValue g) => link.Equals(g.Value));
					float weight = highlight?.Weight ?? 0f;
					// Precedence is selection first, then the color provider, then
					// DefaultItemColor.
					Color color = isSelected ? settings.SelectedItemColor : (settings.itemColorProvider?.Invoke(link) ?? settings.DefaultItemColor);
					linkRenderer.DrawLinkBundle(graphics, link, color, settings.ItemOutlineColor, weight);
				}
			}
		}

		private void DrawGroup(GroupItem group)
		{
			// The comparison against an object operand is by reference, so only the list entry
			// holding this exact group matches.
			TaggedValue highlight = highlights.Find((TaggedValue c) => c.Value == (object)group);
			bool isHighlighted;
			// isHighlighted is set inside the condition; without a highlight, the weight is 0.
			float weight = (isHighlighted = (highlight != null)) ? highlight.Weight : 0f;
			RectF bounds = viewport.TransformRect(((DiagramItemBase)group).Area);
			// Culling step: a group entirely outside the clip rectangle is not drawn.
			if (graphics.ClipBounds.IntersectsWith(bounds.ToRectangleF()))
			{
				new ItemRenderer(group, viewport, settings).Draw(graphics, bounds, isHighlighted, weight);
			}
		}

		private void DrawNode(NodeItem node)
		{
			TaggedValue highlight = highlights.Find((TaggedValue c) => c.Value == (object)node);
			bool isHighlighted;
			float weight = (isHighlighted = (highlight != null)) ? highlight.Weight : 0f;
			RectF bounds = viewport.TransformRect(((DiagramItemBase)node).Area);
			if (graphics.ClipBounds.IntersectsWith(bounds.ToRectangleF()))
			{
				new ElementRenderer(node, viewport, settings).Draw(graphics, bounds, isHighlighted, weight);
				// Pins are drawn only for nodes that pass the clip test, and after the body so
				// they sit on top of it.
				DrawPins(node);
			}
		}

		private void DrawPins(NodeItem node)
		{
			foreach (PinModel item in node.ActiveNodes)
			{
				// A pin counts as linked when FindLinks returns anything other than null.
				bool hasLink = node.FindLinks<int>(item.Id) != null;
				bool isActive = node.IsMarked2(item.Id);
				bool isLeft = item.Kind == ItemKind.Left;
				DrawPin(new EndpointModel(node, item.Id), hasLink, isActive, isLeft);
			}
		}

		private void DrawPin(EndpointModel endpoint, bool hasLink, bool isActive, bool isLeft)
		{
			bool isHighlighted = false;
			float weight = 0f;
			// Highlights apply only to endpoints whose vertex IsPinned; any other endpoint is
			// drawn unhighlighted with weight 0.
			if (endpoint.Vertex.IsPinned)
			{
				TaggedValue highlight = highlights.Find((TaggedValue c) => ((object)endpoint).Equals(c.Value));
				if (highlight != null)
				{
					isHighlighted = true;
					weight = highlight.Weight;
				}
			}
			RingRenderer ringRenderer = new RingRenderer(endpoint, viewport, settings);
			ringRenderer.Render(graphics, hasLink, isActive, isLeft, isHighlighted, weight);
		}
	}
}

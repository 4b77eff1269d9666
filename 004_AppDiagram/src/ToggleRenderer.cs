/*
 * Draws a node as a pin-shaped marker: an ellipse over the top two thirds of the bounds plus a
 * triangle pointing down to the bottom center, both in the on color when the node IsVisible and
 * the off color otherwise.
 */
using ns1;
using ns3;
using System.Drawing;

namespace App.Diagram
{
	public sealed class ToggleRenderer : ElementRenderer2
	{
		public ToggleRenderer(RenderSettings settings, NodeItem node)
			: base(settings, node)
		{
		}

		public override void Draw(Graphics graphics, RectF bounds)
		{
			Color color = ((DiagramItemBase)Node).IsVisible ? Settings.ToggleOnColor : Settings.ToggleOffColor;
			Brush brush = new SolidBrush(color);
			graphics.FillEllipse(brush, bounds.Left, bounds.Top, bounds.Width, bounds.Height * 0.6666667f);
			// The triangle's base spans one sixth to five sixths of the width at half height,
			// inside the ellipse, so the two shapes merge into one.
			PointF[] points = new PointF[3]
			{
				new PointF(0.16666667f * bounds.Width + bounds.Left, 0.5f * bounds.Height + bounds.Top),
				new PointF(0.8333333f * bounds.Width + bounds.Left, 0.5f * bounds.Height + bounds.Top),
				new PointF(0.5f * bounds.Width + bounds.Left, bounds.Bottom)
			};
			graphics.FillPolygon(brush, points);
		}
	}
}

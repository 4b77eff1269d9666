using ns1;
using ns3;
using System.Drawing;

namespace App.Diagram
{
	/// <summary>
	/// Draws a pin-like marker: a filled circle over the top two thirds plus a triangle whose point
	/// reaches the bottom edge.
	/// </summary>
	public sealed class ToggleRenderer : ElementRenderer2
	{
		public ToggleRenderer(RenderSettings settings, NodeItem node)
			: base(settings, node)
		{
		}

		public override void Draw(Graphics graphics, RectF bounds)
		{
			// The node's boolean state picks the on or off colour.
			Color color = ((DiagramItemBase)Node).Boolean_1 ? Settings.ToggleOnColor : Settings.ToggleOffColor;
			Brush brush = new SolidBrush(color);
			graphics.FillEllipse(brush, bounds.Single_4, bounds.Single_5, bounds.Single_6, bounds.Single_7 * 0.6666667f);
			PointF[] points = new PointF[3]
			{
				new PointF(0.16666667f * bounds.Single_6 + bounds.Single_4, 0.5f * bounds.Single_7 + bounds.Single_5),
				new PointF(0.8333333f * bounds.Single_6 + bounds.Single_4, 0.5f * bounds.Single_7 + bounds.Single_5),
				new PointF(0.5f * bounds.Single_6 + bounds.Single_4, bounds.Single_3)
			};
			graphics.FillPolygon(brush, points);
		}
	}
}

/*
 * Draws a node as a switch: a rounded track fills the bounds, then a rounded knob is placed near
 * the right edge when the node IsVisible and near the left otherwise, with the track color chosen
 * the same way.
 */
using ns1;
using ns3;
using ns5;
using System.Drawing;

namespace App.Diagram
{
	public sealed class SwitchRenderer : ElementRenderer2
	{
		public SwitchRenderer(RenderSettings settings, NodeItem node)
			: base(settings, node)
		{
		}

		public override void Draw(Graphics graphics, RectF bounds)
		{
			RectF outer = bounds;
			RectF track = bounds.Inflate(new Vector2(outer.Height * 0.1f, outer.Height * 0.1f));
			// At 44 by 22 bounds the knob is 17.6 by 17.6 at a top offset of 2.2; onLeft is Left +
			// 26.4 - 2.64 = Left + 23.76 and offLeft is Left + 2.64.
			float knobWidth = outer.Width * 0.4f;
			float knobHeight = outer.Height * 0.8f;
			float knobTop = (bounds.Height - knobHeight) / 2f + bounds.Top;
			float radius = Settings.SwitchKnobRatio * knobWidth;
			float onLeft = bounds.Left + (bounds.Width - knobWidth) - knobWidth * 0.15f;
			float offLeft = bounds.Left + knobWidth * 0.15f;
			RectF knob = new RectF(((DiagramItemBase)Node).IsVisible ? onLeft : offLeft, knobTop, knobWidth, knobHeight);
			// The return value is not assigned, so knob keeps its size unless Inflate changes it
			// in place.
			knob.Inflate(new Vector2(3f, 3f));
			Color color = ((DiagramItemBase)Node).IsVisible ? Settings.SwitchOnColor : Settings.SwitchOffColor;
			Brush brush = new SolidBrush(color);
			DrawHelper.smethod_10(graphics, brush, track.Left, track.Top, track.Width, track.Height, radius);
			brush = new SolidBrush(Settings.KnobColor);
			radius = ScaleRadius(outer, radius, knob);
			DrawHelper.smethod_10(graphics, brush, knob.Left, knob.Top, knob.Width, knob.Height, radius);
		}

		/// <summary>
		/// Scales the radius by the ratio of the inner to the outer rectangle's diagonal, keeping
		/// the knob's corners proportional to the track's.
		/// </summary>
		private float ScaleRadius(RectF outer, float radius, RectF inner)
		{
			float outerDiagonal = Vector2.Distance(outer.Position, outer.BottomRight);
			float innerDiagonal = Vector2.Distance(inner.Position, inner.BottomRight);
			return innerDiagonal * radius / outerDiagonal;
		}
	}
}

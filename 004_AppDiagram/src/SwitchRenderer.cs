using ns1;
using ns3;
using ns5;
using System.Drawing;

namespace App.Diagram
{
	/// <summary>
	/// Draws a rounded track with a sliding knob; the knob sits on the right when the node's flag
	/// is on.
	/// </summary>
	public sealed class SwitchRenderer : ElementRenderer2
	{
		public SwitchRenderer(RenderSettings settings, NodeItem node)
			: base(settings, node)
		{
		}

		public override void Draw(Graphics graphics, RectF bounds)
		{
			RectF outer = bounds;
			// The track is inset by 10% of the height on each axis; for a 44x22 switch that is 2.2
			// px.
			RectF track = bounds.method_2(new Vector2(outer.Single_7 * 0.1f, outer.Single_7 * 0.1f));
			float knobWidth = outer.Single_6 * 0.4f;
			float knobHeight = outer.Single_7 * 0.8f;
			float knobTop = (bounds.Single_7 - knobHeight) / 2f + bounds.Single_2;
			float radius = Settings.SwitchKnobRatio * knobWidth;
			// The knob takes 40% of the width and keeps a gap of 15% of its own width from the
			// edge; for 44 wide, the knob is 17.6 wide and the gap is about 2.6.
			float onLeft = bounds.Single_4 + (bounds.Single_6 - knobWidth) - knobWidth * 0.15f;
			float offLeft = bounds.Single_4 + knobWidth * 0.15f;
			RectF knob = new RectF(((DiagramItemBase)Node).Boolean_1 ? onLeft : offLeft, knobTop, knobWidth, knobHeight);
			// The return value is not assigned, so knob keeps its size unless method_2 changes it
			// in place.
			knob.method_2(new Vector2(3f, 3f));
			Color color = ((DiagramItemBase)Node).Boolean_1 ? Settings.SwitchOnColor : Settings.SwitchOffColor;
			Brush brush = new SolidBrush(color);
			DrawHelper.smethod_10(graphics, brush, track.Single_4, track.Single_5, track.Single_6, track.Single_7, radius);
			brush = new SolidBrush(Settings.KnobColor);
			// Scales the corner radius by the ratio of the diagonals, so the knob's corners shrink
			// in proportion to the track's.
			radius = ScaleRadius(outer, radius, knob);
			DrawHelper.smethod_10(graphics, brush, knob.Single_4, knob.Single_5, knob.Single_6, knob.Single_7, radius);
		}

		private float ScaleRadius(RectF outer, float radius, RectF inner)
		{
			float outerDiagonal = Vector2.smethod_19(outer.GStruct26_0, outer.GStruct26_4);
			float innerDiagonal = Vector2.smethod_19(inner.GStruct26_0, inner.GStruct26_4);
			return innerDiagonal * radius / outerDiagonal;
		}
	}
}

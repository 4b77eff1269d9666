/*
 * Draws a node by stretching one bitmap over its bounds.
 */
using ns1;
using ns3;
using System.Drawing;

namespace App.Diagram
{
	internal sealed class InvalidNodeRenderer : ElementRenderer2
	{
		public InvalidNodeRenderer(RenderSettings settings, NodeItem node)
			: base(settings, node)
		{
		}

		/// <summary>
		/// Static, so the bitmap is loaded once for the type and every instance draws that same
		/// image.
		/// </summary>
		private static Bitmap flagImage = CursorResources.InvalidNodeFlag;

		public override void Draw(Graphics graphics, RectF bounds)
		{
			graphics.DrawImage(flagImage, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
		}
	}
}

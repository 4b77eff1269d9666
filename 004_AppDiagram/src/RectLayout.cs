using ns1;
using ns3;

namespace App.Diagram
{
    internal static class RectLayout
    {
        /// <summary>
        /// The toggle's Y offset is measured up from the bottom edge (Top + Height), while
        /// its X offset is measured from the left.
        /// </summary>
        public static RectF ComputeStartRect(RectF bounds, RenderSettings settings, float scale)
        {
            float x = bounds.Left + (settings.ToggleLocation.X * scale);
            float y = bounds.Top + bounds.Height - (settings.ToggleLocation.Y * scale);
            float width = settings.ToggleSize.Width * scale;
            float height = settings.ToggleSize.Height * scale;
            RectF version2Rect = new RectF(x, y, width, height);
            return version2Rect;
        }

        public static RectF ComputeAxisRect(RectF bounds, IScale scaleSource, Viewport viewport)
        {
            Vector2 size = scaleSource.BadgeRegion.Size;

            // The top edge sits four item heights above bounds.Bottom. That distance is scaled
            // by both the item and the view, but the size itself is scaled only by the view.
            float top = bounds.Bottom - ScaleLength(size.Y * 4f, scaleSource, viewport);

            Vector2 origin = new Vector2(bounds.Right, top);
            size = Vector2.Multiply(size, viewport.scale.X);
            RectF result = new RectF(origin, size);
            return result;
        }

        /// <summary>
        /// This mirrors ComputeStartRect, using the switch location and size.
        /// </summary>
        public static RectF ComputeEndRect(RectF bounds, RenderSettings settings, float scale)
        {
            float x = bounds.Left + (settings.SwitchLocation.X * scale);
            float y = bounds.Top + bounds.Height - (settings.SwitchLocation.Y * scale);
            float width = settings.SwitchSize.Width * scale;
            float height = settings.SwitchSize.Height * scale;
            RectF version2Rect = new RectF(x, y, width, height);
            return version2Rect;
        }

        private static float ScaleLength(float length, IScale scaleSource, Viewport viewport)
        {
            return length * scaleSource.WidthRatio * viewport.scale.X;
        }
    }
}

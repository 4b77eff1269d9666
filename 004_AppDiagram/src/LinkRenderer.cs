/*
 * Draws connections as cubic Bezier curves in view coordinates. ComputeEndpoints maps each
 * segment's edge area into view space, places the endpoint at a fractional anchor inside it, and
 * sets each tangent along the segment's direction offset, scaled by a quarter of the endpoint
 * distance. DrawLinkBundle can draw widening translucent glow passes beneath the main stroke, and
 * DrawFloatingLink draws from an endpoint to a free target point. Each public draw call stores its
 * Graphics in Canvas, and DrawCurve reads that field.
 */
using System;
using System.Linq;
using System.Drawing;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
    public sealed class LinkRenderer
    {
        private RenderSettings settings;
        private Viewport view;
        private Graphics canvas;

        public LinkRenderer(Viewport viewport, RenderSettings settings)
        {
            View = viewport;
            Settings = settings;
        }

        public static void ComputeEndpoints(ConnectionItem connection, Viewport viewport, out Vector2 start, out Vector2 end, out Vector2 startTangent, out Vector2 endTangent)
        {
            RectF startRect = viewport.TransformRect(connection.PipeSegment1.Edge.Area);
            RectF endRect = viewport.TransformRect(connection.PipeSegment2.Edge.Area);
            Vector2 startAnchor = connection.PipeSegment1.Vertex.Position;
            Vector2 endAnchor = connection.PipeSegment2.Vertex.Position;
            // The anchor is a fraction of the rect size. For a rect at (10,20) with size (100,50)
            // and anchor (1,0.5), the endpoint is (110,45).
            start = Vector2.Add(startRect.Position, Vector2.Scale(startRect.Size, startAnchor));
            end = Vector2.Add(endRect.Position, Vector2.Scale(endRect.Size, endAnchor));
            float distance = Vector2.Distance(start, end);
            // With endpoints 200 apart, both direction offsets are multiplied by 50, so longer
            // links bend more gently.
            float tangentLength = distance / 4f;
            startTangent = Vector2.Multiply(RenderItemExtensions.GetDirectionOffset(connection.PipeSegment1), tangentLength);
            endTangent = Vector2.Multiply(RenderItemExtensions.GetDirectionOffset(connection.PipeSegment2), tangentLength);
        }

        public void DrawLinkBundle(Graphics graphics, ConnectionItem connection, System.Drawing.Color color, System.Drawing.Color glowColor, float glow)
        {
            Canvas = graphics;
            Vector2 start;
            Vector2 end;
            Vector2 startTangent;
            Vector2 endTangent;
            float width = View.TransformLength(Settings.ItemOutlineWidth);
            ComputeEndpoints(connection, View, out start, out end, out startTangent, out endTangent);
            if (glow > 0f)
            {
                float glowWidth = View.TransformLength(Settings.ItemMaxCount);
                // The glow width is floored at ItemPadding and then scaled by glow to give the
                // spread.
                glowWidth = Math.Max(glowWidth, (float)Settings.ItemPadding);
                float spread = glowWidth * glow;
                int steps = 10;
                // All glow passes share this alpha, glow/10 times ScreenDpi, truncated.
                // Color.FromArgb throws if the result falls outside 0 to 255.
                int alpha = (int)(glow / (float)steps * Settings.ScreenDpi);
                System.Drawing.Color stepColor = System.Drawing.Color.FromArgb(alpha, (int)glowColor.R, (int)glowColor.G, (int)glowColor.B);
                // The inclusive bound gives 11 passes with widths from width+spread/10 up to
                // width+1.1*spread. They go from narrowest to widest, and the main stroke is drawn
                // after them, on top.
                for (int i = 0; i <= steps; i++)
                {
                    float stepWidth = width + spread * (float)(i + 1) / (float)steps;
                    DrawCurve(start, end, startTangent, endTangent, stepColor, stepWidth);
                }
            }
            DrawCurve(start, end, startTangent, endTangent, color, width);
        }

        public void DrawFloatingLink(Graphics graphics, EndpointModel endpoint, Vector2 target)
        {
            Canvas = graphics;
            Vector2 start = RenderItemExtensions.GetItemPosition(endpoint, View);
            float distance = Vector2.Distance(start, target);
            float tangentLength = distance / 4f;
            Vector2 startTangent = Vector2.Multiply(RenderItemExtensions.GetDirectionOffset(endpoint), tangentLength);
            float width = View.TransformLength(Settings.ItemOutlineWidth);
            // A zero end tangent makes the second control point equal to the target, so the curve
            // bends only at its start.
            DrawCurve(start, target, startTangent, new Vector2(0f, 0f), Settings.SelectedItemColor, width);
        }

        protected RenderSettings Settings
        {
            get
            {
                return settings;
            }
            private set
            {
                settings = value;
            }
        }

        protected Viewport View
        {
            get
            {
                return view;
            }
            private set
            {
                view = value;
            }
        }

        protected Graphics Canvas
        {
            get
            {
                return canvas;
            }
            private set
            {
                canvas = value;
            }
        }

        protected void DrawCurve(Vector2 from, Vector2 to, Vector2 fromTangent, Vector2 toTangent, System.Drawing.Color color, float width)
        {
            float distance = Vector2.Distance(from, to);
            // Segments is half the integer distance, capped at MaxSegments. Points closer than 4
            // units give fewer than 2 segments, and nothing is drawn; a distance of 500 gives 250,
            // which is capped to 200.
            int segments = Math.Min((int)distance / 2, MaxSegments);
            if (segments < 2)
            {
                return;
            }
            BezierCurve curve = new BezierCurve(from, Vector2.Add(from, fromTangent), Vector2.Add(to, toTangent), to, segments);
            System.Drawing.Pen pen = new System.Drawing.Pen(color, width);
            using (new GraphicsStateScope(Canvas))
            {
                // The points from curve.List_1 go to Graphics.DrawCurve, which draws a cardinal
                // spline through them.
                Canvas.DrawCurve(pen, curve.List_1.ToArray());
            }
        }

        private const int MaxSegments = 200;
    }
}

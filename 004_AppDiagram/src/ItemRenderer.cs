/*
 * Draws one GroupItem onto a Graphics surface: a filled body with a gradient header band, a corner
 * mark and a state-dependent border, then the item's Label above the body and its Title inside it,
 * and optionally a fading ring outline on top. The public Draw stores the surface and rectangle in
 * the Canvas and Bounds fields before any helper runs, and every private method reads those fields
 * instead of taking parameters. Lengths are multiplied by the viewport's X scale, so the drawing
 * follows the current zoom. GetDescriptionRect recomputes the header geometry that DrawHeader
 * uses, so the two must change together.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Text;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
    public sealed class ItemRenderer
    {
        private GroupItem group;
        private RenderSettings settings;
        private Viewport view;
        private RectF bounds;
        private RectF titleBounds;
        private Graphics canvas;

        /// <summary>
        /// Group, View and Settings are fixed for the renderer's lifetime, while Canvas and Bounds
        /// are replaced on every Draw call.
        /// </summary>
        public ItemRenderer(GroupItem group, Viewport viewport, RenderSettings settings)
        {
            Group = group;
            View = viewport;
            Settings = settings;
        }

        /// <summary>
        /// Body and labels are drawn first and the highlight last, so the rings lie over the item.
        /// When highlighted is true but intensity is 0, the ring count is 0 and nothing extra is
        /// drawn.
        /// </summary>
        public void Draw(Graphics graphics, RectF bounds, bool highlighted, float intensity)
        {
            Canvas = graphics;
            Bounds = bounds;
            DrawContent();
            if (highlighted)
            {
                DrawHighlight(intensity);
            }
        }

        private GroupItem Group
        {
            get
            {
                return group;
            }
            set
            {
                group = value;
            }
        }

        private RenderSettings Settings
        {
            get
            {
                return settings;
            }
            set
            {
                settings = value;
            }
        }

        private Viewport View
        {
            get
            {
                return view;
            }
            set
            {
                view = value;
            }
        }

        private RectF Bounds
        {
            get
            {
                return bounds;
            }
            set
            {
                bounds = value;
            }
        }

        private RectF TitleBounds
        {
            get
            {
                return titleBounds;
            }
            set
            {
                titleBounds = value;
            }
        }

        private Graphics Canvas
        {
            get
            {
                return canvas;
            }
            set
            {
                canvas = value;
            }
        }

        private void DrawContent()
        {
            DrawBody();
            DrawLabels();
        }

        private void DrawBody()
        {
            using (new GraphicsStateScope(Canvas))
            {
                System.Drawing.Color fillColor = GetFillColor();
                System.Drawing.Brush brush = new SolidBrush(fillColor);

                // The scaled radius is truncated to an int: 5 at scale 1.5 gives 7.5, then 7. The
                // fill and the border both use this same radius.
                int radius = (int)Scale(Settings.ScrollBarRadius);

                DrawHelper.smethod_15(Canvas, brush, Bounds.ToRectangleF(), radius);

                // The header and corner mark go over the body fill, and the border pen is applied
                // last so no later fill covers the outline.
                DrawHeader();
                DrawCornerMark();

                System.Drawing.Pen pen = CreateBorderPen();
                DrawHelper.smethod_7(Canvas, pen, Bounds.ToRectangleF(), radius);
            }
        }

        /// <summary>
        /// The ring count is the scaled ContextMenuWidth, at least ContextMenuPadding, times
        /// intensity, truncated. For width 10 and intensity 0.5 there are 5 rings with fade 1.0,
        /// 0.9, 0.8, 0.7 and 0.6, each drawn on a rect inflated by (2,2) from the one before. Fade
        /// stays within (0,1] only while intensity is between 0 and 1, and Color.FromArgb throws
        /// for an alpha outside 0 to 255.
        /// </summary>
        private void DrawHighlight(float intensity)
        {
            int radius = (int)Scale(Settings.ScrollBarRadius);
            RectF rect = Bounds;
            // Before the first ring, the rect is made one unit wider and taller than Bounds.
            rect.Size = Vector2.Add(rect.Size, new Vector2(1f, 1f));
            Color color = Settings.EmptyStateColor;
            float width = Scale(Settings.ContextMenuWidth);
            width = Math.Max(width, (float)Settings.ContextMenuPadding);
            int steps = (int)(intensity * width);
            for (int i = 0; i < steps; i++)
            {
                float fade = 1f - intensity * (float)i / (float)steps;
                Color stepColor = Color.FromArgb((int)(fade * (float)Settings.ContextMenuMaxWidth), (int)color.R, (int)color.G, (int)color.B);
                Pen pen = new Pen(stepColor);
                DrawHelper.smethod_5(Canvas, pen, rect.ToRectangle(), radius);
                rect = rect.Inflate(new Vector2(2f, 2f));
            }
        }

        private void DrawLabels()
        {
            DrawTitle();
            DrawDescription();
        }

        /// <summary>
        /// The Label is drawn in a rect that lies entirely above the body. Near alignment with
        /// EllipsisCharacter trimming cuts overflowing text with an ellipsis. The font size goes
        /// through ScaleFont, so the font grows when zoomed in but never shrinks below its unscaled
        /// size.
        /// </summary>
        private void DrawTitle()
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;
            format.Trimming = StringTrimming.EllipsisCharacter;
            Color color = Color.FromArgb((int)Settings.ScrollAlpha, Settings.ScrollBarColor);

            Brush brush = new SolidBrush(color);
            float fontSize = ScaleFont(Settings.EmptyStateIconSize);
            Font font = new Font(Settings.EmptyStateTitle, fontSize, Settings.TitleFontStyle, GraphicsUnit.Pixel);
            TitleBounds = GetTitleRect();
            Canvas.DrawString(Group.Label, font, brush, TitleBounds.ToRectangle(), format);
        }

        /// <summary>
        /// The Title is drawn inside the body, below the header band, with the StringFormat's
        /// default trimming. Its font size uses Scale, not ScaleFont, so unlike the label it also
        /// shrinks when zoomed out.
        /// </summary>
        private void DrawDescription()
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;
            Color color = Color.FromArgb((int)Settings.ScrollThumbAlpha, Settings.ScrollThumbColor);

            Brush brush = new SolidBrush(color);
            float fontSize = Scale(Settings.EmptyStateSpacing);
            Font font = new Font(Settings.EmptyStateMessage, fontSize, Settings.LabelFontStyle, GraphicsUnit.Pixel);
            RectF rect = GetDescriptionRect();
            Canvas.DrawString(Group.Title, font, brush, rect.ToRectangle(), format);
        }

        /// <summary>
        /// The band is inset by the scaled ModelConstants.DefaultMargin on the left, top and right.
        /// With Bounds at (100,50), width 200, margin (4,4), spacing 20 and scale 2, the origin is
        /// (108,58) and the size is (184,40).
        /// </summary>
        private void DrawHeader()
        {
            Vector2 origin = Vector2.Add(Bounds.Position, ScaleVector(ModelConstants.DefaultMargin));

            Vector2 size = new Vector2(Bounds.Width - Scale(ModelConstants.DefaultMargin.X * 2f), Scale(ModelConstants.DefaultSpacingY));

            Color startColor = Color.FromArgb(Settings.SelectionAlpha, Settings.SelectionFillColor);
            Color endColor = Color.FromArgb(Settings.TextPadding, Settings.SelectionOutlineColor);

            // The gradient rect is one unit taller than the area filled below it, so the fill
            // stays inside a single gradient span and does not reach the edge where the brush
            // pattern repeats.
            System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new RectangleF(origin.X, origin.Y, size.X, size.Y + 1f), startColor, endColor, Settings.SelectionAngle);
            int radius = (int)Scale(Settings.SelectionPadding);

            DrawHelper.smethod_15(Canvas, brush, new RectangleF(origin.X, origin.Y, size.X, size.Y), radius);
        }

        private void DrawCornerMark()
        {
            // The corner mark is two parallel diagonal strokes measured back from BottomRight. The
            // inner stroke uses 1/1.4 of the outer offsets.
            Color baseColor = (Group.IsMarked ? Settings.ContextMenuTextColor : Settings.ContextMenuColor);

            // This uses Settings.DefaultMargin, not ModelConstants.DefaultMargin. With corner
            // (300,200), margin (14,14) and scale 1, the outer stroke runs (286,200) to (300,186)
            // and the inner stroke runs (290,200) to (300,190).
            Color color = Color.FromArgb(Settings.ContextMenuAlpha, baseColor);
            float width = Scale(Settings.ContextMenuBorderWidth);

            Pen pen = new Pen(color, width);
            Vector2 outerStart = Vector2.Subtract(Bounds.BottomRight, ScaleVector(new Vector2(Settings.DefaultMargin.X, 0f)));
            Vector2 outerEnd = Vector2.Subtract(Bounds.BottomRight, ScaleVector(new Vector2(0f, Settings.DefaultMargin.Y)));
            Vector2 innerStart = Vector2.Subtract(Bounds.BottomRight, ScaleVector(new Vector2(Settings.DefaultMargin.X / 1.4f, 0f)));
            Vector2 innerEnd = Vector2.Subtract(Bounds.BottomRight, ScaleVector(new Vector2(0f, Settings.DefaultMargin.Y / 1.4f)));
            Canvas.DrawLine(pen, outerStart.ToPoint(), outerEnd.ToPoint());
            Canvas.DrawLine(pen, innerStart.ToPoint(), innerEnd.ToPoint());
        }

        /// <summary>
        /// IsMarked is checked before IsVisible, so a marked hidden item gets the marked pen. Each
        /// width is floored at ModelConstants.DefaultBorderWidth, so zooming out never makes the
        /// border thinner than that. Only the default branch applies CursorAlpha.
        /// </summary>
        private Pen CreateBorderPen()
        {
            Pen result;
            if (Group.IsMarked)
            {
                float scaled = Scale(Settings.MaxScale);
                float width = Math.Max(scaled, ModelConstants.DefaultBorderWidth);
                result = new Pen(Settings.CursorColor, width);
            }
            else if (!Group.IsVisible)
            {
                float scaled = Scale(Settings.ScaleStep);
                float width = Math.Max(scaled, ModelConstants.DefaultBorderWidth);
                result = new Pen(Settings.CursorFillColor, width);
            }
            else
            {
                float scaled = Scale(Settings.MinScale);
                float width = Math.Max(scaled, ModelConstants.DefaultBorderWidth);
                Color color = Color.FromArgb((int)Settings.CursorAlpha, Settings.CursorOutlineColor);
                result = new Pen(color, width);
            }
            return result;
        }

        private Color GetFillColor()
        {
            // The second line overrides the first for hidden items, so here visibility wins over
            // marking, which is the reverse of the precedence in CreateBorderPen. FromArgb
            // replaces Group.Color's own alpha.
            int alpha = (Group.IsMarked ? Settings.ScrollBarWidth : Settings.CursorSize);
            alpha = (Group.IsVisible ? alpha : Settings.ScrollBarMinLength);
            Color result = Color.FromArgb(alpha, Group.Color);
            return result;
        }

        private float Scale(float value)
        {
            // Only the X component of View.scale is used, including for vertical lengths.
            return value * View.scale.X;
        }

        private float ScaleFont(float value)
        {
            // The negated comparison returns the value unscaled whenever the zoom is below 1 and
            // also when scale.X is NaN. For example, 12 stays 12 at 0.5 and becomes 24 at 2.
            if (!(View.scale.X >= 1f))
            {
                return value;
            }
            return View.scale.X * value;
        }

        private Vector2 ScaleVector(Vector2 value)
        {
            return Vector2.Multiply(value, View.scale.X);
        }

        private RectF GetTitleRect()
        {
            float factor = ScaleFont(1f);
            // ScaleFont(1f) gives the same factor the title font uses, so the rect height follows
            // the font. With DefaultSpacingX 16 at zoom 0.5, the height stays 16.
            Vector2 size = new Vector2(Bounds.Width, ModelConstants.DefaultSpacingX * factor);

            // The rect is placed so that its bottom edge meets Bounds.Top.
            Vector2 location = new Vector2(Bounds.Left, Bounds.Top - size.Y);

            RectF result = new RectF(location, size);
            return result;
        }

        private RectF GetDescriptionRect()
        {
            Vector2 headerOrigin = Vector2.Add(Bounds.Position, ScaleVector(ModelConstants.DefaultMargin));
            Vector2 headerSize = new Vector2(Bounds.Width - Scale(ModelConstants.DefaultMargin.X * 2f), Scale(ModelConstants.DefaultSpacingY));
            Vector2 margin = ScaleVector(ModelConstants.DefaultMargin);
            // The description starts half a scaled margin below the header band. Continuing the
            // header example with a Bounds height of 150, the top is 58+40+4=102 and the height is
            // 150-(40+16)=94. For a small Bounds the height can be negative.
            Vector2 location = new Vector2(headerOrigin.X, headerOrigin.Y + headerSize.Y + margin.Y / 2f);
            Vector2 size = new Vector2(headerSize.X, Bounds.Height - (headerSize.Y + margin.Y * 2f));
            RectF result = new RectF(location, size);
            return result;
        }
    }
}

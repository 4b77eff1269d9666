/*
 * Computes where, and in which font and color, a node's two strings are drawn: a title taken from
 * the node's ElementVisual, and the node's Label as secondary text. The constructor runs Layout
 * once, so the public properties are results fixed at construction. A caller can read FitsInside
 * to see whether both pieces reach a minimum size, then draw with the Primary and Secondary
 * values. Sizes come from MeasureString on the Graphics passed in.
 */
using System.Drawing;
using ns1;
using ns3;

namespace App.Diagram
{
    internal sealed class LabelLayout
    {
        public LabelLayout(Viewport viewport, Graphics graphics, RectF bounds, NodeItem node)
        {
            FitsInside = false;
            canvas = graphics;
            nodeItem = node;
            view = viewport;
            Layout(bounds, node);
        }

        public bool FitsInside
        {
            get
            {
                return fitsInside;
            }
            private set
            {
                fitsInside = value;
            }
        }

        public Font PrimaryFont
        {
            get
            {
                return primaryFont;
            }
            private set
            {
                primaryFont = value;
            }
        }

        public Color PrimaryColor
        {
            get
            {
                return primaryColor;
            }
            private set
            {
                primaryColor = value;
            }
        }

        public RectangleF PrimaryBounds
        {
            get
            {
                return primaryBounds;
            }
            private set
            {
                primaryBounds = value;
            }
        }

        public Font SecondaryFont
        {
            get
            {
                return secondaryFont;
            }
            private set
            {
                secondaryFont = value;
            }
        }

        public Color SecondaryColor
        {
            get
            {
                return secondaryColor;
            }
            private set
            {
                secondaryColor = value;
            }
        }

        public RectangleF SecondaryBounds
        {
            get
            {
                return secondaryBounds;
            }
            private set
            {
                secondaryBounds = value;
            }
        }

        private float ScaleSize(float size)
        {
            // For example, size 10 with a WidthRatio of 0.8 at zoom 1.5 gives 12.
            return size * nodeItem.Source.GInterface31_0.WidthRatio * view.scale.X;
        }

        private void Layout(RectF bounds, NodeItem node)
        {
            // The node's own visual is used when it is set; otherwise the visual of its Source is
            // used.
            ElementVisual visual = node.GClass185_0 ?? node.Source.GClass185_0;
            string title = visual.String_0;
            string text = node.Label;
            bool hasTitle = title != null && title.Length > 0;
            bool hasText = text != null && text.Length > 0;
            RectF titleRect = new RectF(bounds);
            RectF textRect = new RectF(bounds);
            // The bounds are split into two sub-rects only when both strings are non-empty.
            // Otherwise each string is centred in the full bounds.
            if (hasTitle && hasText)
            {
                textRect = titleRect.GetSubRect(visual.GStruct23_0);
                titleRect = titleRect.GetSubRect(visual.GStruct23_1);
            }
            // This tests for null, not hasTitle, so an empty title still gets a font and bounds
            // measured from the empty string.
            if (title != null)
            {
                PrimaryColor = visual.Color_0;
                // A title that shares the space with text uses Single_0 and String_1. A title
                // shown alone uses the same size and family as the secondary font.
                if (hasText)
                {
                    float fontSize = ScaleSize(visual.Single_0);
                    PrimaryFont = new Font(visual.String_1, fontSize, System.Drawing.FontStyle.Regular, GraphicsUnit.Pixel);
                }
                else
                {
                    float fontSize = ScaleSize(visual.Single_1);
                    System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
                    // A one-character title on a node without a Binding is enlarged by
                    // SingleCharScale and made bold, so size 10 becomes 22.
                    if (nodeItem.Binding == null && title.Length == 1)
                    {
                        fontSize *= SingleCharScale;
                        fontStyle = System.Drawing.FontStyle.Bold;
                    }
                    PrimaryFont = new Font(visual.String_2, fontSize, fontStyle, GraphicsUnit.Pixel);
                }
                System.Drawing.SizeF size = canvas.MeasureString(title, PrimaryFont);
                PrimaryBounds = CenterRect(titleRect.ToRectangleF(), size);
            }
            else
            {
                PrimaryBounds = RectangleF.Empty;
            }
            if (hasText)
            {
                SecondaryColor = visual.Color_0;
                float fontSize = ScaleSize(visual.Single_1);
                SecondaryFont = new Font(visual.String_2, fontSize, FontStyle.Regular, GraphicsUnit.Pixel);
                System.Drawing.SizeF size = canvas.MeasureString(text, SecondaryFont);
                // When the text is wider than the WidthSample string, both its width and its
                // height are replaced by the sample's measured size.
                System.Drawing.SizeF maxSize = canvas.MeasureString(WidthSample, SecondaryFont);
                if (size.Width > maxSize.Width)
                {
                    size = maxSize;
                }
                SecondaryBounds = CenterRect(textRect.ToRectangleF(), size);
            }
            else
            {
                SecondaryBounds = RectangleF.Empty;
            }
            // Each present rect must be at least MinSize (6.5) in both dimensions. The title is
            // always checked, so a null title leaves the empty PrimaryBounds with size 0, and
            // FitsInside is then false.
            bool textFits = !hasText || (SecondaryBounds.Size.Width >= MinSize && SecondaryBounds.Size.Height >= MinSize);
            bool titleFits = PrimaryBounds.Size.Width >= MinSize && PrimaryBounds.Size.Height >= MinSize;
            FitsInside = textFits && titleFits;
        }

        /// <summary>
        /// For an area at x=0 with width 100 and a size of 40, the x position is 30. When the size
        /// is larger than the area, the offset is negative and the rect overhangs the area equally
        /// on both sides.
        /// </summary>
        private RectangleF CenterRect(RectangleF area, System.Drawing.SizeF size)
        {
            PointF location = area.Location;
            location.X += (area.Width - size.Width) / CenterDivisor;
            location.Y += (area.Height - size.Height) / CenterDivisor;
            return new RectangleF
            {
                Location = location,
                Width = size.Width,
                Height = size.Height
            };
        }

        private bool fitsInside;
        private const string WidthSample = "wwwwwwwwwwwww";
        private const float MinSize = 6.5f;
        private const float CenterDivisor = 2f;
        private const float SingleCharScale = 2.2f;
        private readonly Viewport view;
        private readonly Graphics canvas;
        private readonly NodeItem nodeItem;
        private Font primaryFont;
        private Color primaryColor;
        private RectangleF primaryBounds;
        private Font secondaryFont;
        private Color secondaryColor;
        private RectangleF secondaryBounds;
    }
}

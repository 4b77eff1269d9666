/*
 * Draws diagram items with System.Drawing. RingRenderer paints one circular endpoint at a point
 * inside its owning node's on-screen rectangle, with optional glow rings. ElementRenderer paints a
 * node's body, markers, bitmap and labels, then a custom delegate, and can add a shadow. Each
 * public Draw or Render call stores the target Graphics in a field before any helper runs, so the
 * helpers only work when reached through those entry points. Sizes from RenderSettings are
 * multiplied by the source's WidthRatio and the viewport's X scale.
 */
using ns1;
using ns3;
using ns5;
using System;
using System.Drawing;

namespace App.Diagram
{
	public sealed class RingRenderer
	{
		private EndpointModel endpoint;

		private RenderSettings settings;

		private Viewport viewport;

		private Graphics graphics;

		/// <summary>
		/// Endpoints whose computed radius is 0.5 or less are skipped entirely, glow included.
		/// </summary>
		private const float MinRadius = 0.5f;

		protected EndpointModel Endpoint
		{
			get
			{
				return endpoint;
			}
			private set
			{
				endpoint = value;
			}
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

		protected Viewport Viewport
		{
			get
			{
				return viewport;
			}
			set
			{
				viewport = value;
			}
		}

		protected Graphics Graphics
		{
			get
			{
				return graphics;
			}
			set
			{
				graphics = value;
			}
		}

		public RingRenderer(EndpointModel endpointModel, Viewport currentViewport, RenderSettings renderSettings)
		{
			Endpoint = endpointModel;
			Viewport = currentViewport;
			Settings = renderSettings;
		}

		/// <summary>
		/// Colors come from the settings' provider, keyed by the vertex channel, or from the
		/// defaults when no provider is set; highlighted picks the wider border in ComputeRadii.
		/// </summary>
		public void Render(Graphics target, bool selected, bool highlighted, bool hovered, bool glow, float glowAmount)
		{
			Graphics = target;
			PortColors colors;
			if (Settings.portColorProvider != null)
			{
				colors = Settings.portColorProvider(Endpoint.Vertex.Channel);
			}
			else
			{
				colors = Settings.DefaultPortColors;
			}
			Vector2 center = Endpoint.GetItemPosition(Viewport);
			ComputeRadii(Endpoint, highlighted, out var radius, out var border);
			if (radius > MinRadius)
			{
				// The glow is drawn before the state scope opens, so it lies beneath the disc.
				if (glow)
				{
					DrawGlow(Endpoint, center, glowAmount);
				}
				using (new GraphicsStateScope(target))
				{
					// When the fill matches the hover color and the outline matches the selected
					// color, two full discs are enough: the outline disc, then the fill disc inset
					// by border. Example: radius 6 and border 2 give an outer 12-wide square at
					// center minus 6 and an inner 8-wide square at center minus 4.
					if (colors.FillColor == colors.HoverColor && colors.OutlineColor == colors.SelectedColor)
					{
						// Compact endpoints have border 0, so the outline disc is skipped for
						// them.
						if (border > 0f)
						{
							Brush brush = new SolidBrush(colors.OutlineColor);
							Graphics.FillPie(brush, center.X - radius, center.Y - radius, radius + radius, radius + radius, 0f, 360f);
						}
						Brush brush2 = new SolidBrush(colors.FillColor);
						Graphics.FillPie(brush2, center.X - radius + border, center.Y - radius + border, (radius - border) + (radius - border), (radius - border) + (radius - border), 0f, 360f);
						return;
					}
					// GDI+ measures angles clockwise from the positive x-axis, so a 180-degree
					// sweep starting at 90 covers the left half and one starting at 270 covers the
					// right half. Outline and fill go on the left, selected and hover colors on
					// the right.
					if (border > 0f)
					{
						Brush brush3 = new SolidBrush(colors.OutlineColor);
						Brush brush4 = new SolidBrush(colors.SelectedColor);
						Graphics.FillPie(brush3, center.X - radius, center.Y - radius, radius + radius, radius + radius, 90f, 180f);
						Graphics.FillPie(brush4, center.X - radius, center.Y - radius, radius + radius, radius + radius, 270f, 180f);
					}
					Brush brush5 = new SolidBrush(colors.FillColor);
					Brush brush6 = new SolidBrush(colors.HoverColor);
					Graphics.FillPie(brush5, center.X - radius + border, center.Y - radius + border, (radius - border) + (radius - border), (radius - border) + (radius - border), 90f, 180f);
					Graphics.FillPie(brush6, center.X - radius + border, center.Y - radius + border, (radius - border) + (radius - border), (radius - border) + (radius - border), 270f, 180f);
					return;
				}
			}
		}

		/// <summary>
		/// Stacks filled discs, each 1 px wider than the last, starting 1 px beyond the
		/// unhighlighted radius. The ring count is amount times the larger of scaled TitleMaxChars
		/// and TitleLineCount, truncated. Example: amount 0.5 and 10 steps give 5 discs, each with
		/// alpha 0.1 times TitleMaxWidth. The discs overlap, so the center gets all 5 layers and
		/// the outermost ring gets one. When the count is 0 the loop never runs, so amount / count
		/// is never evaluated. The alpha must fall within 0 to 255, or Color.FromArgb throws.
		/// </summary>
		protected void DrawGlow(EndpointModel model, Vector2 center, float amount)
		{
			ComputeRadii(model, false, out var radius, out _);
			radius += 1f;
			Color color = Settings.TitleColor;
			float steps = model.Edge.Source.GInterface31_0.WidthRatio * Viewport.scale.X * Settings.TitleMaxChars;
			steps = System.Math.Max(steps, Settings.TitleLineCount);
			int count = (int)(amount * steps);
			for (int i = 0; i < count; i++)
			{
				float alpha = amount / count;
				Color glowColor = Color.FromArgb((int)(alpha * Settings.TitleMaxWidth), color.R, color.G, color.B);
				Brush brush = new SolidBrush(glowColor);
				Graphics.FillPie(brush, center.X - radius, center.Y - radius, radius + radius, radius + radius, 0f, 360f);
				radius += 1f;
			}
		}

		/// <summary>
		/// Picks a base radius by vertex kind and a border width by highlight state. Compact
		/// endpoints get no border. Both are then scaled. Example: TitleFontSize 5, WidthRatio 1.2
		/// and viewport scale 2 give a Standard radius of 12.
		/// </summary>
		protected void ComputeRadii(EndpointModel model, bool highlighted, out float radius, out float border)
		{
			ItemKind kind = model.Vertex.Kind;
			border = (highlighted ? Settings.IconStrokeWidth : Settings.OutlineWidth);
			if (kind == ItemKind.Compact)
			{
				radius = Settings.LabelFontSize;
				border = 0f;
			}
			else if (kind == ItemKind.Standard)
			{
				radius = Settings.TitleFontSize;
			}
			else
			{
				radius = Settings.ValueFontSize;
			}
			radius = radius * model.Edge.Source.GInterface31_0.WidthRatio;
			border = border * model.Edge.Source.GInterface31_0.WidthRatio;
			radius = radius * Viewport.scale.X;
			border = border * Viewport.scale.X;
		}
	}
	internal static class RenderItemExtensions
	{
		/// <summary>
		/// Maps the node's area to screen space, then offsets the rectangle's position by its size
		/// scaled by the vertex Position.
		/// </summary>
		public static Vector2 GetItemPosition(this EndpointModel model, Viewport viewport)
		{
			NodeItem node = model.Edge;
			RectF screenRect = viewport.TransformRect(((DiagramItemBase)node).Area);
			Vector2 result = Vector2.Add(screenRect.Position, Vector2.Scale(screenRect.Size, model.Vertex.Position));
			return result;
		}

		/// <summary>
		/// Screen y grows downward, so Up is negative y. Every value other than Left, Up and Down,
		/// Right included, yields (1, 0).
		/// </summary>
		public static Vector2 GetDirectionOffset(this EndpointModel model)
		{
			switch (model.Vertex.GEnum20_0)
			{
			case Direction.Left:
				return new Vector2(-1f, 0f);
			case Direction.Up:
				return new Vector2(0f, -1f);
			case Direction.Down:
				return new Vector2(0f, 1f);
			default:
				return new Vector2(1f, 0f);
			}
		}
	}
	public sealed class ElementRenderer
	{
		private NodeItem node;

		private RenderSettings settings;

		private Viewport viewport;

		private RectF bounds;

		private Graphics graphics;

		/// <summary>
		/// The marker renderers are built once per ElementRenderer and are bound to this node and
		/// these settings.
		/// </summary>
		protected ElementRenderer2 toggleRenderer;

		protected ElementRenderer2 switchRenderer;

		protected ElementRenderer2 invalidRenderer;

		/// <summary>
		/// No border pen is ever narrower than 2 px, however far the view is zoomed out.
		/// </summary>
		private const float MinPenWidth = 2f;

		protected NodeItem Node
		{
			get
			{
				return node;
			}
			set
			{
				node = value;
			}
		}

		protected RenderSettings Settings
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

		protected Viewport Viewport
		{
			get
			{
				return viewport;
			}
			set
			{
				viewport = value;
			}
		}

		protected RectF Bounds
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

		protected Graphics Graphics
		{
			get
			{
				return graphics;
			}
			set
			{
				graphics = value;
			}
		}

		protected IScale Scale => Node.Source.GInterface31_0;

		/// <summary>
		/// This is the same factor Scaled applies, so ScaledUnit equals Scaled(1).
		/// </summary>
		protected float ScaledUnit => Scale.WidthRatio * Viewport.scale.X;

		public ElementRenderer(NodeItem nodeItem, Viewport currentViewport, RenderSettings renderSettings)
		{
			Node = nodeItem;
			Settings = renderSettings;
			Viewport = currentViewport;
			toggleRenderer = new ToggleRenderer(Settings, Node);
			invalidRenderer = new InvalidNodeRenderer(Settings, Node);
			switchRenderer = new SwitchRenderer(Settings, Node);
		}

		/// <summary>
		/// The shadow is drawn after the content, so it lies over the border. It is still drawn
		/// when DrawContent returns early.
		/// </summary>
		public void Draw(Graphics target, RectF area, bool shadow, float shadowAmount)
		{
			Graphics = target;
			Bounds = area;
			DrawContent();
			if (shadow)
			{
				DrawShadow(shadowAmount);
			}
		}

		private void DrawContent()
		{
			// The node's own visual takes precedence over its source's visual. When both are null,
			// nothing but the optional shadow is drawn.
			ElementVisual visual = Node.GClass185_0 ?? Node.Source.GClass185_0;
			if (visual is null)
			{
				return;
			}
			DrawBody(visual);
			DrawBitmap(visual);
			DrawLabels(visual);
			// The custom delegate runs last, so whatever it paints sits above the body, bitmap and
			// labels.
			visual.gdelegate10_0?.Invoke(Graphics, Bounds, Viewport, Node);
		}

		private void DrawBody(ElementVisual visual)
		{
			using (new GraphicsStateScope(Graphics))
			{
				// The invalid marker and the progress bar are drawn even when visual.Boolean_0 is
				// false. They come before the fill, so any overlapping part is painted over.
				if (!Node.Boolean_12)
				{
					DrawInvalidMarker();
				}
				if (Node.Boolean_3 && ((DiagramItemBase)Node).IsVisible)
				{
					DrawProgressBar();
				}
				if (visual.Boolean_0)
				{
					Color fillColor = GetFillColor();
					// Marked nodes fill with LinkColor, but the header branch below passes the
					// unmarked fillColor, so the header keeps the normal color.
					Color bodyColor = (((DiagramItemBase)Node).IsMarked ? Settings.LinkColor : fillColor);
					Brush fill = new SolidBrush(bodyColor);
					int cornerRadius = (int)Scaled(Settings.NodeCornerRadius);
					// Locked nodes get an enlarged frame. Marked nodes with right connectors get a
					// separate header strip and body. All other nodes get a single rounded
					// rectangle.
					if (Node.IsLocked)
					{
						DrawExpandedFrame(fill, cornerRadius);
					}
					else if (((DiagramItemBase)Node).IsMarked && Scale.HasRightConnectors)
					{
						float headerHeight = Scaled(Settings.MinNodeHeight);
						DrawHeader(headerHeight, cornerRadius, fillColor);
						DrawBelowHeader(headerHeight, cornerRadius, fill);
					}
					else
					{
						DrawHelper.smethod_15(Graphics, fill, Bounds.ToRectangleF(), cornerRadius);
					}
					// The markers are drawn after the fill and before the border, so the border
					// stays on top.
					if (((DiagramItemBase)Node).Title.Length > 0)
					{
						DrawStartMarker();
					}
					if (Node.HasToggleButton)
					{
						DrawEndMarker();
					}
					Pen borderPen = GetBorderPen();
					DrawHelper.smethod_7(Graphics, borderPen, Bounds.ToRectangleF(), cornerRadius);
				}
			}
		}

		/// <summary>
		/// Grows the bounds by margin on every side. Example: a 100x40 rectangle with margin 4
		/// moves its origin by -4,-4 and becomes 108x48. It fills that frame, then strokes each of
		/// the four corners with the accent pen.
		/// </summary>
		private void DrawExpandedFrame(Brush fill, int cornerRadius)
		{
			float margin = Scaled(Settings.FooterHeight);
			Vector2 position = Bounds.Position;
			Vector2 size = Bounds.Size;
			position.X -= margin;
			position.Y -= margin;
			size.X += 2f * margin;
			size.Y += 2f * margin;
			RectF frame = new RectF(position, size);
			DrawHelper.smethod_15(Graphics, fill, frame.ToRectangleF(), cornerRadius);
			float penWidth = Scaled(Settings.HeaderHeight);
			Pen accentPen = new Pen(Settings.AccentColor, penWidth);
			DrawHelper.smethod_8(Graphics, accentPen, frame.ToRectangleF(), cornerRadius, DrawHelper.Edge.LeftTop);
			DrawHelper.smethod_8(Graphics, accentPen, frame.ToRectangleF(), cornerRadius, DrawHelper.Edge.RightTop);
			DrawHelper.smethod_8(Graphics, accentPen, frame.ToRectangleF(), cornerRadius, DrawHelper.Edge.LeftBottom);
			DrawHelper.smethod_8(Graphics, accentPen, frame.ToRectangleF(), cornerRadius, DrawHelper.Edge.RightBottom);
		}

		private void DrawHeader(float headerHeight, int cornerRadius, Color color)
		{
			Vector2 position = Bounds.Position;
			Vector2 size = Bounds.Size;
			size.Y = headerHeight;
			RectF header = new RectF(position, size);
			Brush brush = new SolidBrush(color);
			DrawHelper.smethod_14(Graphics, brush, header.ToRectangleF(), cornerRadius, DrawHelper.Edge.LeftTop | DrawHelper.Edge.RightTop);
		}

		private void DrawBelowHeader(float headerHeight, int cornerRadius, Brush fill)
		{
			Vector2 position = Bounds.Position;
			Vector2 size = Bounds.Size;
			// The lower part starts where the header ends, so together the two rectangles cover
			// the bounds without overlapping.
			size.Y -= headerHeight;
			position.Y += headerHeight;
			RectF body = new RectF(position, size);
			DrawHelper.smethod_14(Graphics, fill, body.ToRectangleF(), cornerRadius, DrawHelper.Edge.LeftBottom | DrawHelper.Edge.RightBottom);
		}

		private void DrawInvalidMarker()
		{
			RectF markerRect = RectLayout.ComputeAxisRect(Bounds, Scale, Viewport);
			invalidRenderer.Draw(Graphics, markerRect);
		}

		/// <summary>
		/// Places a track just below the node's bottom edge, inset by margin on both sides. A zero
		/// or negative total gives fraction 0, which avoids a division by zero.
		/// </summary>
		private void DrawProgressBar()
		{
			float inset = Scaled(Settings.PinBorderWidth);
			float margin = Scaled(Settings.PinLabelOffset);
			float width = Bounds.Width - 2f * margin;
			float height = Scaled(Settings.PinLabelWidth);
			float left = Bounds.BottomLeft.X + margin;
			float top = Bounds.BottomLeft.Y + inset;
			RectangleF background = new RectangleF(left, top, width, height);
			Graphics.FillRectangle(new SolidBrush(Settings.TooltipBackColor), background);
			float total = Node.GStruct29_0.Single_0;
			float done = Node.GStruct29_0.Single_1;
			float fraction = ((total > 0f) ? (done / total) : 0f);
			if (Node.GStruct29_0.Boolean_0)
			{
				DrawIndeterminateProgress(left, top, width, height);
			}
			else
			{
				DrawProgress(left, top, width, height, fraction);
			}
		}

		/// <summary>
		/// The phase is the fractional part of seconds times speed, in [0, 1), and it moves the bar
		/// from just left of the track to just right of it. Ticks are 100 ns units, so multiplying
		/// by 1E-07 gives seconds. Example: width 100 and ZoomStep 0.2 give a 20-wide bar; phase
		/// 0.5 puts it at left+40 to left+60. The ends are clamped to the track, and the bar
		/// changes position only when this method runs again.
		/// </summary>
		private void DrawIndeterminateProgress(float left, float top, float width, float height)
		{
			float barWidth = Settings.ZoomStep * width;
			float speed = Settings.ZoomMinimum;
			double seconds = DateTime.Now.Ticks * 1E-07;
			float phase = (float)(seconds * speed - Math.Floor(seconds * speed));
			float start = left - barWidth + phase * (width + barWidth);
			float end = start + barWidth;
			start = Math.Max(start, left);
			end = Math.Min(end, left + width);
			Graphics.FillRectangle(new SolidBrush(Settings.SuccessColor), new RectangleF(start, top, end - start, height));
		}

		/// <summary>
		/// The RGB comes from ColorValue.smethod_0, while alpha is blended linearly on its own.
		/// Example: fraction 0.25 gives 0.75 of the delete color's alpha plus 0.25 of the confirm
		/// color's alpha, and a bar a quarter of the track width.
		/// </summary>
		private void DrawProgress(float left, float top, float width, float height, float fraction)
		{
			Color color = ColorValue.smethod_0(new ColorValue(Settings.DeleteButtonColor), new ColorValue(Settings.ConfirmButtonColor), fraction).method_0();
			float alpha = Settings.DeleteButtonColor.A * (1f - fraction) + Settings.ConfirmButtonColor.A * fraction;
			Color barColor = Color.FromArgb((int)alpha, color);
			float barWidth = fraction * width;
			Graphics.FillRectangle(new SolidBrush(barColor), new RectangleF(left, top, barWidth, height));
		}

		private void DrawStartMarker()
		{
			RectF markerRect = RectLayout.ComputeStartRect(Bounds, Settings, ScaledUnit);
			toggleRenderer.Draw(Graphics, markerRect);
		}

		private void DrawEndMarker()
		{
			RectF markerRect = RectLayout.ComputeEndRect(Bounds, Settings, ScaledUnit);
			switchRenderer.Draw(Graphics, markerRect);
		}

		/// <summary>
		/// The checks run in priority order: locked, then Boolean_12 false, then hidden. Otherwise
		/// the shadow color's RGB is used with ShadowAlpha.
		/// </summary>
		private Color GetFillColor()
		{
			if (Node.IsLocked)
			{
				return Settings.PanelColor;
			}
			if (!Node.Boolean_12)
			{
				return Settings.ErrorFillColor;
			}
			if (!((DiagramItemBase)Node).IsVisible)
			{
				return Settings.NodeFillColor;
			}
			Color shadowColor = Settings.ShadowColor;
			return Color.FromArgb(Settings.ShadowAlpha, shadowColor.R, shadowColor.G, shadowColor.B);
		}

		/// <summary>
		/// The checks run in priority order: marked, then hidden, then Boolean_12 true, which uses
		/// the source's own color. Each branch floors its scaled width at MinPenWidth.
		/// </summary>
		private Pen GetBorderPen()
		{
			Pen result;
			if (((DiagramItemBase)Node).IsMarked)
			{
				float width = Scaled(Settings.LinkHighlightWidth);
				float penWidth = System.Math.Max(width, MinPenWidth);
				result = new Pen(Settings.LinkHighlightColor, penWidth);
			}
			else if (!((DiagramItemBase)Node).IsVisible)
			{
				float width2 = Scaled(Settings.LinkWidth);
				float penWidth2 = System.Math.Max(width2, MinPenWidth);
				result = new Pen(Settings.TransparentColor, penWidth2);
			}
			else if (Node.Boolean_12)
			{
				float width3 = Scaled(Settings.BorderWidth);
				float penWidth3 = System.Math.Max(width3, MinPenWidth);
				result = new Pen(Node.Source.Color_0, penWidth3);
			}
			else
			{
				float width4 = Scaled(Settings.SelectionBorderWidth);
				float penWidth4 = System.Math.Max(width4, MinPenWidth);
				result = new Pen(Settings.WarningFillColor, penWidth4);
			}
			return result;
		}

		private void DrawBitmap(ElementVisual visual)
		{
			Bitmap bitmap = visual.Bitmap_0;
			if (bitmap != null)
			{
				Graphics.DrawImage(bitmap, Bounds.ToRectangleF());
			}
		}

		/// <summary>
		/// Trims MaxNodeHeight (in view units) from the bottom of the bounds and PinRadius from the
		/// top, then lets LabelLayout place both labels in the rest. When the layout reports that
		/// they do not fit, a horizontal line through each label's middle stands in for the text.
		/// Hidden nodes use LabelMaxLength as the alpha.
		/// </summary>
		private void DrawLabels(ElementVisual visual)
		{
			RectF area = Bounds;
			Vector2 bottomTrim = Viewport.TransformVector(new Vector2(0f, Settings.MaxNodeHeight));
			Vector2 topTrim = Viewport.TransformVector(new Vector2(0f, Settings.PinRadius));
			RectF trimmed = area.CutOff(null, bottomTrim.Y, RectF.Anchor.Bottom);
			RectF labelArea = trimmed.CutOff(null, topTrim.Y, RectF.Anchor.Top);
			LabelLayout layout = new LabelLayout(Viewport, Graphics, labelArea, Node);
			StringFormat format = new StringFormat
			{
				Alignment = StringAlignment.Center,
				LineAlignment = StringAlignment.Near
			};
			if (visual.String_0 != null)
			{
				int alpha = (((DiagramItemBase)Node).IsVisible ? layout.PrimaryColor.A : Settings.LabelMaxLength);
				Color primaryColor = Color.FromArgb(alpha, layout.PrimaryColor);
				RectF primaryRect = new RectF(layout.PrimaryBounds);
				if (layout.FitsInside)
				{
					Brush brush = new SolidBrush(primaryColor);
					Font font = FitFont(layout.PrimaryFont, visual.String_0);
					Graphics.DrawString(visual.String_0, font, brush, layout.PrimaryBounds, format);
				}
				else
				{
					Graphics.DrawLine(new Pen(primaryColor), primaryRect.LeftMiddle.ToPointF(), primaryRect.RightMiddle.ToPointF());
				}
			}
			// The primary label depends on visual.String_0 being non-null, while the secondary
			// label is skipped when the node's Label is empty.
			if (((DiagramItemBase)Node).Label.Length <= 0)
			{
				return;
			}
			int alpha2 = (((DiagramItemBase)Node).IsVisible ? layout.SecondaryColor.A : Settings.LabelMaxLength);
			Color secondaryColor = Color.FromArgb(alpha2, layout.SecondaryColor);
			RectF secondaryRect = new RectF(layout.SecondaryBounds);
			if (layout.FitsInside)
			{
				Brush brush2 = new SolidBrush(secondaryColor);
				Graphics.DrawString(((DiagramItemBase)Node).Label, layout.SecondaryFont, brush2, layout.SecondaryBounds, format);
			}
			else
			{
				Graphics.DrawLine(new Pen(secondaryColor), secondaryRect.LeftMiddle.ToPointF(), secondaryRect.RightMiddle.ToPointF());
			}
		}

		/// <summary>
		/// Shrinks the font in proportion when the text is wider than the node bounds, not the
		/// trimmed label area. Example: 200 px of text in 150 px bounds gives ratio 0.75, so 12
		/// becomes 9. The new font is always Regular and measured in pixels, whatever the original
		/// style and unit.
		/// </summary>
		private Font FitFont(Font font, string text)
		{
			SizeF size = Graphics.MeasureString(text, font);
			if (size.Width <= Bounds.Width)
			{
				return font;
			}
			float ratio = Bounds.Width / size.Width;
			float emSize = font.Size * ratio;
			return new Font(font.FontFamily.Name, emSize, FontStyle.Regular, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Draws rounded outlines, starting 1 px larger than the bounds and growing with each
		/// Inflate(2, 2). Fade falls linearly: amount 1 with count 4 gives fades of 1, 0.75, 0.5
		/// and 0.25, each multiplied by NodeMaxWidth to get the alpha. A count of 0 draws nothing.
		/// </summary>
		private void DrawShadow(float amount)
		{
			int cornerRadius = (int)Scaled(Settings.NodeCornerRadius);
			RectF outline = Bounds;
			outline.Size = Vector2.Add(outline.Size, new Vector2(1f, 1f));
			Color color = Settings.NodeTextColor;
			float steps = Scaled(Settings.NodeTextPadding);
			steps = System.Math.Max(steps, Settings.PinSpacing);
			int count = (int)(amount * steps);
			for (int i = 0; i < count; i++)
			{
				float fade = 1f - amount * i / count;
				Color shadowColor = Color.FromArgb((int)(fade * Settings.NodeMaxWidth), color.R, color.G, color.B);
				Pen pen = new Pen(shadowColor);
				DrawHelper.smethod_5(Graphics, pen, outline.ToRectangle(), cornerRadius);
				outline = outline.Inflate(new Vector2(2f, 2f));
			}
		}

		/// <summary>
		/// Converts a settings length to screen pixels using the source's width ratio and the
		/// viewport's horizontal scale.
		/// </summary>
		private float Scaled(float value)
		{
			return value * Scale.WidthRatio * Viewport.scale.X;
		}
	}
	/// <summary>
	/// Pairs an arbitrary object with a float weight, which defaults to 0 when omitted.
	/// </summary>
	public sealed class TaggedValue
	{
		public object Value;

		public float Weight;

		public TaggedValue(object value, float weight = 0f)
		{
			Value = value;
			Weight = weight;
		}
	}
}

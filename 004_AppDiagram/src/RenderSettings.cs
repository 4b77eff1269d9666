/*
 * Gathers the diagram view's drawing parameters as public, mutable fields with defaults: colors,
 * sizes, font styles, spacing and two optional callbacks. Renderers are handed an instance and
 * read its fields while drawing. SceneRenderer reads the grid, background and link color fields,
 * SwitchRenderer the switch and knob fields, and ToggleRenderer the toggle colors.
 */
using ns1;
using ns3;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace App.Diagram
{
	public sealed class RenderSettings
	{
		/// <summary>
		/// Three-argument FromArgb gives an opaque color; in the four-argument form the first value
		/// is alpha, so BackgroundColor below is white at 64 of 255 opacity.
		/// </summary>
		public Color AxisColor = Color.FromArgb(69, 69, 69);

		/// <summary>
		/// When false, SceneRenderer.DrawGrid returns before drawing any lines.
		/// </summary>
		public bool ShowGrid = true;

		public Color GridColor = Color.FromArgb(60, 59, 59);

		public Color BackgroundColor = Color.FromArgb(64, 255, 255, 255);

		public int NodeCornerRadius = 15;

		public Color NodeTextColor = Color.FromArgb(160, 160, 160);

		public int NodeTextPadding = 15;

		public int PinSpacing = 4;

		public int NodeMaxWidth = 175;

		public Color ShadowColor = Color.FromArgb(128, 7, 15, 28);

		public int ShadowAlpha = 128;

		public float BorderWidth = 2.5f;

		public Color ErrorFillColor = Color.FromArgb(128, 57, 33, 33);

		public Color WarningFillColor = Color.FromArgb(128, 67, 44, 55);

		public float SelectionBorderWidth = 2f;

		public Color NodeFillColor = Color.FromArgb(128, 13, 23, 40);

		public Color TransparentColor = Color.FromArgb(0, 0, 0, 0);

		public int LabelMaxLength = 64;

		public float LinkWidth = 2f;

		public Color LinkColor = Color.FromArgb(165, 52, 157, 250);

		public Color LinkHighlightColor = Color.White;

		public float LinkHighlightWidth = 4f;

		public Color PanelColor = Color.FromArgb(128, 9, 18, 31);

		public Color AccentColor = Color.FromArgb(241, 152, 51);

		public float HeaderHeight = 7f;

		public float FooterHeight = 13f;

		public float MinNodeHeight = 35f;

		public float MaxNodeHeight = 42f;

		public float PinRadius = 25f;

		public float PinBorderWidth = 3f;

		public float PinLabelOffset = 9f;

		public float PinLabelWidth = 15f;

		public Color TooltipBackColor = Color.FromArgb(224, 32, 32, 32);

		/// <summary>
		/// FromArgb(alpha, baseColor) keeps the base color's red, green and blue and replaces only
		/// the alpha.
		/// </summary>
		public Color DeleteButtonColor = Color.FromArgb(160, Color.Red);

		public Color ConfirmButtonColor = Color.FromArgb(208, Color.YellowGreen);

		public Color SuccessColor = Color.FromArgb(192, 46, 204, 113);

		public float ZoomMinimum = 1f;

		public float ZoomStep = 0.4f;

		public Point ToggleLocation = new Point(65, 33);

		public Size ToggleSize = new Size(22, 22);

		/// <summary>
		/// ToggleRenderer uses the on color when the node IsVisible and the off color otherwise;
		/// the switch colors below are chosen the same way in SwitchRenderer.
		/// </summary>
		public Color ToggleOnColor = Color.White;

		public Color ToggleOffColor = Color.FromArgb(255, 128, 128, 128);

		public Point SwitchLocation = new Point(120, 33);

		public Size SwitchSize = new Size(44, 22);

		/// <summary>
		/// SwitchRenderer multiplies the knob width by this to get the corner radius: drawn at the
		/// 44 by 22 SwitchSize, the knob is 17.6 wide, giving a radius of 3.52.
		/// </summary>
		public float SwitchKnobRatio = 0.2f;

		public Color KnobColor = Color.FromArgb(230, 220, 210);

		public Color KnobShadowColor = Color.FromArgb(130, 120, 110);

		public Color SwitchOnColor = Color.FromArgb(46, 204, 113);

		public Color SwitchOffColor = Color.FromArgb(148, 148, 148);

		public Color WarningTextColor = Color.Salmon;

		public Color ErrorTextColor = Color.FromArgb(255, 202, 64, 50);

		public Color HeaderTextColor = Color.White;

		public Color FooterTextColor = Color.FromArgb(255, 80, 80, 80);

		public float OutlineWidth = 1f;

		public float IconStrokeWidth = 4f;

		public float TitleFontSize = 11.5f;

		public float LabelFontSize = 7.5f;

		public float ValueFontSize = 11.5f;

		public Color TitleColor = Color.FromArgb(160, 160, 160);

		public int TitleMaxChars = 12;

		public int TitleLineCount = 3;

		public int TitleMaxWidth = 175;

		public Color HighlightFillColor = Color.LightYellow;

		public int HighlightPadding = 4;

		/// <summary>
		/// The field initializer runs per RenderSettings instance, so two settings objects never
		/// share this PortColors; all four colors start black.
		/// </summary>
		public PortColors DefaultPortColors = new PortColors
		{
			OutlineColor = Color.Black,
			FillColor = Color.Black,
			SelectedColor = Color.Black,
			HoverColor = Color.Black
		};

		public Color DefaultItemColor = Color.Black;

		/// <summary>
		/// SceneRenderer draws the selected link in this color; other links take
		/// itemColorProvider's result, or DefaultItemColor when no provider is set.
		/// </summary>
		public Color SelectedItemColor = Color.FromArgb(52, 157, 250);

		/// <summary>
		/// Passed as the outline color of every link bundle, whether selected or not.
		/// </summary>
		public Color ItemOutlineColor = Color.FromArgb(192, 192, 192);

		public float ItemOutlineWidth = 1.5f;

		public int ItemMaxCount = 10;

		public int ItemPadding = 3;

		public float ScreenDpi = 96f;

		public float MinScale = 1f;

		public float MaxScale = 3f;

		public float ScaleStep = 0.5f;

		public Color CursorColor = Color.White;

		public Color CursorFillColor = Color.FromArgb(128, Color.Gray);

		public Color CursorOutlineColor = Color.Gray;

		/// <summary>
		/// byte.MaxValue is 255, fully opaque.
		/// </summary>
		public byte CursorAlpha = byte.MaxValue;

		public int CursorSize = 80;

		public int ScrollBarWidth = 92;

		public int ScrollBarMinLength = 40;

		public float ScrollBarRadius = 15f;

		public Color ScrollBarColor = Color.White;

		public Color ScrollThumbColor = Color.White;

		public byte ScrollAlpha = byte.MaxValue;

		public byte ScrollThumbAlpha = 192;

		public string EmptyStateTitle = "";

		public string EmptyStateMessage = "";

		public float EmptyStateIconSize = 20f;

		public float EmptyStateSpacing = 10f;

		public Color EmptyStateColor = Color.FromArgb(160, 160, 160);

		public int ContextMenuWidth = 10;

		public int ContextMenuPadding = 4;

		public int ContextMenuMaxWidth = 175;

		public int ContextMenuAlpha = 255;

		public Color ContextMenuColor = Color.Gray;

		public Color ContextMenuTextColor = Color.White;

		public float ContextMenuBorderWidth = 1f;

		public Color SelectionFillColor = Color.Black;

		public Color SelectionOutlineColor = Color.Black;

		public int SelectionAlpha = 128;

		public float SelectionPadding = 10f;

		public float SelectionAngle = 90f;

		/// <summary>
		/// Null unless assigned; maps an int key to a PortColors set.
		/// </summary>
		public Func<int, PortColors> portColorProvider;

		/// <summary>
		/// Null unless assigned; SceneRenderer calls it through ?. so a null provider falls back to
		/// DefaultItemColor.
		/// </summary>
		public Func<ConnectionItem, Color> itemColorProvider;

		/// <summary>
		/// Left at default, which is FontStyle.Regular.
		/// </summary>
		public FontStyle TitleFontStyle;

		public FontStyle LabelFontStyle;

		/// <summary>
		/// No initializer, so zero unless set.
		/// </summary>
		public int TextPadding;

		/// <summary>
		/// Null until a caller assigns a list.
		/// </summary>
		public List<Color> ColorPalette;

		public Vector2 DefaultMargin = new Vector2(20f, 20f);
	}
}

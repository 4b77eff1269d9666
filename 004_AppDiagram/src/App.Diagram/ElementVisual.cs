using System;
using System.Drawing;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// The look of a node type (005 calls it NodeHeader): the title, the two regions (fractions of
	/// the node) that share the node between name and title, an optional image, the fonts and the
	/// label colour, and an optional callback that draws over the standard content.
	/// </summary>
	public class ElementVisual
	{
		/// <summary>
		/// A zero size or an empty colour keeps the default (labels white, as on the canvas's dark
		/// node body).
		/// </summary>
		public ElementVisual(string title, Bounds textArea, Bounds titleArea, Bounds imageArea, Bitmap bitmap = null, float fontSize = 0f, Color color = default(Color))
		{
			String_0 = title;
			GStruct23_0 = textArea;
			GStruct23_1 = titleArea;
			GStruct23_2 = imageArea;
			Bitmap_0 = bitmap;
			if (fontSize > 0f)
			{
				Single_0 = fontSize;
			}
			if (!color.IsEmpty)
			{
				Color_0 = color;
			}
		}

		public ElementVisual(ElementVisual other)
		{
			String_0 = other.String_0;
			String_1 = other.String_1;
			String_2 = other.String_2;
			Single_0 = other.Single_0;
			Single_1 = other.Single_1;
			Color_0 = other.Color_0;
			GStruct23_0 = other.GStruct23_0;
			GStruct23_1 = other.GStruct23_1;
			GStruct23_2 = other.GStruct23_2;
			Bitmap_0 = other.Bitmap_0;
			Boolean_0 = other.Boolean_0;
			gdelegate10_0 = other.gdelegate10_0;
		}

		/// <summary>
		/// The title: the node type's name.
		/// </summary>
		public string String_0 { get; set; }

		public string TypeName => String_0;

		/// <summary>
		/// Font families of the title beside a name, and of a lone title and the name.
		/// </summary>
		public string String_1 { get; set; } = "";

		public string String_2 { get; set; } = "";

		/// <summary>
		/// Font sizes in node units, to the same pair.
		/// </summary>
		public float Single_0 { get; set; } = 11f;

		public float Single_1 { get; set; } = 14f;

		public Color Color_0 { get; set; } = Color.White;

		public Bounds GStruct23_0 { get; set; }

		public Bounds GStruct23_1 { get; set; }

		public Bounds GStruct23_2 { get; set; }

		public Bounds TopAnchor { get => GStruct23_0; set => GStruct23_0 = value; }

		public Bounds MiddleAnchor { get => GStruct23_1; set => GStruct23_1 = value; }

		public Bounds BottomAnchor { get => GStruct23_2; set => GStruct23_2 = value; }

		public Bitmap Bitmap_0 { get; set; }

		/// <summary>
		/// Whether the node body is drawn.
		/// </summary>
		public bool Boolean_0 { get; set; } = true;

		public Action<Graphics, Bounds, Viewport, WorldState> gdelegate10_0 { get; set; }
	}
}

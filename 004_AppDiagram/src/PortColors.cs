/*
 * Holds four colors for a port, as settable properties with no checks: fill, outline, hover and
 * selected.
 */
using System.Drawing;

namespace App.Diagram
{
	/// <summary>
	/// A mutable reference type, so a change through one holder is seen by every holder of the same
	/// instance; an unset color stays Color.Empty, which is transparent.
	/// </summary>
	public sealed class PortColors
	{
		private Color fillColor;

		private Color outlineColor;

		private Color hoverColor;

		private Color selectedColor;

		public Color FillColor
		{
			get
			{
				return fillColor;
			}
			set
			{
				fillColor = value;
			}
		}

		public Color OutlineColor
		{
			get
			{
				return outlineColor;
			}
			set
			{
				outlineColor = value;
			}
		}

		public Color HoverColor
		{
			get
			{
				return hoverColor;
			}
			set
			{
				hoverColor = value;
			}
		}

		public Color SelectedColor
		{
			get
			{
				return selectedColor;
			}
			set
			{
				selectedColor = value;
			}
		}
	}
}

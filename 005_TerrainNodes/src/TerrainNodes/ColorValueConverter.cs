using System;
using System.ComponentModel;
using System.Globalization;

namespace TerrainNodes
{
	/// <summary>
	/// A colour in the node editor: shown as "#RRGGBB", taken from that form or a colour name.
	/// </summary>
	public class ColorValueConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return value is string text ? new ColorRampEntry(text.Trim()) : base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return value is ColorRampEntry color && destinationType == typeof(string) ? ToText(color) : base.ConvertTo(context, culture, value, destinationType);
		}

		public static string ToText(ColorRampEntry color)
		{
			return "#" + (color.ToPackedColor() & 0xFFFFFF).ToString("X6");
		}
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace TerrainNodes
{
	/// <summary>
	/// A ramp's stops in the node editor, as one line of "height: colour" pairs, e.g.
	/// "0: #808080; 1: #FFFFFF": a stop is added, moved, recoloured or removed by editing its pair.
	/// </summary>
	public sealed class ColorStopsConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (!(value is string text))
			{
				return base.ConvertFrom(context, culture, value);
			}
			SortedList<float, ColorRampEntry> stops = new SortedList<float, ColorRampEntry>();
			foreach (string pair in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = pair.Split(':');
				stops.Add(float.Parse(parts[0], CultureInfo.InvariantCulture), new ColorRampEntry(parts[1].Trim()));
			}
			return stops;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is SortedList<float, ColorRampEntry> stops && destinationType == typeof(string))
			{
				return string.Join("; ", stops.Select(stop => stop.Key.ToString(CultureInfo.InvariantCulture) + ": " + ColorValueConverter.ToText(stop.Value)));
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

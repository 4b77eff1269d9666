using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace TerrainNodes
{
	/// <summary>
	/// A curve in the node editor, as one line of "x: y" points, e.g. "0: 0; 0.5: 0.8; 1: 1": the
	/// points are set by editing the line, which holds at least two. A sampled curve shows its number
	/// of samples.
	/// </summary>
	public sealed class CurvePointsConverter : TypeConverter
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
			PathCurve curve = new PathCurve();
			foreach (string pair in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = pair.Split(':');
				curve.Points.Add(new BezierPoint(new Point2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture))));
			}
			if (curve.Points.Count < 2)
			{
				throw new FormatException("A curve needs at least two points.");
			}
			return new CurveHolder(curve);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is CurveHolder holder && destinationType == typeof(string))
			{
				return holder.Curve is PathCurve path
					? string.Join("; ", path.Points.Select(point => point.Position.X.ToString(CultureInfo.InvariantCulture) + ": " + point.Position.Y.ToString(CultureInfo.InvariantCulture)))
					: ((FloatSeries)holder.Curve).Values.Length + " samples";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

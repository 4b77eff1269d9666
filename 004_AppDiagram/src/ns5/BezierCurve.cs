using System.Collections.Generic;
using System.Drawing;
using ns1;

namespace ns5
{
	/// <summary>
	/// A cubic Bézier curve from start to end with two control points, sampled at a given number
	/// of evenly spaced parameter values, both ends included.
	/// </summary>
	public sealed class BezierCurve
	{
		/// <summary>
		/// The sampled points, first at start and last at end.
		/// </summary>
		public List<Point2> Points { get; } = new List<Point2>();

		/// <summary>
		/// The same points for GDI+ drawing.
		/// </summary>
		public List<PointF> List_1 { get; } = new List<PointF>();

		public BezierCurve(Point2 start, Point2 control1, Point2 control2, Point2 end, int pointCount)
		{
			for (int i = 0; i < pointCount; i++)
			{
				float t = pointCount > 1 ? (float)i / (pointCount - 1) : 0f;
				float u = 1f - t;
				// Bernstein weights of the cubic: u³, 3u²t, 3ut², t³.
				Point2 point = start * (u * u * u) + control1 * (3f * u * u * t) + control2 * (3f * u * t * t) + end * (t * t * t);
				Points.Add(point);
				List_1.Add(point.ToPointF());
			}
		}
	}
}

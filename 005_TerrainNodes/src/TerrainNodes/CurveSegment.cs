using System.Collections.Generic;

namespace TerrainNodes
{
	/// <summary>
	/// One cubic Bezier piece of a path curve, from start to end with the two handle points
	/// between, sampled at count points from start (included) towards end (left to the next piece).
	/// </summary>
	public sealed class CurveSegment
	{
		public CurveSegment(Point2 start, Point2 startHandle, Point2 end, Point2 endHandle, int count)
		{
			for (int i = 0; i < count; i++)
			{
				float t = (float)i / count;
				float u = 1f - t;
				Points.Add(start * (u * u * u) + startHandle * (3f * u * u * t) + endHandle * (3f * u * t * t) + end * (t * t * t));
			}
		}

		public List<Point2> Points { get; } = new List<Point2>();
	}
}

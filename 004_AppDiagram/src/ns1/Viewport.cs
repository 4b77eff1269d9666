namespace ns1
{
	/// <summary>
	/// The canvas's 2D transform between graph space and client pixels: a point maps to
	/// point * scale + translation, per axis. Vectors and lengths take the scale only.
	/// </summary>
	public class Viewport
	{
		public Point2 scale = new Point2(1f, 1f);

		public Point2 Translation { get; set; }

		public void SetScale(Point2 scale)
		{
			this.scale = scale;
		}

		/// <summary>
		/// The transform that maps back: scale 1/scale, translation -translation/scale.
		/// </summary>
		public Viewport Invert()
		{
			Viewport inverse = new Viewport();
			inverse.scale = new Point2(1f / scale.X, 1f / scale.Y);
			inverse.Translation = Point2.Scale(Point2.Negate(Translation), inverse.scale);
			return inverse;
		}

		public Point2 TransformVector(Point2 vector) => Point2.Scale(vector, scale);

		public Point2 Apply(Point2 vector) => TransformVector(vector);

		public Point2 TransformPoint(Point2 point) => Point2.Add(TransformVector(point), Translation);

		public Bounds TransformRect(Bounds rect) => new Bounds(TransformPoint(rect.Position), TransformVector(rect.Size));

		/// <summary>
		/// A length along the x axis; the canvas keeps both axes at the same scale.
		/// </summary>
		public float TransformLength(float length) => length * scale.X;
	}
}

namespace ns1
{
	/// <summary>
	/// The order in which saved items are written, so the same document gives the same bytes: top
	/// to bottom, then left to right.
	/// </summary>
	public static class Ordering
	{
		public static int Compare(Point2 first, Point2 second)
		{
			int result = first.Y.CompareTo(second.Y);
			return result != 0 ? result : first.X.CompareTo(second.X);
		}
	}
}

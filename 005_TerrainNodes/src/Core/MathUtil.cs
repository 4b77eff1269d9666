namespace Core
{
	public static class MathUtil
	{
		/// <summary>
		/// The value held between min and max; below min gives min even when min is above max.
		/// </summary>
		public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);

		public static int Clamp(int value, int min, int max) => value < min ? min : (value > max ? max : value);
	}
}

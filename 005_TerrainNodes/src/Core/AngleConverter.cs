using System;

namespace Core
{
	public static class AngleConverter
	{
		public static float ToRadians(float degrees) => (float)(degrees * Math.PI / 180.0);

		public static float ToDegrees(float radians) => (float)(radians * 180.0 / Math.PI);

		public static float DegreesToRadians(float degrees) => ToRadians(degrees);
	}
}

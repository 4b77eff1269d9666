using Core;
using ns1;
using Xunit;

namespace TerrainApp.Tests.Nodes
{
	public class FoundationTests
	{
		private static Point2 Apply(GridTransform t, float x, float y) => new Point2(t.M11 * x + t.M12 * y + t.M31, t.M21 * x + t.M22 * y + t.M32);

		// The flip and rotate nodes place a transform about the grid centre as T * M * T⁻¹; on a
		// 5 x 5 grid the centre is (2, 2).
		[Theory]
		[InlineData(-1f, 1f, 0f, 0f, 1f, 4f, 1f)]
		[InlineData(1f, -1f, 0f, 3f, 0f, 3f, 4f)]
		[InlineData(1f, 1f, 90f, 3f, 2f, 2f, 3f)]
		public void TransformAboutTheCentreMapsCellsAndItsInverseMapsThemBack(float scaleX, float scaleY, float degrees, float x, float y, float expectedX, float expectedY)
		{
			GridTransform centre = GridTransform.CreateTranslation(new Point2(2f, 2f));
			GridTransform m = GridTransform.smethod_8(GridTransform.CreateRotation(AngleConverter.ToRadians(degrees)), GridTransform.CreateScale(scaleX, scaleY));
			GridTransform t = centre * m * centre.Inverse();
			Point2 mapped = Apply(t, x, y);
			Point2 back = Apply(t.Inverse(), mapped.X, mapped.Y);
			Assert.Equal(expectedX, mapped.X, 4);
			Assert.Equal(expectedY, mapped.Y, 4);
			Assert.Equal(x, back.X, 4);
			Assert.Equal(y, back.Y, 4);
		}
	}
}

/*
 * Linear or Smooth ramp interpolation; Nearest is an alias equal to Smooth.
 */
namespace TerrainNodes
{
	public enum RampInterpolation
	{
		Linear,
		Smooth,
		Nearest = Smooth
	}
}

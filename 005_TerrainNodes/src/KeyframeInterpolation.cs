/*
 * Keyframe interpolation choice: Linear is 0 and therefore the default, and Smooth is 1.
 */
namespace TerrainNodes
{
	public enum KeyframeInterpolation
	{
		Linear,
		Smooth
	}
}

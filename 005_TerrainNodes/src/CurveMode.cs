/*
 * Horizontal or Vertical curve mode; every remaining name aliases one of them.
 */
namespace TerrainNodes
{
	public enum CurveMode
	{
		Horizontal,
		Vertical,
		Normalized = Horizontal,
		Clamped = Horizontal,
		Primary = Horizontal,
		Absolute = Vertical,
		Secondary = Vertical
	}
}

/*
 * Slope shown in Degrees or Percent; Angle and Primary both equal Degrees.
 */
namespace TerrainNodes
{
	public enum SlopeEdition
	{
		Degrees,
		Percent,
		Angle = Degrees,
		Primary = Degrees
	}
}

/*
 * Two angle units, Degrees and Radians; Angle and Secondary are aliases of them.
 */
namespace TerrainNodes
{
	public enum AngleEdition
	{
		Degrees,
		Radians,
		Angle = Degrees,
		Secondary = Radians
	}
}

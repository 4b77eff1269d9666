/*
 * Absolute or Relative height mode; Linear is another name for Absolute.
 */
namespace TerrainNodes
{
	public enum HeightMode
	{
		Absolute,
		Relative,
		Linear = Absolute,
	}
}

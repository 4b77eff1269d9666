/*
 * Three edition kinds, Simple, Advanced and List, numbered 0 to 2.
 */
namespace TerrainNodes
{
	public enum EditionKind
	{
		Simple,
		Advanced,
		List
	}
}

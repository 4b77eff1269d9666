/*
 * Three reclaim choices numbered 0 to 2, with Keep as the default value.
 */
namespace TerrainNodes
{
	public enum ReclaimPolicy
	{
		Keep,
		Release,
		Discard,
	}
}

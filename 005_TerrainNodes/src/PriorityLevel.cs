/*
 * Signed priority scale with Normal at 0, where Low is the only level below it.
 */
namespace TerrainNodes
{
	internal enum PriorityLevel
	{
		Normal,
		Low = -10,
		High = 10,
		Higher = 12,
		Highest = 14
	}
}

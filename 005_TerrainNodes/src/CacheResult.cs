/*
 * Cache lookup outcome Hit or Miss, aliased as Success and Failure.
 */
namespace TerrainNodes
{
	public enum CacheResult
	{
		Hit,
		Miss,
		Success = Hit,
		Failure = Miss,
	}
}

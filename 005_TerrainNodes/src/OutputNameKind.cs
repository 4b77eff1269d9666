/*
 * Holds a single value, 0, reachable as Default or as FileNameChanged.
 */
namespace TerrainNodes
{
	public enum OutputNameKind
	{
		Default,
		FileNameChanged = Default,
	}
}

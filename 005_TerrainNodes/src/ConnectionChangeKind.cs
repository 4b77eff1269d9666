/*
 * Only two distinct values exist; every other name aliases Connected or Disconnected.
 */
namespace TerrainNodes
{
	public enum ConnectionChangeKind
	{
		Connected,
		Disconnected,
		Changed = Connected,
		Replaced = Connected,
		Updated = Connected,
		FutureValueUpdating = Connected,
		Cleared = Disconnected,
		Removed = Disconnected
	}
}

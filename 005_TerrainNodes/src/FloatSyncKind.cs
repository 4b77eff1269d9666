/*
 * Single-valued enum: Changed and ValueChanged both equal Default, which is 0.
 */
namespace TerrainNodes
{
	public enum FloatSyncKind
	{
		Default,
		Changed = Default,
		ValueChanged = Default
	}
}

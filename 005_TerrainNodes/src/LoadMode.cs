/*
 * Immediate or Deferred loading; Open and Import are alias names for these two.
 */
namespace TerrainNodes
{
	public enum LoadMode
	{
		Immediate,
		Deferred,
		Open = Immediate,
		Import = Deferred
	}
}

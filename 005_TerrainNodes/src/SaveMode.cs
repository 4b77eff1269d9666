/*
 * Immediate or Deferred saving; External is an alias carrying Deferred's value.
 */
namespace TerrainNodes
{
	public enum SaveMode
	{
		Immediate,
		Deferred,
		External = Deferred
	}
}

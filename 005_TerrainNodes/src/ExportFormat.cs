/*
 * Kinds of exported data: heightmap, mask, colour map, normal map, or Any.
 */
namespace TerrainNodes
{
	public enum ExportFormat
	{
		Heightmap,
		Mask,
		ColorMap,
		NormalMap,
		Any
	}
}

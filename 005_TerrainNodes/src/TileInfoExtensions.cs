/*
 * Builds a TileInfo from a grid handle, reading the cell size only for scalar or vector grids and
 * using 1 otherwise.
 */
using GridNative;

namespace TerrainNodes
{
	public static class TileInfoExtensions
	{
		public static TileInfo ToTileInfo(this GridHandle handle)
		{
			return new TileInfo(GridKinds.GetColumns(handle), GridKinds.GetRows(handle), (GridKinds.IsScalarGrid(handle) || GridKinds.IsVectorGrid(handle)) ? GridKinds.GetCellSize(handle) : 1f);
		}
	}
}

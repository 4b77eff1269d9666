namespace GridNative
{
	/// <summary>
	/// What kind of grid a handle names, and its size, read from the engine.
	/// Terrains and masks hold one value a cell and have a cell size; colour maps and vector maps
	/// are RGB grids.
	/// </summary>
	public static class GridKinds
	{
		public static int GetWidth(GridHandle grid) => GridOperations.GetGridWidth(grid);
		public static int GetHeight(GridHandle grid) => GridOperations.GetGridHeight(grid);
		public static int GetColumns(GridHandle grid) => GetWidth(grid);
		public static int GetRows(GridHandle grid) => GetHeight(grid);
		public static float GetCellSize(GridHandle grid) => GridOperations.GetGridCellSize(grid);

		/// <summary>
		/// The share of the grid already computed, which weighs the cost of the simulation nodes.
		/// </summary>
		public static float GetLayerOpacity(GridHandle grid) => GridOperations.GetGridCompletionRate(grid);
		public static float GetReferenceProcessedGridCount(GridHandle grid) => GetLayerOpacity(grid);

		public static bool IsTerrain(GridHandle grid) => GridOperations.IsATerrain(grid);
		public static bool IsMask(GridHandle grid) => GridOperations.IsAMask(grid);
		public static bool IsColorMap(GridHandle grid) => GridOperations.IsAColorMap(grid);
		public static bool IsVectorMap(GridHandle grid) => GridOperations.IsAVectorMap(grid);
		public static bool IsHeightmap(GridHandle grid) => IsTerrain(grid);
		public static bool IsScalarMap(GridHandle grid) => IsMask(grid);
		public static bool IsScalarGrid(GridHandle grid) => IsTerrain(grid) || IsMask(grid);
		public static bool IsVectorGrid(GridHandle grid) => IsVectorMap(grid);
		public static bool IsRgb(GridHandle grid) => IsColorMap(grid) || IsVectorMap(grid);
	}
}

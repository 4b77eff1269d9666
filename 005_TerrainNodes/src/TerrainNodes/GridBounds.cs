using System;

namespace TerrainNodes
{
	/// <summary>
	/// The limits nodes keep their grids to: width and height 16 to 8192 cells, cells 0.01 to
	/// 1000 metres, heights -10000 to 100000 metres and mask values 0 to 1. Width and Height are
	/// the size range (the constant colour map's clamp), ColumnOffset and RowOffset the smallest,
	/// CellWidth and CellHeight the cell size range, MinX/MaxX the height range and MinY/MaxY the
	/// mask range.
	/// </summary>
	public sealed class GridBounds : IBounds
	{
		public int MinGridSize => 16;

		public int MaxGridSize => 8192;

		public float MinCellSize => 0.01f;

		public float MaxCellSize => 1000f;

		public int Width => MinGridSize;

		public int Height => MaxGridSize;

		public float CellWidth => MinCellSize;

		public float CellHeight => MaxCellSize;

		public int ColumnOffset => MinGridSize;

		public int RowOffset => MinGridSize;

		public float MinX => -10000f;

		public float MinY => 0f;

		public float MaxX => 100000f;

		public float MaxY => 1f;

		/// <summary>
		/// A generated shader's clamp ranges: heights (Single_2, Single_3) and mask values (Single_4, Single_5).
		/// </summary>
		public float Single_2 => MinX;

		public float Single_3 => MaxX;

		public float Single_4 => MinY;

		public float Single_5 => MaxY;

		/// <summary>
		/// The limits are fixed, so they never change.
		/// </summary>
		public event Action Changed
		{
			add { }
			remove { }
		}
	}
}

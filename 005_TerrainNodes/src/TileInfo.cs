/*
 * Holds a grid tile's column and row counts, its cell size, and optionally a color ramp result and
 * a grid handle. The shorter constructor leaves the ramp and the handle at their default values.
 */
using GridNative;

namespace TerrainNodes
{
	public sealed class TileInfo
	{
		public TileInfo(int columns, int rows, float cellSize)
		{
			this.Columns = columns;
			this.Rows = rows;
			this.CellSize = cellSize;
		}

		public TileInfo(int columns, int rows, float cellSize, ColorRampResult colorRamp, GridHandle handle)
		{
			this.Columns = columns;
			this.Rows = rows;
			this.CellSize = cellSize;
			this.ColorRamp = colorRamp;
			this.Handle = handle;
		}

		/// <summary>
		/// ColorMap is another name for Handle: reading or writing either one uses the same handle
		/// field.
		/// </summary>
		public GridHandle ColorMap { get => this.Handle; set => this.Handle = value; }

		public int Columns
		{
			get
			{
				return this.columns;
			}
			set
			{
				this.columns = value;
			}
		}

		public int Rows
		{
			get
			{
				return this.rows;
			}
			set
			{
				this.rows = value;
			}
		}

		public float CellSize
		{
			get
			{
				return this.cellSize;
			}
			set
			{
				this.cellSize = value;
			}
		}

		public ColorRampResult ColorRamp
		{
			get
			{
				return this.colorRamp;
			}
			set
			{
				this.colorRamp = value;
			}
		}

		public GridHandle Handle
		{
			get
			{
				return this.handle;
			}
			set
			{
				this.handle = value;
			}
		}

		private int columns;

		private int rows;

		private float cellSize;

		private ColorRampResult colorRamp;

		private GridHandle handle;
	}
}

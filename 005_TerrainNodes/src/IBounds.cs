using System;
using GraphAssembly;

namespace TerrainNodes
{
	/// <summary>
	/// Grid extent in cells and cell size, with a column/row offset and min/max coordinates;
	/// Changed tells listeners that these values may have moved.
	/// </summary>
	public interface IBounds : Core.ICacheStore
	{
		int Width
		{
			get;
		}

		int Height
		{
			get;
		}

		float CellWidth
		{
			get;
		}

		float CellHeight
		{
			get;
		}

		int ColumnOffset
		{
			get;
		}

		int RowOffset
		{
			get;
		}

		float MinX
		{
			get;
		}

		float MinY
		{
			get;
		}

		float MaxX
		{
			get;
		}

		float MaxY
		{
			get;
		}

		/// <summary>
		/// The range a generated shader clamps a height output to (ShaderGenerator, BoundsKind.Height).
		/// </summary>
		float Single_2
		{
			get;
		}

		float Single_3
		{
			get;
		}

		/// <summary>
		/// The range a generated shader clamps a mask output to (ShaderGenerator, BoundsKind.Mask).
		/// </summary>
		float Single_4
		{
			get;
		}

		float Single_5
		{
			get;
		}

		/// <summary>
		/// The range of a grid's width and height in cells, and of its cell size in metres.
		/// </summary>
		int MinGridSize
		{
			get;
		}

		int MaxGridSize
		{
			get;
		}

		float MinCellSize
		{
			get;
		}

		float MaxCellSize
		{
			get;
		}

		/// <summary>
		/// Raised without arguments, so handlers must re-read whichever properties they need.
		/// </summary>
		event Action Changed;
	}
}

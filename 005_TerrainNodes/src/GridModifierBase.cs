/*
 * Base for the grid nodes: it stores width, height and cell size behind Column, Row and Weight,
 * which default to 1024, 1024 and 1.
 */
using Core;

namespace TerrainNodes
{
	public class GridModifierBase : ParameterBase, IBatchInfo, ICopyable, IGraphNode
	{
		private int width;

		private int height;

		private float cellSize;

		public GridModifierBase()
		{
			this.Column = 1024;
			this.Row = 1024;
			this.Weight = 1f;
		}

		/// <summary>
		/// Copies the three grid values straight from other rather than going through CopyFrom.
		/// </summary>
		public GridModifierBase(GridModifierBase other)
		{
			this.Column = other.Column;
			this.Row = other.Row;
			this.Weight = other.Weight;
		}

		[ConnectorName("width")]
		[DisplayName("Width")]
		public int Column
		{
			get
			{
				return this.width;
			}
			set
			{
				this.width = value;
			}
		}

		[ConnectorName("height")]
		[DisplayName("Height")]
		public int Row
		{
			get
			{
				return this.height;
			}
			set
			{
				this.height = value;
			}
		}

		/// <summary>
		/// Non-virtual, so a subclass that declares its own Weight hides this one, and this cell
		/// size keeps what the base constructor set.
		/// </summary>
		[ConnectorName("quad_size")]
		[DisplayName("CellSize")]
		public float Weight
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
	}
}

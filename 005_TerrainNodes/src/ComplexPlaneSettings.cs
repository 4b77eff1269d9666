/*
 * Holds a grid size, an x range, a y range and an iteration limit for a complex-plane node. Weight
 * and Column hide the inherited members of those names, so they hold xMin and the iteration count.
 * The base cell size and width keep the base defaults of 1 and 1024.
 */
using Core;

namespace TerrainNodes
{
	public sealed class ComplexPlaneSettings : GridModifierBase, IBatchInfo, ICopyable, IGraphNode
	{
		private float xMin;

		private float xMax;

		private float yMin;

		private float yMax;

		private int maxIterationCount;

		public ComplexPlaneSettings()
		{
			// These defaults give an x span of 2 (-1.5 to 0.5), a y span of 2 (-1 to 1) and 255
			// iterations.
			this.Weight = -1.5f;
			this.XMax = 0.5f;
			this.YMin = -1f;
			this.YMax = 1f;
			this.Column = 255;
		}

		public ComplexPlaneSettings(ComplexPlaneSettings other)
		{
			this.CopyFrom(other);
		}

		[DisplayName("XMin")]
		[ConnectorName("x_min")]
		public float Weight
		{
			get
			{
				return this.xMin;
			}
			set
			{
				this.xMin = value;
			}
		}

		[DisplayName("XMax")]
		[ConnectorName("x_max")]
		public float XMax
		{
			get
			{
				return this.xMax;
			}
			set
			{
				this.xMax = value;
			}
		}

		[DisplayName("YMin")]
		[ConnectorName("y_min")]
		public float YMin
		{
			get
			{
				return this.yMin;
			}
			set
			{
				this.yMin = value;
			}
		}

		[DisplayName("YMax")]
		[ConnectorName("y_max")]
		public float YMax
		{
			get
			{
				return this.yMax;
			}
			set
			{
				this.yMax = value;
			}
		}

		[DisplayName("MaxIterationsCount")]
		[ConnectorName("max_iteration_count")]
		public int Column
		{
			get
			{
				return this.maxIterationCount;
			}
			set
			{
				this.maxIterationCount = value;
			}
		}
	}
}

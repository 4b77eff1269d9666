/*
 * Generates an inclined plane from a minimum height, an inclination and a rotation. The
 * inclination is either read as an angle or, when the node is not angle-driven, found by bisection
 * so that the highest tile corner just reaches the modifier's MaxHeight. Each of the three
 * parameters goes through ResolveGridTransform. Any status other than NotFound selects the masked
 * native task, which also receives the grids and transforms. The parameter bounds are exposed as
 * constant-valued properties.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using Graph;
using System;
namespace TerrainNodes
{
	public sealed class InclinedPlaneNode : TerrainNodeBase
	{
		private ActivatedNode<InclinationModifier> node;
		public InclinedPlaneNode(ActivatedNode<InclinationModifier> node, NodeCallback callback) : base(node, callback)
		{
			this.node = node;
			this.RegisterConnector(ConnectorId.MinHeight);
			this.RegisterConnector(ConnectorId.InclinationAngle);
			this.RegisterConnector(ConnectorId.RotationAngle);
		}
		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle outputGrid = this.OutputGrid;
			float raw_minHeight = this.GetMinHeight(this.node.Instance);
			// Rotation is converted to degrees for grid resolution and back to radians before the
			// task is built.
			float raw_rotationAngle = AngleConverter.ToDegrees(this.GetRotationAngle(this.node.Instance));
			float raw_inclinationAngle = (this.IsAngleDriven ? AngleConverter.ToDegrees(this.GetInclinationAngle(this.node.Instance)) : AngleConverter.ToDegrees(this.FindInclinationAngle(this.node.Instance)));
			float value;
			GridHandle minHeightGrid;
			GridTransform minHeightTransform;
			ConnectorGridNode.GridStatus minHeightStatus = this.ResolveGridTransform(ConnectorId.MinHeight, raw_minHeight, out value, out minHeightGrid, out minHeightTransform);
			float value2;
			GridHandle inclinationGrid;
			GridTransform inclinationTransform;
			ConnectorGridNode.GridStatus inclinationStatus = this.ResolveGridTransform(ConnectorId.InclinationAngle, raw_inclinationAngle, out value2, out inclinationGrid, out inclinationTransform);
			float value3;
			GridHandle rotationGrid;
			GridTransform rotationTransform;
			ConnectorGridNode.GridStatus rotationStatus = this.ResolveGridTransform(ConnectorId.RotationAngle, raw_rotationAngle, out value3, out rotationGrid, out rotationTransform);
			float inclinationRadians = AngleConverter.ToRadians(raw_inclinationAngle);
			float rotationRadians = AngleConverter.ToRadians(raw_rotationAngle);
			GridTask task;
			// The plain task needs all three statuses to be NotFound, so any other status leads to
			// the masked variant.
			if (minHeightStatus == ConnectorGridNode.GridStatus.NotFound && inclinationStatus == ConnectorGridNode.GridStatus.NotFound && rotationStatus == ConnectorGridNode.GridStatus.NotFound)
			{
				task = GridTaskRunner.CreateInclinedPlaneTask(outputGrid, raw_minHeight, inclinationRadians, rotationRadians, subpart);
			}
			else
			{
				task = GridTaskRunner.CreateInclinedPlaneWithMaskTask(outputGrid, subpart, raw_minHeight, minHeightGrid, minHeightTransform, inclinationRadians, inclinationGrid, inclinationTransform, rotationRadians, rotationGrid, rotationTransform);
			}
			return base.WrapTask(kind, task);
		}
		public float GetInclinationAngle(InclinationModifier modifier)
		{
			return AngleConverter.ToRadians(this.GetConnectorValue(ConnectorId.InclinationAngle, AngleConverter.ToDegrees(modifier.InclinationAngle), this.MinInclinationAngle, this.MaxInclinationAngle));
		}
		public float GetRotationAngle(InclinationModifier modifier)
		{
			return AngleConverter.ToRadians(this.GetConnectorValue(ConnectorId.RotationAngle, AngleConverter.ToDegrees(modifier.RotationAngle), this.MinRotationAngle, this.MaxRotationAngle));
		}
		public float GetMinHeight(InclinationModifier modifier)
		{
			float minHeight = this.GetConnectorValue(ConnectorId.MinHeight, modifier.Weight, this.MinHeightBound, this.MaxHeightBound);
			// When the inclination is derived from heights, min may not exceed MaxHeight. Example:
			// a min of 500 with MaxHeight 300 becomes 300, and FindInclinationAngle then settles
			// near 0.
			if (!this.IsAngleDriven)
			{
				minHeight = MathUtil.Clamp(minHeight, this.MinHeightBound, modifier.MaxHeight);
			}
			return minHeight;
		}
		public float GetMaxHeight(InclinationModifier modifier)
		{
			return modifier.MaxHeight;
		}
		public float MinHeightBound
		{
			get
			{
				return -10000f;
			}
		}
		public float MaxHeightBound
		{
			get
			{
				return 100000f;
			}
		}
		public float MinInclinationAngle
		{
			get
			{
				return 0f;
			}
		}
		public float MaxInclinationAngle
		{
			get
			{
				return 85f;
			}
		}
		public float MinRotationAngle
		{
			get
			{
				return 0f;
			}
		}
		public float MaxRotationAngle
		{
			get
			{
				return 360f;
			}
		}
		public float DefaultOffset
		{
			get
			{
				return 0f;
			}
		}
		/// <summary>
		/// Per-cell rise is tan(inclination) * cellSize, split into x and y steps by rotation. The
		/// origin is shifted so the lowest corner sits at minHeight, and the height at the opposite
		/// corner is returned. Example: inclination pi/4, cell size 1, rotation 0 and width 11 give
		/// stepX 1 and stepY 0, so minHeight 5 yields 15.
		/// </summary>
		private float EstimateMaxHeight(float inclination, float rotation, int width, int height, float cellSize, float minHeight)
		{
			float slope = (float)Math.Tan((double)inclination) * cellSize;
			float stepX = (float)Math.Cos((double)rotation) * slope;
			float stepY = (float)Math.Sin((double)rotation) * slope;
			int lowX = ((stepX < 0f) ? (width - 1) : 0);
			int lowY = ((stepY < 0f) ? (height - 1) : 0);
			float lowOffset = (float)lowX * stepX + (float)lowY * stepY;
			float origin = minHeight - lowOffset;
			int highX = ((stepX >= 0f) ? (width - 1) : 0);
			int highY = ((stepY >= 0f) ? (height - 1) : 0);
			return origin + (float)highX * stepX + (float)highY * stepY;
		}
		/// <summary>
		/// Binary search for the largest angle whose estimated top stays at or below MaxHeight.
		/// Each pass halves the interval, about 18 passes for the 1e-5 tolerance. Returning low
		/// keeps the result on the non-exceeding side.
		/// </summary>
		private float FindInclinationAngle(InclinationModifier modifier)
		{
			float minHeight = this.GetMinHeight(modifier);
			float low = 0f;
			// The upper limit sits just below pi/2, which keeps tan in EstimateMaxHeight finite.
			float high = 1.5706964f;
			float rotation = this.EffectiveRotationAngle;
			int width = this.GridWidth;
			int height = this.GridHeight;
			float cellSize = this.CellSize;
			while (high > low + 1E-05f)
			{
				float middle = (low + high) / 2f;
				if (this.EstimateMaxHeight(middle, rotation, width, height, cellSize, minHeight) > modifier.MaxHeight)
				{
					high = middle;
				}
				else
				{
					low = middle;
				}
			}
			return low;
		}
		private float EffectiveRotationAngle
		{
			get
			{
				// The variable named radians holds degrees here; ResolveInput is given degrees and
				// its result is converted back to radians.
				float radians = AngleConverter.ToDegrees(this.node.Instance.RotationAngle);
				return AngleConverter.ToRadians(base.ResolveInput<float>(ConnectorId.RotationAngle, radians));
			}
		}
		private bool IsAngleDriven
		{
			get
			{
				ConnectorLink link = this.Node.GetLink<ConnectorId>(ConnectorId.InclinationAngle);
				object obj = this.Node.GetValue<ConnectorId>(ConnectorId.InclinationAngle);
				// The node is angle-driven in Angle edition, or whenever the inclination connector
				// is linked and currently carries a float.
				return this.node.Instance.EditionType == SlopeEdition.Angle || (ConnectorLink.AreDifferent(link, null) && obj is float);
			}
		}
	}
}

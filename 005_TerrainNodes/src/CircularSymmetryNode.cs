/*
 * Builds a radially symmetric terrain by sampling the node's height curve. BuildCurveSamples reads
 * the min and max heights, from connectors when GridEnabled is set and straight from the filter
 * otherwise, and maps the curve onto 1000 heights in reverse order. CreateTask derives an angular
 * step from half the output tile's diagonal and hands the samples to the native circular-symmetry
 * task. The node also acts as a ramp factory: it creates default or blank curves and runs ramp
 * commands through ExecuteCommand.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using System;
namespace TerrainNodes
{
	public sealed class CircularSymmetryNode : TerrainNodeBase, IRampNodeFactory
	{
		public const float HeightLowerBound = -10000f;
		public const float HeightUpperBound = 100000f;
		public const float UnitScale = 1f;
		private ActivatedNode<HeightCurveFilter> node;
		public CircularSymmetryNode(ActivatedNode<HeightCurveFilter> node, NodeCallback callback) : base(node, callback)
		{
			this.node = node;
			// Without a grid the range is forced to 0..1, so the sample mapping in
			// BuildCurveSamples reduces to the raw curve value: sample * (1 - 0) + 0.
			if (this.node != null && !this.GridEnabled)
			{
				this.node.Instance.Weight = 0f;
				this.node.Instance.MaximumHeight = 1f;
			}
		}
		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle targetGrid = this.TargetGrid;
			TileInfo tileInfo = this.OutputTileInfo;
			float[] array = this.BuildCurveSamples();
			// Radius is half the tile diagonal in world units, so the profile reaches the tile
			// corners.
			float radius = this.ComputeDiagonal() / 2f;
			// Example: a 100 x 100 tile with cell size 1 has a diagonal of about 141.4 and a
			// radius of 70.7 cells, so 1000 samples give a deltaAngle of about 14.1.
			float deltaAngle = (float)array.Length / (radius / tileInfo.CellSize);
			float startAngle = 0f;
			GridTask task = GridTaskRunner.CreateCircularSymmetryTask(targetGrid, startAngle, deltaAngle, array.Length, array, subpart);
			return base.WrapTask(kind, task);
		}
		public override IDescribedCommand CreateParameterCommand(IGraphNode settings, bool merge)
		{
			HeightCurveFilter filter = (HeightCurveFilter)settings;
			// The paired curve step is used only when both the incoming curve and the current one
			// are FloatSeries; any other combination falls back to the base command.
			if (filter.Curve.Data is FloatSeries && this.node.Instance.Curve.Data is FloatSeries)
			{
				return new CurveStepPair<HeightCurveFilter>(this.node, filter, merge);
			}
			return base.CreateParameterCommand(settings, merge);
		}
		public ICompatibilityCheck CreateDefaultCurve()
		{
			HeightCurveFilter filter = new HeightCurveFilter();
			return filter.Curve.Data;
		}
		public ICompatibilityCheck CreateBlankCurve()
		{
			PathCurve curve = new PathCurve();
			curve.ResetToDefault();
			return curve;
		}
		public float GetMinHeight(HeightCurveFilter filter)
		{
			if (!this.GridEnabled)
			{
				return filter.Weight;
			}
			// The connector value is clamped to the same -10000..100000 range as HeightLowerBound
			// and HeightUpperBound.
			return this.GetConnectorValue(ConnectorId.MinHeight, filter.Weight, -10000f, 100000f);
		}
		public float GetMaxHeight(HeightCurveFilter filter)
		{
			if (!this.GridEnabled)
			{
				return filter.MaximumHeight;
			}
			return this.GetConnectorValue(ConnectorId.MaxHeight, filter.MaximumHeight, -10000f, 100000f);
		}
		public void AddDirectionalRamp(CurveHolder holder, CurveMode mode, NodeBase source)
		{
			IDescribedCommand instance = new SmoothCurveStep(holder, mode, source);
			base.ExecuteCommand(instance);
		}
		public void AddIndexedRamp(CurveHolder holder, NodeBase source, int index)
		{
			IDescribedCommand instance = new SampleCurveStep(holder, source, index);
			base.ExecuteCommand(instance);
		}
		public float MinHeight
		{
			get
			{
				return this.GetMinHeight(this.node.Instance);
			}
		}
		public float MaxHeight
		{
			get
			{
				return this.GetMaxHeight(this.node.Instance);
			}
		}
		private float ComputeDiagonal()
		{
			TileInfo tileInfo = this.OutputTileInfo;
			float x = (float)tileInfo.Columns * tileInfo.CellSize;
			float y = (float)tileInfo.Rows * tileInfo.CellSize;
			return (float)Math.Sqrt((double)(x * x + y * y));
		}
		private float[] BuildCurveSamples()
		{
			// Indices 0..999 of the curve samples are read, so ToFloatArray must return at least
			// 1000 entries.
			int count = 1000;
			float[] array = new float[count];
			float minHeight = this.MinHeight;
			float maxHeight = this.MaxHeight;
			if (this.GridEnabled)
			{
				// In grid mode min is capped at max - 1, so the span is at least 1. Example: min
				// 50 and max 40 give min 39 and a span of 1.
				float val = maxHeight - 1f;
				minHeight = ((minHeight > val) ? val : minHeight);
			}
			CurveMode mode = (this.GridEnabled ? CurveMode.Normalized : CurveMode.Absolute);
			float[] samples = CurveSamples.ToFloatArray(this.node.Instance.Curve.Data, mode);
			for (int i = 0; i < count; i++)
			{
				// The curve is read backwards, so array[0] takes samples[999]; TranslatedCurveNode
				// keeps the forward order.
				array[i] = samples[count - 1 - i] * (maxHeight - minHeight) + minHeight;
			}
			return array;
		}
	}
}

/*
 * Builds a terrain profile from the node's height curve. BuildCurveSamples maps the curve, in
 * forward order, onto 1000 heights between the min and max heights. Those heights come from
 * connectors in grid mode and straight from the modifier otherwise. CreateTask passes the samples
 * and their count to the native translated-curve task. Ramp factory members create default or
 * blank curves and run ramp commands.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
namespace TerrainNodes
{
	public sealed class TranslatedCurveNode : TerrainNodeBase, IRampNodeFactory
	{
		public const float HeightLowerBound = -10000f;
		public const float HeightUpperBound = 100000f;
		public const float UnitScale = 1f;
		private readonly ActivatedNode<HeightCurveModifier> node;
		public TranslatedCurveNode(ActivatedNode<HeightCurveModifier> node, NodeCallback callback) : base(node, callback)
		{
			this.node = node;
			// Without a grid the range is reset to 0..1, so the Absolute-mode samples pass through
			// unchanged.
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
			GridTask task = GridTaskRunner.CreateTranslatedCurveTask(targetGrid, array, array.Length, subpart);
			return base.WrapTask(kind, task);
		}
		public override IDescribedCommand CreateParameterCommand(IGraphNode settings, bool merge)
		{
			HeightCurveModifier modifier = (HeightCurveModifier)settings;
			// The paired curve step is used only if both curves are FloatSeries; otherwise the
			// base command is returned.
			if (modifier.Curve.Data is FloatSeries && this.node.Instance.Curve.Data is FloatSeries)
			{
				return new CurveStepPair<HeightCurveModifier>(this.node, modifier, merge);
			}
			return base.CreateParameterCommand(settings, merge);
		}
		public ICompatibilityCheck CreateDefaultCurve()
		{
			HeightCurveModifier modifier = new HeightCurveModifier();
			return modifier.Curve.Data;
		}
		public ICompatibilityCheck CreateBlankCurve()
		{
			PathCurve curve = new PathCurve();
			curve.ResetToDefault();
			return curve;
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
		public float GetMinHeight(HeightCurveModifier modifier)
		{
			if (!this.GridEnabled)
			{
				return modifier.Weight;
			}
			// The connector value is clamped to -10000..100000.
			return this.GetConnectorValue(ConnectorId.MinHeight, modifier.Weight, -10000f, 100000f);
		}
		public float GetMaxHeight(HeightCurveModifier modifier)
		{
			if (!this.GridEnabled)
			{
				return modifier.MaximumHeight;
			}
			return this.GetConnectorValue(ConnectorId.MaxHeight, modifier.MaximumHeight, -10000f, 100000f);
		}
		private float[] BuildCurveSamples()
		{
			int count = 1000;
			float[] array = new float[count];
			float minHeight = this.GetMinHeight(this.node.Instance);
			float maxHeight = this.GetMaxHeight(this.node.Instance);
			if (this.GridEnabled)
			{
				// In grid mode min is capped at max - 1 so the span stays at least 1.
				float val = maxHeight - 1f;
				minHeight = ((minHeight > val) ? val : minHeight);
			}
			CurveMode mode = (this.GridEnabled ? CurveMode.Normalized : CurveMode.Absolute);
			float[] samples = CurveSamples.ToFloatArray(this.node.Instance.Curve.Data, mode);
			for (int i = 0; i < count; i++)
			{
				// Example: min 0, max 10 and a sample of 0.5 give a height of 5. The order matches
				// the curve, unlike the reversed order in CircularSymmetryNode.
				array[i] = samples[i] * (maxHeight - minHeight) + minHeight;
			}
			return array;
		}
	}
}

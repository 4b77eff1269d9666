/*
 * Applies a curve-defined ramp to an input grid, scaling the curve between the node's MinValue and
 * MaxValue and falling back to the base histogram node while a needed histogram is not ready. The
 * histogram flag is refreshed from the ramp node's settings in both subpart-resolution overrides
 * before the base logic runs, and CreateTask later reads that flag. The node also creates default
 * ramp sources and runs commands that add directional or indexed ramp points to a curve.
 */
using GridNative;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class GridRampNode : HistogramNode, IRampNodeFactory
	{
		public GridRampNode(ActivatedNode<HistogramNode2> node, NodeCallback callback, ConnectorId inputConnector, ConnectorId outputConnector) : base(node, callback, inputConnector, outputConnector)
		{
			this.rampNode = node;
			// Captured once, so GetUpdateKind can tell whether the node was a terrain node when it
			// was built and still is one now.
			this.StartedAsTerrain = this.IsTerrain;
		}

		public override void UpdateState()
		{
			// A change that would need a histogram that will not be ready is held as Pending, so
			// the base update does not act on it yet.
			if (this.rampNode.State == NodeState.Changed && !this.WillHistogramBeAvailable())
			{
				this.rampNode.State = NodeState.Pending;
			}
			base.UpdateState();
		}

		public override GridSubpart CreateSubpartToUpdate(TaskKind kind, GridRequest request)
		{
			// The flag is set before the base call so the base logic, and the later CreateTask,
			// see the current histogram choice; highlighting the node turns it on even when
			// UseHistogram is off.
			this.HistogramEnabled = (this.rampNode.Instance.UseHistogram || this.rampNode.IsHighlighted);
			return base.CreateSubpartToUpdate(kind, request);
		}

		public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind kind, GridSubpart subpart, ConnectorId connector)
		{
			this.HistogramEnabled = (this.rampNode.Instance.UseHistogram || this.rampNode.IsHighlighted);
			return base.ResolveNeighborhoodSubpart(ref kind, subpart, connector);
		}

		public override TaskKind GetUpdateKind()
		{
			// The Primary kind is returned only when the node started as terrain, is still
			// terrain, and both the input grid and its color map have finished computing
			// (completion rate exactly 1); in every other case the base class decides.
			if (this.StartedAsTerrain && this.IsTerrain)
			{
				GridHandle grid = this.GetInputGrid(this.InputConnectorId);
				GridHandle gridColorMap = GridOperations.GetGridColorMap(grid);
				if (gridColorMap.IsValid && GridOperations.GetGridFutureCompletionRate(grid) == 1f && GridOperations.GetGridFutureCompletionRate(gridColorMap) == 1f)
				{
					return TaskKind.Primary;
				}
				return base.GetUpdateKind();
			}
			else
			{
				return base.GetUpdateKind();
			}
		}

		public override IDescribedCommand CreateParameterCommand(IGraphNode other, bool immediate)
		{
			// The cast throws InvalidCastException if other is not a HistogramNode2. A paired
			// curve step is created only when both curves hold float series.
			HistogramNode2 otherNode = (HistogramNode2)other;
			if (otherNode.Curve.Data is FloatSeries && this.rampNode.Instance.Curve.Data is FloatSeries)
			{
				return new CurveStepPair<HistogramNode2>(this.rampNode, otherNode, immediate);
			}
			return base.CreateParameterCommand(other, immediate);
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			// The ramp task runs when no histogram is needed or the histogram covers this subpart;
			// otherwise the base class builds the task.
			if (!this.HistogramEnabled || this.WillHistogramBeAvailableFor(subpart))
			{
				GridHandle input = this.GetInputGrid(this.InputConnectorId);
				GridHandle output = this.GetInputGrid(this.OutputConnectorId);
				GridTask task;
				// With a zero-width value range the curve cannot be spread, so a two-entry table
				// holding MinValue twice is passed with zero in the offset and scale positions,
				// giving one level wherever it is sampled.
				if (this.MinValue == this.MaxValue)
				{
					float refRampStartValue = 0f;
					float gridMapRefRampStartValue = 0f;
					float[] gridMapRampValues = new float[]
					{
						this.MinValue,
						this.MinValue
					};
					task = GridTaskRunner.CreateApplyRampGridTask(output, input, subpart, refRampStartValue, gridMapRefRampStartValue, gridMapRampValues.Length, gridMapRampValues);
				}
				else
				{
					LinearMapping mapping = new LinearMapping();
					// The curve is sampled in Primary mode when the grid is enabled and in
					// Secondary mode otherwise.
					CurveMode mode = base.GridEnabled ? CurveMode.Primary : CurveMode.Secondary;
					// The curve samples are mapped onto the MinValue to MaxValue span, and the
					// mapping's offset, scale and sample table are passed straight to the ramp
					// task.
					mapping.SetSamples(this.MinValue, this.MaxValue, CurveSamples.ToFloatArray(this.rampNode.Instance.Curve.Data, mode));
					task = GridTaskRunner.CreateApplyRampGridTask(output, input, subpart, mapping.Offset, mapping.Scale, mapping.Values.Length, mapping.Values);
				}
				return base.WrapTask(kind, task);
			}
			return base.CreateTask(kind, subpart);
		}

		public ICompatibilityCheck CreateDefaultRampSource()
		{
			HistogramNode2 defaultNode = new HistogramNode2();
			// The curve of a freshly constructed HistogramNode2 is used as the default ramp
			// source.
			return defaultNode.Curve.Data;
		}

		public ICompatibilityCheck CreateColorRampSource()
		{
			PathCurve curve = new PathCurve();
			// Reset to its default shape before being returned as the color ramp source.
			curve.ResetToDefault();
			return curve;
		}

		public void AddDirectionalRamp(CurveHolder curve, CurveMode mode, NodeBase node)
		{
			IDescribedCommand command = new SmoothCurveStep(curve, mode, node);
			this.ExecuteCommand(command);
		}

		public void AddIndexedRamp(CurveHolder curve, NodeBase node, int index)
		{
			IDescribedCommand command = new SampleCurveStep(curve, node, index);
			this.ExecuteCommand(command);
		}

		protected ActivatedNode<HistogramNode2> rampNode;

		private bool StartedAsTerrain { get; }
	}
}

/*
 * Builds smoothing tasks for one input grid from the blur node's radius and strength. The radius
 * is handled in world units: when an input grid exists, its limits are the cell-based limits of 1
 * to 1023 multiplied by the input's cell size. When the task is built, the radius is converted
 * back into a sample count in cells. Strength is kept in the 0 to 1 range.
 */
using System;
using GridNative;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class GridSmoothNode : NeighborhoodNodeBase
	{
		public override ITask CreateTask(TaskKind kind, GridNative.GridSubpart subpart)
		{
			GridNative.GridHandle output = this.OutputGrid;
			GridNative.GridHandle input = this.GetInputGrid(this.TargetConnector);
			int radius = this.ResolveRadius(this.node.Instance);
			float strength = this.ResolveStrength(this.node.Instance);
			// The task works in cells, so the world-unit radius is turned into a sample count
			// before the call.
			int samples = this.ToSampleCount(radius);
			GridTask task = GridTaskRunner.CreateSmoothGridTask(output, input, subpart, samples, (float) strength);
			return base.WrapTask(kind, task);
		}

		public int ResolveRadius(BlurNode blur)
		{
			return (int)base.ResolveValue(ConnectorId.Radius, blur.Radius, this.MinRadiusCells, this.MaxRadiusCells);
		}

		public float ResolveStrength(BlurNode blur)
		{
			return base.ResolveValue(ConnectorId.Strength, blur.Strength, this.MinStrength, this.MaxStrength);
		}

		public ConnectorId TargetConnector
		{
			get
			{
				return this.targetConnector;
			}
			set
			{
				this.targetConnector = value;
			}
		}

		public int MinRadiusCells
		{
			get
			{
				// Without an input grid there is no cell size, so the raw cell limits are returned
				// unchanged.
				if (!this.HasInputGrid)
				{
					return MinRadius;
				}
				return this.ToWorldRadius(MinRadius);
			}
		}

		public int MaxRadiusCells
		{
			get
			{
				if (!this.HasInputGrid)
				{
					return MaxRadius;
				}
				return this.ToWorldRadius(MaxRadius);
			}
		}

		public float MinStrength
		{
			get
			{
				return 0f;
			}
		}

		public float MaxStrength
		{
			get
			{
				return 1f;
			}
		}

		private int ToSampleCount(int radius)
		{
			// A radius of 10 with cell size 2 gives 5 samples; a radius below one cell still gives
			// 1, and the count never exceeds 1023.
			return MathUtil.Clamp((int)((float)radius / this.InputCellSize), 1, MaxRadius);
		}

		private int ToWorldRadius(int radius)
		{
			// Converts cells to world units with a floor of 1: with cell size 0.5, a radius of 1
			// gives 0, which is raised to 1.
			return Math.Max((int)((float)radius * this.InputCellSize), 1);
		}

		private bool HasInputGrid
		{
			get
			{
				// The connector value is boxed, so a null check comes before unboxing it as a
				// GridHandle and testing whether it is valid.
				object value = this.node.GetValue<ConnectorId>(this.TargetConnector);
				return value != null && ((GridHandle)value).IsValid;
			}
		}

		private GridHandle InputGrid
		{
			get
			{
				return this.GetInputGrid(this.TargetConnector);
			}
		}

		private float InputCellSize
		{
			get
			{
				return GridOperations.GetGridCellSize(this.InputGrid);
			}
		}

		public GridSmoothNode(ActivatedNode<BlurNode> node, NodeCallback callback, ConnectorId targetConnector) : base(node, callback)
		{
			this.node = node;
			this.TargetConnector = targetConnector;
		}

		private ConnectorId targetConnector;

		private const int MinRadius = 1;

		private const int MaxRadius = 1023;

		private ActivatedNode<BlurNode> node;
	}
}

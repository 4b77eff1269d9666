/*
 * Builds tasks that crop and shift an input grid, using the rectangle node's width and height as
 * percentages of the input and its X and Y values as percentages of the leftover space. Primary
 * tasks translate the height grid by the negated offset. Other kinds also scale the input's color
 * map by the width and height percentages, filling uncovered cells with black. OutputTileInfo
 * gives the reduced size and copies the input's cell size and color data. ComputeGridTransform
 * reports the positive offset for the stage input.
 */
using GridNative;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class GridTransformNode : BaseNode
	{
		public GridTransformNode(NodeBase node, NodeCallback callback) : base(node, callback)
		{
			// The cast throws InvalidCastException unless the node wraps a RectangleNode.
			this.node = (ActivatedNode<RectangleNode>)node;
			this.RegisterConnector(this.InputConnector);
			// The minimum grid size is read once here and sets the lower percent limits, so later
			// changes to the bounds do not reach this node.
			this.minSize = ServiceLocator.Resolve<IBounds>().MinGridSize;
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridTransform transform;
			GridTask task;
			if (kind == TaskKind.Primary)
			{
				float baseValue = 0f;
				float strength = 1f;
				// The task uses the negated offset, the opposite of the translation
				// ComputeGridTransform reports.
				transform = GridTransform.CreateTranslation(-this.ComputeTranslation(kind, kind));
				task = GridTaskRunner.CreateTransformGridTask(this.OutputGrid, this.InputGrid, subpart, transform, baseValue, strength);
			}
			else
			{
				GridHandle inputColorMap = GridOperations.GetGridColorMap(this.InputGrid);
				GridHandle outputColorMap = GridOperations.GetGridColorMap(this.OutputGrid);
				// Color maps get their offset from their own dimensions, since they can differ
				// from the height grid's.
				transform = GridTransform.CreateTranslation(-this.ComputeColorMapTranslation(inputColorMap));
				// The percentages are divided by 100 to become scale factors, so 50 halves that
				// axis.
				transform.ApplyScale(this.ResolveWidthScale(this.node.Instance) / 100f, this.ResolveHeightScale(this.node.Instance) / 100f);
				ColorRampEntry colorToBackgroundColor = new ColorRampEntry(0f, 0f, 0f);
				task = GridTaskRunner.CreateTransformColorMapTask(outputColorMap, inputColorMap, subpart, transform, colorToBackgroundColor);
			}
			return base.WrapTask(kind, task);
		}

		public float ResolveWidthScale(RectangleNode rectangle)
		{
			// The width percent runs from the share that the minimum grid size takes of the input
			// width up to 100; the connector is chosen by whether the grid is enabled.
			return base.ResolveValue((base.GridEnabled ? ConnectorId.TerrainWidth : ConnectorId.MaskWidth), rectangle.Width, this.WidthPercent, this.FullWidthPercent);
		}

		public float ResolveHeightScale(RectangleNode rectangle)
		{
			return base.ResolveValue((base.GridEnabled ? ConnectorId.TerrainHeight : ConnectorId.MaskHeight), rectangle.Height, this.HeightPercent, this.FullHeightPercent);
		}

		public float ResolveTranslationX(RectangleNode rectangle)
		{
			return base.ResolveValue(ConnectorId.TranslationX, rectangle.X, this.MinTranslationX, this.MaxTranslationX);
		}

		public float ResolveTranslationY(RectangleNode rectangle)
		{
			return base.ResolveValue(ConnectorId.TranslationY, rectangle.Y, this.MinTranslationY, this.MaxTranslationY);
		}

		public override TileInfo OutputTileInfo
		{
			get
			{
				TileInfo tileInfo = base.OutputTileInfo;
				// Truncates after scaling, so 1023 columns at 50 percent gives 511.
				tileInfo.Columns = (int)((float)tileInfo.Columns * this.ResolveWidthScale(this.node.Instance) / 100f);
				tileInfo.Rows = (int)((float)tileInfo.Rows * this.ResolveHeightScale(this.node.Instance) / 100f);
				tileInfo.ColorMap = GridOperations.GetGridColorMap(this.InputGrid);
				tileInfo.ColorRamp = GridOperations.GetGridColorRamp(this.InputGrid);
				tileInfo.CellSize = GridOperations.GetGridCellSize(this.InputGrid);
				return tileInfo;
			}
		}

		public override bool SupportsColorMap
		{
			get
			{
				// Color mapping is offered only while the input connector is linked.
				return base.IsConnected(this.InputConnector);
			}
		}

		public float WidthPercent
		{
			get
			{
				if (!this.HasInputGrid)
				{
					return 0f;
				}
				// A minimum size of 32 on a 1024-wide input gives 3.125 percent; with no valid
				// input the lower limit is 0.
				return (float)this.minSize / (float)GridOperations.GetGridWidth(this.InputGrid) * 100f;
			}
		}

		public float FullWidthPercent
		{
			get
			{
				return 100f;
			}
		}

		public float HeightPercent
		{
			get
			{
				if (!this.HasInputGrid)
				{
					return 0f;
				}
				return (float)this.minSize / (float)GridOperations.GetGridHeight(this.InputGrid) * 100f;
			}
		}

		public float FullHeightPercent
		{
			get
			{
				return 100f;
			}
		}

		public float MinTranslationX
		{
			get
			{
				return 0f;
			}
		}

		public float MaxTranslationX
		{
			get
			{
				return 100f;
			}
		}

		public float MinTranslationY
		{
			get
			{
				return 0f;
			}
		}

		public float MaxTranslationY
		{
			get
			{
				return 100f;
			}
		}

		protected override bool AllowsColorMapping()
		{
			return true;
		}

		protected override GridTransform ComputeGridTransform(TaskKind kind, TaskKind sourceKind, ConnectorId connector)
		{
			return GridTransform.CreateTranslation(this.ComputeTranslation(kind, sourceKind));
		}

		private Point2 ComputeTranslation(TaskKind kind, TaskKind sourceKind)
		{
			GridHandle input = base.GetStageInput(sourceKind, this.InputConnector);
			int gridWidth = GridOperations.GetGridWidth(input);
			int gridHeight = GridOperations.GetGridHeight(input);

			var size = OutputTileInfo;
			var outputWidth = size.Columns;
			var outputHeight = size.Rows;

			// The translation picks a point in the leftover span: input 1024 wide, output 512, X
			// of 50 gives 50 * (512 - 1024) / 100 = -256, and CreateTask negates that to +256.
			return new Point2(this.ResolveTranslationX(node.Instance) * (outputWidth - gridWidth) / 100f, this.ResolveTranslationY(node.Instance) * (outputHeight - gridHeight) / 100f);
		}

		private Point2 ComputeColorMapTranslation(GridHandle colorMap)
		{
			int gridWidth = GridOperations.GetGridWidth(colorMap);
			int gridHeight = GridOperations.GetGridHeight(colorMap);
			// The same formula as ComputeTranslation, but the output size is derived from the
			// color map's dimensions rather than from OutputTileInfo.
			int output_width = (int)((float)gridWidth * this.ResolveWidthScale(this.node.Instance) / 100f);
			int output_height = (int)((float)gridHeight * this.ResolveHeightScale(this.node.Instance) / 100f);
			return new Point2((float)(this.ResolveTranslationX(this.node.Instance) * (float)(output_width - gridWidth) / 100f), (float)(this.ResolveTranslationY(this.node.Instance) * (float)(output_height - gridHeight) / 100f));
		}

		private bool HasInputGrid
		{
			get
			{
				// Both the connector value and the grid it resolves to must be present and valid
				// before the percent limits use the input's size.
				return this.node.GetValue(this.InputConnector) != null && this.InputGrid.IsValid;
			}
		}

		private GridHandle InputGrid
		{
			get
			{
				return this.GetInputGrid(this.InputConnector);
			}
		}

		private NodeAssembly.Data.Nodes.ConnectorId InputConnector
		{
			get
			{
				// Re-evaluated on each access, so the connector follows the node's current terrain
				// or mask state.
				if (!this.IsTerrain)
				{
					return NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputMask;
				}
				return NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain;
			}
		}

		private readonly ActivatedNode<RectangleNode> node;

		private readonly int minSize;
	}
}

/*
 * Builds tasks that apply the node's stored grid transform to its one input, pivoted on the
 * input's center rather than its corner. Primary tasks transform the height grid into the output
 * grid. Every other task kind transforms the input's color map into the output's color map and
 * fills uncovered cells with black. ComputeGridTransform hands the framework the inverse of the
 * same centered transform, measured on the stage input for the source kind, so both directions use
 * the same pivot.
 */
using GridNative;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	internal sealed class GridMatrixNode : BaseNode
	{
		public GridMatrixNode(NodeBase node, NodeCallback callback, GridTransform transform, ConnectorId inputConnector) : base(node, callback)
		{
			this.transform = transform;
			this.inputConnector = inputConnector;
			this.RegisterConnector(inputConnector);
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			if (kind == TaskKind.Primary)
			{
				float baseValue = 0f;
				float strength = 1f;
				GridHandle output = this.OutputGrid;
				GridHandle input = this.GetInputGrid(this.inputConnector);
				Point2 size = new Point2(GridOperations.GetGridWidth(input), GridOperations.GetGridHeight(input));
				GridTransform transform = this.CreateCenteredTransform(size);
				GridTask task = GridTaskRunner.CreateTransformGridTask(output, input, subpart, transform, baseValue, strength);
				return base.WrapTask(kind, task);
			}
			else
			{
				// This branch measures the input's color map, not its height grid, so a color map
				// of a different resolution is pivoted on its own center.
				GridHandle input = GridOperations.GetGridColorMap(this.GetInputGrid(this.inputConnector));
				GridHandle gridColorMap = GridOperations.GetGridColorMap(this.OutputGrid);
				// Black is the fill color for color-map cells that the transformed input does not
				// cover.
				ColorRampEntry colorToBackgroundColor = new ColorRampEntry(0f, 0f, 0f);
				Point2 size = new Point2((float)GridOperations.GetGridWidth(input), (float)GridOperations.GetGridHeight(input));
				GridTransform transform = this.CreateCenteredTransform(size);
				GridTask task = GridTaskRunner.CreateTransformColorMapTask(gridColorMap, input, subpart, transform, colorToBackgroundColor);
				return base.WrapTask(kind, task);
			}
		}

		protected override bool AllowsColorMapping()
		{
			return true;
		}

		protected override GridTransform ComputeGridTransform(TaskKind kind, TaskKind sourceKind, ConnectorId connector)
		{
			// The stage input for sourceKind can differ from the live input grid, so the pivot is
			// taken from the grid that stage actually sees.
			GridHandle input = base.GetStageInput(sourceKind, this.inputConnector);
			Point2 size = new Point2((float)GridOperations.GetGridWidth(input), (float)GridOperations.GetGridHeight(input));
			return this.CreateCenteredTransform(size).Inverse();
		}

		private GridTransform CreateCenteredTransform(Point2 size)
		{
			// The pivot is the middle cell index on each axis; a 5x3 grid gives (2, 1), and a 4x4
			// grid gives (1.5, 1.5).
			GridTransform transform = GridTransform.CreateTranslation(new Point2((size.X - 1f) / 2f, (size.Y - 1f) / 2f));
			// Wrapping the stored transform between the pivot translation and its inverse makes it
			// act about the center; changing the factor order moves the point it acts around.
			return (transform * this.transform) * transform.Inverse();
		}

		private readonly GridTransform transform;

		private readonly ConnectorId inputConnector;
	}
}

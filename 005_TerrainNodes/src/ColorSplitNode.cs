/*
 * Builds the task for one grid subpart: it reads the input color map and three mask grids from the
 * node's connectors, passes them to the color-split task, and wraps the result for the requested
 * task kind.
 */
using NodeAssembly.Data.Nodes;
using GridNative;

namespace TerrainNodes
{
  internal sealed class ColorSplitNode : SubpartNode
  {
    public ColorSplitNode(NodeBase node, NodeCallback callback)
      : base(node, callback)
    {
    }

    public override ITask CreateTask(TaskKind taskKind, GridSubpart subpart)
    {
      GridHandle inputColorMap = this.GetConnectorGrid(ConnectorId.PrimaryInputColorMap);
      GridHandle primaryMask = this.GetConnectorGrid(ConnectorId.PrimaryOutputMask);
      GridHandle secondaryMask = this.GetConnectorGrid(ConnectorId.SecondaryOutputMask);
      GridHandle tertiaryMask = this.GetConnectorGrid(ConnectorId.TertiaryOutputMask);
      // The three mask grids go first, in primary, secondary, tertiary order, and the input color
      // map goes last.
      GridTask task = GridTaskRunner.CreateSplitColorMapIntoRGBTask(primaryMask, secondaryMask, tertiaryMask, inputColorMap, subpart);
      return this.WrapTask(taskKind, task);
    }
  }
}

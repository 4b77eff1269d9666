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

    /// <summary>
    /// Reads one colour map and three mask handles by connector, then builds the split for the
    /// given subpart only.
    /// </summary>
    public override ITask CreateSplitColorMapTask(TaskKind taskKind, GridSubpart subpart)
    {
      GridHandle inputColorMap = this.GetHandle(ConnectorId.PrimaryInputColorMap);
      GridHandle primaryMask = this.GetHandle(ConnectorId.PrimaryOutputMask);
      GridHandle secondaryMask = this.GetHandle(ConnectorId.SecondaryOutputMask);
      GridHandle tertiaryMask = this.GetHandle(ConnectorId.TertiaryOutputMask);
      // Mask handles come before the input map here; keep each mask paired with its own connector.
      GridTask task = GridTaskRunner.CreateSplitColorMapIntoRGBTask(primaryMask, secondaryMask, tertiaryMask, inputColorMap, subpart);
      // The grid task is wrapped with the caller's task kind rather than run here.
      return this.CreateTask(taskKind, task);
    }
  }
}

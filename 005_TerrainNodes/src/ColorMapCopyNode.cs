/*
 * Copies the primary input terrain into the node's output grid and attaches the grid from the
 * color map input to the output tile info. The color map is kept out of preview work: for preview
 * tasks both subpart resolvers return an empty subpart for the color map connector, and readiness
 * depends on the terrain input alone. When color map availability is applied, the base step runs
 * with UseColorMap cleared, and a valid output grid then has its color map reset to a default
 * handle.
 */
using System.Collections.Generic;
using System.Linq;
using NodeAssembly.Data.Nodes;
using GridNative;
using TerrainNodes;

namespace TerrainNodes
{
    public sealed class ColorMapCopyNode : BaseNode
    {
        public ColorMapCopyNode(NodeBase node, NodeCallback callback)
            : base(node, callback)
        {
        }

        public override void ApplyColorMapAvailability()
        {
            UseColorMap = false;
            // The base step runs while UseColorMap is false, and the flag is set back to true
            // straight after, so later code sees it on.
            base.ApplyColorMapAvailability();
            UseColorMap = true;
            object value = Node.GetValue<ConnectorId>(ConnectorId.PrimaryOutputTerrain);
            if (value != null)
            {
                GridHandle outputGrid = (GridHandle)value;
                if (outputGrid.IsValid)
                {
                    // Passing a default handle clears the color map on the output grid.
                    GridOperations.SetGridColorMap(outputGrid, default(GridHandle));
                }
            }
        }

        public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind kind, GridSubpart subpart, ConnectorId connector)
        {
            if (kind == TaskKind.Preview && connector == ConnectorId.PrimaryInputColorMap)
            {
                // Previews never pull color map data, because this connector gets an empty
                // subpart.
                return GridOperations.CreateEmptySubpart();
            }
            return base.ResolveNeighborhoodSubpart(ref kind, subpart, connector);
        }

        public override GridSubpart ResolveInputSubpartPair(TaskKind kind, TaskKind inputKind, GridSubpart subpart, ConnectorId connector)
        {
            if (kind == TaskKind.Preview && connector == ConnectorId.PrimaryInputColorMap)
            {
                return GridOperations.CreateEmptySubpart();
            }
            return base.ResolveInputSubpartPair(kind, inputKind, subpart, connector);
        }

        public override bool CanApplySubpart(TaskKind kind, GridSubpart subpart)
        {
            // Only the terrain input is checked, so a stale color map does not hold the task back.
            return GridOperations.IsSubpartUpToDate(GetConnectorGrid(ConnectorId.PrimaryInputTerrain), subpart);
        }

        public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
        {
            GridHandle destination = OutputGrid;
            GridHandle source = GetPrimaryTerrain(ConnectorId.PrimaryInputTerrain);
            GridTask task = GridTaskRunner.CreateCopyGridTask(destination, source, subpart);
            return WrapTask(kind, task);
        }

        public override TileInfo OutputTileInfo
        {
            get
            {
                TileInfo info = base.OutputTileInfo;
                // Without a terrain on the input there is no output to give the map.
                if (info != null)
                {
                    // The map is read on each access, so it follows whatever is wired to the color
                    // map input.
                    info.ColorMap = GetConnectorGridOrDefault(ConnectorId.PrimaryInputColorMap);
                }
                return info;
            }
        }

 		protected override IEnumerable<ConnectorId> InputConnectorIds
		{
            get
			{
				// Only the color map connector is listed here, and no connectors are listed as
				// color inputs below.
				yield return ConnectorId.PrimaryInputColorMap;
			}
        }
 		protected override IEnumerable<ConnectorId> ColorInputConnectorIds
		{
			get
			{
                return Enumerable.Empty<ConnectorId>();
			}
        }
    }
}

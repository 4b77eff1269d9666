/*
 * Adds to the neighborhood node an output terrain for the OutputTerrainUpToWater connector, whose
 * color map is cleared whenever grid settings update.
 */
using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
    public abstract class TerrainWaterNode : NeighborhoodNodeBase
    {
        public TerrainWaterNode(NodeBase argsHolder, NodeCallback createExceptionDelegate) : base(argsHolder, createExceptionDelegate)
        {
        }

        public override void UpdateGridSettings()
        {
            base.UpdateGridSettings();
            // After the base settings are applied, this output's color map is set to the empty
            // handle.
            GridOperations.SetGridColorMap(TerrainUpToWater, GridHandle.Empty);
        }

        public GridHandle TerrainUpToWater
        {
            // Backed by the primary terrain slot of the OutputTerrainUpToWater connector; only
            // subclasses may set it.
            get { return GetPrimaryTerrain(ConnectorId.OutputTerrainUpToWater); }
            protected set { SetPrimaryTerrain(ConnectorId.OutputTerrainUpToWater, value); }
        }
    }
}

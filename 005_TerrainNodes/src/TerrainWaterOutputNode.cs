/*
 * Adds two terrain outputs, one on OutputTerrainWithoutLayers and one on OutputTerrainUpToWater,
 * both read and written through the terrain accessors with their own connector ids. Its
 * UpdateGridSettings override runs the base pass and then clears the color map of the up-to-water
 * terrain.
 */
using GridNative;

namespace TerrainNodes
{
    public abstract class TerrainWaterOutputNode : NeighborhoodNodeBase
    {
        public TerrainWaterOutputNode(NodeBase node, NodeCallback callback) : base(node, callback)
        {

        }

        public override void UpdateGridSettings()
        {
            base.UpdateGridSettings();
            // Runs after the base call, so any color map the base pass gave this grid is replaced
            // with GridHandle.None.
            GridOperations.SetGridColorMap(this.TerrainUpToWater, GridHandle.None);
        }

        public GridHandle TerrainWithoutLayers
        {
            get
            {
                return this.GetPrimaryTerrain(NodeAssembly.Data.Nodes.ConnectorId.OutputTerrainWithoutLayers);
            }
            protected set
            {
                this.SetPrimaryTerrain(NodeAssembly.Data.Nodes.ConnectorId.OutputTerrainWithoutLayers, value);
            }
        }

        public GridHandle TerrainUpToWater
        {
            get
            {
                return this.GetPrimaryTerrain(NodeAssembly.Data.Nodes.ConnectorId.OutputTerrainUpToWater);
            }
            protected set
            {
                this.SetPrimaryTerrain(NodeAssembly.Data.Nodes.ConnectorId.OutputTerrainUpToWater, value);
            }
        }
    }
}

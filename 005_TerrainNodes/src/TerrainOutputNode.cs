/*
 * Adds a second terrain output on the OutputTerrainWithoutLayers connector, read and written
 * through GetPrimaryTerrain and SetPrimaryTerrain with that id; only subclasses can assign it.
 */
using GridNative;

namespace TerrainNodes
{
    public abstract class TerrainOutputNode : NeighborhoodNodeBase
    {
        public TerrainOutputNode(NodeBase node, NodeCallback callback) : base(node, callback)
        {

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
    }
}

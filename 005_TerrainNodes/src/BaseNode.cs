using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
    public abstract class BaseNode : ColorMapNode
    {
        public BaseNode(NodeBase nodeBase, NodeCallback callback) : 
            base(nodeBase, callback) {
        }

        public BaseNode(NodeBase nodeBase, NodeCallback callback, ConnectorId firstConnectorId, ConnectorId secondConnectorId, ConnectorId thirdConnectorId) :
            base(nodeBase, callback, firstConnectorId, secondConnectorId, thirdConnectorId) {
        }


        public override TaskKind GetUpdateKind() {
            if (UseColorMap && HasPrimaryTerrain) {
                var gridHandle = GStruct0_0;
                var colorMap = GridOperations.GetGridColorMap(gridHandle);
                // Without Boolean_0 on the color map, the base decision applies.
                if (!colorMap.IsValid) {
                    return base.GetUpdateKind();
                }
                // A zero result gives Full. Any other result gives ColorMap, which the two
                // overrides below treat as pass-through.
                if (GridOperations.ComputeGridToUpdate(gridHandle, colorMap, Node.Request) == 0) {
                    return TaskKind.Full;
                }
                return TaskKind.ColorMap;
            }
            return base.GetUpdateKind();
        }

        public override GridSubpart UpdateSubpart(TaskKind taskKind, GridSubpart subpart) {
            // Under ColorMap, the subpart is returned unchanged and the base update is skipped.
            if (taskKind == TaskKind.ColorMap) {
                return subpart;
            }
            return base.UpdateSubpart(taskKind, subpart);
        }

        public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind taskKind, GridSubpart subpart, ConnectorId connectorId) {
            // Under ColorMap, only the primary terrain input receives the incoming subpart. Every
            // other connector gets a new empty subpart.
            if (taskKind == TaskKind.ColorMap) {
                if (connectorId == ConnectorId.PrimaryInputTerrain) {
                    return subpart;
                }
                return GridOperations.CreateEmptySubpart();
            }
            return base.ResolveNeighborhoodSubpart(ref taskKind, subpart, connectorId);
        }
    }
}

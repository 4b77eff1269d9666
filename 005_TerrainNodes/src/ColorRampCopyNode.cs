using System.Diagnostics.CodeAnalysis;
using NodeAssembly.Data.Nodes;
using GridNative;
using TerrainNodes;

namespace TerrainNodes
{
    /// <summary>
    /// Copies the terrain input to the output and attaches the ramp from the colour-ramp input.
    /// </summary>
    public sealed class ColorRampCopyNode : SubpartNode
    {
        public ColorRampCopyNode(NodeBase node, NodeCallback callback)
            : base(node, callback)
        {
        }

        public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
        {
            GridHandle @as = OutputGrid;
            // Without a ramp on its input the terrain is copied without one.
            ColorRampResult colorRamp = (ColorRampResult)(Node.GetValue<ConnectorId>(ConnectorId.PrimaryInputColorRamp) ?? default(ColorRampResult));
            // The ramp is set on the output handle before the copy task that writes into that same
            // handle is created.
            GridOperations.SetGridColorRamp(@as, colorRamp);
            GridHandle source = GetPrimaryTerrain(ConnectorId.PrimaryInputTerrain);
            GridTask task = GridTaskRunner.CreateCopyGridTask(@as, source, subpart);
            return WrapTask(kind, task);
        }

        public override TileInfo OutputTileInfo
        {
            get
            {
                TileInfo info = base.OutputTileInfo;
                object colorRamp = Node.GetValue<ConnectorId>(ConnectorId.PrimaryInputColorRamp);
                // Without a terrain or a ramp on the inputs there is none to give the output.
                if (info != null && colorRamp != null)
                {
                    info.ColorRamp = (ColorRampResult)colorRamp;
                }
                return info;
            }
        }
    }
}

/*
 * Gives a tiled region terrain import four output slots that are read, listed and cleared
 * together. Input0 reads and writes the primary output of the base node. Input1 to Input3 each use
 * a terrain connector when IsTerrainOutput is true and a mask connector otherwise, so one property
 * serves both output kinds. ResetDimensions empties the three extra slots after the base reset has
 * cleared the primary output.
 */
using System.Collections.Generic;
using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
    public sealed class MultiOutputRegionNode : RegionTerrainNode
    {
        public MultiOutputRegionNode(ActivatedNode<RawImportSettings> node, NodeCallback repaintDelegate)
            : base(node, repaintDelegate)
        {
        }

        public GridHandle Input0
        {
            get
            {
                return PrimaryOutput;
            }
            set
            {
                PrimaryOutput = value;
            }
        }

        /// <summary>
        /// The connector is chosen by IsTerrainOutput at each access, so a value written while it
        /// is false goes to the mask connector, and a later read while it is true goes to the
        /// terrain connector.
        /// </summary>
        public GridHandle Input1
        {
            get
            {
                if (!IsTerrainOutput)
                {
                    return GetMaskOutput(ConnectorId.SecondaryOutputMask);
                }
                return GetTerrainOutput(ConnectorId.SecondaryOutputTerrain);
            }
            set
            {
                if (IsTerrainOutput)
                {
                    SetTerrainOutput(ConnectorId.SecondaryOutputTerrain, value);
                    return;
                }
                SetMaskOutput(ConnectorId.SecondaryOutputMask, value);
            }
        }

        public GridHandle Input2
        {
            get
            {
                if (!IsTerrainOutput)
                {
                    return GetMaskOutput(ConnectorId.TertiaryOutputMask);
                }
                return GetTerrainOutput(ConnectorId.ThirdOutputTerrain);
            }
            set
            {
                if (IsTerrainOutput)
                {
                    SetTerrainOutput(ConnectorId.ThirdOutputTerrain, value);
                    return;
                }
                SetMaskOutput(ConnectorId.TertiaryOutputMask, value);
            }
        }

        public GridHandle Input3
        {
            get
            {
                if (!IsTerrainOutput)
                {
                    return GetMaskOutput(ConnectorId.FourthOutputMask);
                }
                return GetTerrainOutput(ConnectorId.FourthOutputTerrain);
            }
            set
            {
                if (IsTerrainOutput)
                {
                    SetTerrainOutput(ConnectorId.FourthOutputTerrain, value);
                    return;
                }
                SetMaskOutput(ConnectorId.FourthOutputMask, value);
            }
        }

        public override IEnumerable<GridHandle> GridParts
        {
            get
            {
                // Position 0 is the primary output and positions 1 to 3 follow the Input
                // properties; each entry is read through its routing, so the list matches the
                // current output kind.
                return new List<GridHandle>() { Input0, Input1, Input2, Input3 };
            }
        }

        protected override void ResetDimensions()
        {
            base.ResetDimensions();
            // Writing Empty goes through the same routing, so only the connectors of the current
            // output kind are cleared.
            Input1 = GridHandle.Empty;
            Input2 = GridHandle.Empty;
            Input3 = GridHandle.Empty;
        }
    }
}

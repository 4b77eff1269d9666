using NodeAssembly.Data.Nodes;
using Graph;

namespace TerrainNodes
{
    /// <summary>Helpers for reading the identifier and the kind of a connector.</summary>
    public static class ConnectorExtensions
    {
        /// <summary>
        /// The connector identifier.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <returns>The connector identifier.</returns>
        public static NodeAssembly.Data.Nodes.ConnectorId GetConnectorId(this ConnectorDefinition connector)
        {
            // Casts the raw integer directly, so an unknown value produces an enum value with no
            // name rather than an error.
            return (NodeAssembly.Data.Nodes.ConnectorId)connector.Id;
        }

        /// <summary>
        /// The kind of the connector.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <returns>The kind of the connector.</returns>
        public static ConnectorKind GetConnectorKind(this ConnectorDefinition connector)
        {
            return (ConnectorKind)connector.Channel;
        }

        public static bool IsPrimaryKind(this ConnectorDefinition connector)
        {
            return connector.GetConnectorKind() == ConnectorKind.Terrain;
        }

        public static bool IsSecondaryKind(this ConnectorDefinition connector)
        {
            return connector.GetConnectorKind() == ConnectorKind.Mask;
        }

        public static bool IsTertiaryKind(this ConnectorDefinition connector)
        {
            return connector.GetConnectorKind() == ConnectorKind.ColorMap;
        }

        public static bool IsQuaternaryKind(this ConnectorDefinition connector)
        {
            return connector.GetConnectorKind() == ConnectorKind.VectorMap;
        }

        /// <summary>
        /// True for kinds Terrain and Mask.
        /// </summary>
        public static bool IsBaseOrSecondaryKind(this ConnectorDefinition connector)
        {
            ConnectorKind direction = connector.GetConnectorKind();
            return direction == ConnectorKind.Terrain || direction == ConnectorKind.Mask;
        }

        /// <summary>
        /// True for kinds Terrain, Mask, ColorMap and VectorMap; other kinds, such as ColorRamp and
        /// Float, return false.
        /// </summary>
        public static bool IsFlowKind(this ConnectorDefinition connector)
        {
            ConnectorKind direction = connector.GetConnectorKind();
            return direction == ConnectorKind.Terrain || direction == ConnectorKind.Mask || direction == ConnectorKind.ColorMap || direction == ConnectorKind.VectorMap;
        }
    }
}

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
            return connector.GetConnectorKind() == ConnectorKind.const_0;
        }

        public static bool IsSecondaryKind(this ConnectorDefinition connector)
        {
            return connector.GetConnectorKind() == ConnectorKind.const_1;
        }

        public static bool IsTertiaryKind(this ConnectorDefinition connector)
        {
            return connector.GetConnectorKind() == ConnectorKind.const_3;
        }

        public static bool IsQuaternaryKind(this ConnectorDefinition connector)
        {
            return connector.GetConnectorKind() == ConnectorKind.const_5;
        }

        /// <summary>
        /// True for kinds const_0 and const_1.
        /// </summary>
        public static bool IsBaseOrSecondaryKind(this ConnectorDefinition connector)
        {
            ConnectorKind direction = connector.GetConnectorKind();
            return direction == ConnectorKind.const_0 || direction == ConnectorKind.const_1;
        }

        /// <summary>
        /// True for kinds const_0, const_1, const_3 and const_5; other kinds, such as const_2 and
        /// const_4, return false.
        /// </summary>
        public static bool IsFlowKind(this ConnectorDefinition connector)
        {
            ConnectorKind direction = connector.GetConnectorKind();
            return direction == ConnectorKind.const_0 || direction == ConnectorKind.const_1 || direction == ConnectorKind.const_3 || direction == ConnectorKind.const_5;
        }
    }
}

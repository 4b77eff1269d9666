/*
 * Attribute that carries one string name, set by its constructor and read-only afterward.
 */
using System;

namespace TerrainNodes
{
    public sealed class ConnectorNameAttribute : Attribute
    {
        public ConnectorNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

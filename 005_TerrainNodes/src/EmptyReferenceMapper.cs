/*
 * A ReferenceMapper that adds nothing and starts with an empty map.
 */
namespace TerrainNodes;

public sealed class EmptyReferenceMapper : ReferenceMapper
{
    // Constructors
    public EmptyReferenceMapper()
    {
    }
}

/*
 * Forwards both constructors to NodeBase3 and adds no state of its own.
 */
namespace TerrainNodes;

public class SecondaryNodeBase : NodeBase3
{
    // Constructors
    public SecondaryNodeBase()
    {
    }

    public SecondaryNodeBase(SecondaryNodeBase source) : base(source)
    {
    }
}

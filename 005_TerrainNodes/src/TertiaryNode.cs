/*
 * Forwards both constructors to NodeBase3, with no members of its own.
 */
namespace TerrainNodes;

public class TertiaryNode : NodeBase3
{
    // Constructors
    public TertiaryNode()
    {
    }

    public TertiaryNode(TertiaryNode source) : base(source)
    {
    }
}

/*
 * Passes both construction paths straight to SecondaryNodeBase without adding state.
 */
namespace TerrainNodes;

public class ExtendedNode : SecondaryNodeBase
{
    // Constructors
    public ExtendedNode()
    {
    }

    public ExtendedNode(ExtendedNode source) : base(source)
    {
    }
}

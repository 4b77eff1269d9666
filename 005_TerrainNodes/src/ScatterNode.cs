/*
 * A scatter node that adds no members beyond TertiaryNode's connector state.
 */
using Core;

namespace TerrainNodes;

public sealed class ScatterNode : TertiaryNode, IBatchInfo, ICopyable, IGraphNode, IParameterized, IConnectorLink
{
    // Constructors
    public ScatterNode()
    {
    }
}

/*
 * A deposition node that adds no members beyond those of ExtendedNode.
 */
using Core;

namespace TerrainNodes;

public sealed class DepositionNode : ExtendedNode, IBatchInfo, ICopyable, IGraphNode, IParameterized, IConnectorLink
{
    // Constructors
    public DepositionNode()
    {
    }
}

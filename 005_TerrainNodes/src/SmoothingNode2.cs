/*
 * A smoothing node that adds no members to the EnumParameter it extends.
 */
using Core;

namespace TerrainNodes;

public sealed class SmoothingNode2 : EnumParameter, IBatchInfo, ICopyable, IGraphNode, IParameterized, IPreviewable,
    IConnectorLink, INodeEditor
{
    // Constructors
    public SmoothingNode2()
    {
    }
}

/*
 * A clamp node that adds no members; all its state comes from Manipulator.
 */
using Core;

namespace TerrainNodes;

public sealed class ClampNode : Manipulator, IBatchInfo, ICopyable, IGraphNode, IParameterized, IPreviewable,
    IConnectorLink, INodeEditor
{
    // Constructors
    public ClampNode()
    {
    }
}

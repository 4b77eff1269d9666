/*
 * An erosion node that inherits CheckboxNode's checked flag and adds no members of its own.
 */
using Core;

namespace TerrainNodes;

public sealed class ErosionNode : CheckboxNode, IBatchInfo, ICopyable, IGraphNode, IParameterized, IPreviewable,
    IConnectorLink, INodeEditor
{
    // Constructors
    public ErosionNode()
    {
    }
}

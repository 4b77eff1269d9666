/*
 * A fractal node that adds no members to the FloatRangeSetting it extends.
 */
using Core;

namespace TerrainNodes;

public sealed class FractalNode : FloatRangeSetting, IBatchInfo, ICopyable, IGraphNode, IParameterized, IPreviewable,
    IConnectorLink, INodeEditor
{
    // Constructors
    public FractalNode()
    {
    }
}

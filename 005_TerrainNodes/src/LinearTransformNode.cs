/*
 * Stores a linear transform's scale and offset as two floats, each under its own connector name,
 * with defaults of 1 and 0.
 */
using Core;

namespace TerrainNodes;

public sealed class LinearTransformNode : ParameterBase, IBatchInfo, ICopyable, IGraphNode
{
    // Variables
    private float scale;

    private float offset;


    // Constructors
    public LinearTransformNode()
    {
        this.Scale = 1f;
        this.Offset = 0f;
    }

    public LinearTransformNode(LinearTransformNode source)
    {
        // This constructor does not run the default one, so the 1 and 0 defaults are not applied
        // before CopyFrom runs.
        this.CopyFrom(source);
    }

    // Properties
    [DisplayName("Scale"), ConnectorName("scale")]
    public float Scale
    {
        get => this.scale;
        set => this.scale = value;
    }

    [ConnectorName("offset"), DisplayName("Offset")]
    public float Offset
    {
        get => this.offset;
        set => this.offset = value;
    }
}

/*
 * Stores a scale factor, an offset and an OffsetMode origin choice. Only the two floats carry
 * connector names.
 */
using Core;

namespace TerrainNodes;

public sealed class ScaleNode : ParameterBase, IBatchInfo, ICopyable, IGraphNode
{
    // Variables
    private float scale;

    private float offset;

    private OffsetMode scaleOrigin;


    // Constructors
    public ScaleNode()
    {
        this.Scale = 1f;
        this.Offset = 0f;
        // Relative is set explicitly here. The copying constructor skips this step and leaves the
        // choice to CopyFrom.
        this.ScaleOrigin = OffsetMode.Relative;
    }

    public ScaleNode(ScaleNode source)
    {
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

    [DisplayName("ScaleOrigin")]
    public OffsetMode ScaleOrigin
    {
        get => this.scaleOrigin;
        set => this.scaleOrigin = value;
    }
}

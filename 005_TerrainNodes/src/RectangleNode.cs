/*
 * Stores a rectangle as four floats (width, height, X and Y), each with a connector name. Nothing
 * ties the values together or limits their range.
 */
using Core;

namespace TerrainNodes;

public sealed class RectangleNode : ParameterBase, IBatchInfo, ICopyable, IGraphNode
{
    // Variables
    private float width;

    private float height;

    private float x;

    private float y;


    // Constructors
    public RectangleNode()
    {
        // The defaults give a 50 by 50 rectangle placed at 50, 50.
        this.Width = 50f;
        this.Height = 50f;
        this.X = 50f;
        this.Y = 50f;
    }

    public RectangleNode(RectangleNode source)
    {
        // Skips the default constructor, so the 50 values are not set before CopyFrom runs.
        this.CopyFrom(source);
    }

    // Properties
    [DisplayName("Width"), ConnectorName("width")]
    public float Width
    {
        get => this.width;
        set => this.width = value;
    }

    [DisplayName("Height"), ConnectorName("height")]
    public float Height
    {
        get => this.height;
        set => this.height = value;
    }

    [DisplayName("X"), ConnectorName("x")]
    public float X
    {
        get => this.x;
        set => this.x = value;
    }

    [ConnectorName("y"), DisplayName("Y")]
    public float Y
    {
        get => this.y;
        set => this.y = value;
    }
}

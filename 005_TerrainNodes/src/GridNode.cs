/*
 * Holds grid-generation settings: a sizing mode, an integer width and height, a float cell size
 * and two flags. Each setting has a plain backing field with no checks. Every setting except Mode
 * also carries a connector name, and the nested GridMode enum supplies Mode's two choices.
 */
using Core;

namespace TerrainNodes;

public sealed class GridNode : ParameterBase, IBatchInfo, ICopyable, IGraphNode
{
    // Variables
    private GridMode mode;

    private int width;

    private int height;

    private float cellSize;

    private bool keepAspectRatio;

    private bool scaleHeights;


    // Constructors
    public GridNode()
    {
        this.Mode = GridMode.Uniform;
        // A new grid is 1024 by 1024 with cell size 1, and both flags start on.
        this.Width = 1024;
        this.Height = 1024;
        this.CellSize = 1f;
        this.KeepAspectRatio = true;
        this.ScaleHeights = true;
    }

    public GridNode(GridNode source)
    {
        this.CopyFrom(source);
    }

    // Properties
    [DisplayName("Mode")]
    public GridMode Mode
    {
        get => this.mode;
        set => this.mode = value;
    }

    [ConnectorName("width"), DisplayName("Width")]
    public int Width
    {
        get => this.width;
        set => this.width = value;
    }

    [ConnectorName("height"), DisplayName("Height")]
    public int Height
    {
        get => this.height;
        set => this.height = value;
    }

    /// <summary>
    /// Exposed under the connector name quad_size, which differs from the property name.
    /// </summary>
    [DisplayName("CellSize"), ConnectorName("quad_size")]
    public float CellSize
    {
        get => this.cellSize;
        set => this.cellSize = value;
    }

    [DisplayName("KeepAspectRatio"), ConnectorName("keep_aspect_ratio")]
    public bool KeepAspectRatio
    {
        get => this.keepAspectRatio;
        set => this.keepAspectRatio = value;
    }

    [ConnectorName("scale_heights"), DisplayName("ScaleHeights")]
    public bool ScaleHeights
    {
        get => this.scaleHeights;
        set => this.scaleHeights = value;
    }


    /// <summary>
    /// Uniform is the first member, so it is the enum's zero value and also the choice the default
    /// constructor makes.
    /// </summary>
    public enum GridMode
    {
        Uniform,
        Proportional
    }
}

/*
 * Holds a script's text, a cursor column and three neighborhood flags, together with the GraphNode
 * the script is bound to. TargetNode is the single backing value. The explicit IGridCell.Node
 * property and the read-only GraphNode property both route to it, so setting any one of them
 * changes what the others return. IsVisible is fixed at false.
 */
using Core;
using Graph;

namespace TerrainNodes;

public sealed class NeighborhoodScriptNode : GridModifierBase, IBatchInfo, ICopyable, IGraphNode, IGridCell
{
    // Variables
    private bool useNeighborhood;

    private bool unlimitedNeighborhood;

    private bool useMinMax;

    private string script;

    private int column;

    private GraphNode targetNode;


    // Constructors
    public NeighborhoodScriptNode()
    {
        // All three flags start off, and the script starts as an empty string rather than null.
        // TargetNode stays null until it is assigned.
        this.UseNeighborhood = false;
        this.UseMinMax = false;
        this.UnlimitedNeighborhood = false;
        this.Script = "";
        this.Column = 0;
    }

    public NeighborhoodScriptNode(NeighborhoodScriptNode source)
    {
        this.CopyFrom(source);
    }

    // Properties
    [DisplayName("UseNeighborhood"), ConnectorName("use_neighborhood")]
    public bool UseNeighborhood
    {
        get => this.useNeighborhood;
        set => this.useNeighborhood = value;
    }

    [DisplayName("UnlimitedNeighborhood"), ConnectorName("unlimited_neighborhood")]
    public bool UnlimitedNeighborhood
    {
        get => this.unlimitedNeighborhood;
        set => this.unlimitedNeighborhood = value;
    }

    [ConnectorName("use_minimum_and_maximum"), DisplayName("UseMinMax")]
    public bool UseMinMax
    {
        get => this.useMinMax;
        set => this.useMinMax = value;
    }

    [DisplayName("Script"), ConnectorName("script")]
    public string Script
    {
        get => this.script;
        set => this.script = value;
    }

    /// <summary>
    /// Displayed as CursorLocation, although the property is named Column.
    /// </summary>
    [DisplayName("CursorLocation")]
    public int Column
    {
        get => this.column;
        set => this.column = value;
    }

    /// <summary>
    /// An explicit implementation, reachable only through an IGridCell reference. It reads and
    /// writes TargetNode.
    /// </summary>
    GraphNode IGridCell.Node
    {
        get => this.TargetNode;
        set => this.TargetNode = value;
    }

    /// <summary>
    /// The custom node the script runs in.
    /// </summary>
    public GraphNode GraphNode => this.TargetNode;

    [CurveEditor]
    public GraphNode TargetNode
    {
        get => this.targetNode;
        set => this.targetNode = value;
    }

    [Hidden, CurveEditor]
    public bool IsVisible => false;
}

/*
 * Holds a script's text and cursor column, bound to a GraphNode. TargetNode stores the reference,
 * and the explicit IGridCell.Node and the read-only HostNode both route to it. Unlike
 * NeighborhoodScriptNode, IsVisible is fixed at true and there are no neighborhood flags.
 */
using Core;
using Graph;

namespace TerrainNodes;

public sealed class ScriptNode : GridModifierBase, IBatchInfo, ICopyable, IGraphNode, IGridCell
{
    // Variables
    private string script;

    private int column;

    private GraphNode targetNode;


    // Constructors
    public ScriptNode()
    {
        // Script starts as an empty string rather than null. TargetNode stays null until it is
        // assigned.
        this.Script = "";
        this.Column = 0;
    }

    public ScriptNode(ScriptNode source)
    {
        this.CopyFrom(source);
    }

    // Properties
    [ConnectorName("script"), DisplayName("Script")]
    public string Script
    {
        get => this.script;
        set => this.script = value;
    }

    [DisplayName("CursorLocation")]
    public int Column
    {
        get => this.column;
        set => this.column = value;
    }

    [CurveEditor]
    public GraphNode TargetNode
    {
        get => this.targetNode;
        set => this.targetNode = value;
    }

    GraphNode IGridCell.Node
    {
        get => this.TargetNode;
        set => this.TargetNode = value;
    }

    /// <summary>
    /// The custom node the script runs in.
    /// </summary>
    public GraphNode HostNode => this.TargetNode;

    [Hidden, CurveEditor]
    public bool IsVisible => true;
}

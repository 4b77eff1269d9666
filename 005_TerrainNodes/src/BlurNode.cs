/*
 * Stores blur settings: an integer radius (default 8) and a float strength (default 0.5), each
 * under its own connector name. The copying constructor takes both values from another instance
 * through CopyFrom.
 */
using Core;

namespace TerrainNodes;

public sealed class BlurNode : ParameterBase, IBatchInfo, ICopyable, IGraphNode
{
    // Variables
    private int radius;

    private float strength;


    // Constructors
    public BlurNode()
    {
        this.Radius = 8;
        this.Strength = 0.5f;
    }

    public BlurNode(BlurNode source)
    {
        this.CopyFrom(source);
    }

    // Properties
    [DisplayName("Radius"), ConnectorName("radius")]
    public int Radius
    {
        get => this.radius;
        set => this.radius = value;
    }

    [DisplayName("Strength"), ConnectorName("strength")]
    public float Strength
    {
        get => this.strength;
        set => this.strength = value;
    }
}

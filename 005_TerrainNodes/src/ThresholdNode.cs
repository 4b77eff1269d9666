/*
 * Stores one float threshold, default 0.5, under the connector name threshold. The copying
 * constructor takes the value through CopyFrom instead.
 */
using Core;

namespace TerrainNodes;

public sealed class ThresholdNode : ParameterBase, IBatchInfo, ICopyable, IGraphNode
{
    // Variables
    private float threshold;

    // Constructors
    public ThresholdNode()
    {
        this.Threshold = 0.5f;
    }

    public ThresholdNode(ThresholdNode source)
    {
        this.CopyFrom(source);
    }

    // Properties
    [DisplayName("Threshold"), ConnectorName("threshold")]
    public float Threshold
    {
        get => this.threshold;
        set => this.threshold = value;
    }
}

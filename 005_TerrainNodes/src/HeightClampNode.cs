/*
 * Stores a height clamp range and how it is applied: two float bounds and a HeightMode choice. The
 * setters impose no order between the bounds, so MinHeight may exceed MaxHeight.
 */
using Core;

namespace TerrainNodes;

public sealed class HeightClampNode : ParameterBase, IBatchInfo, ICopyable, IGraphNode
{
    // Variables
    private float minHeight;

    private float maxHeight;

    private HeightMode transformationType;


    // Constructors
    public HeightClampNode()
    {
        // Both bounds start at 0, giving a zero-width range until they are set.
        this.MinHeight = 0f;
        this.MaxHeight = 0f;
        this.TransformationType = HeightMode.Absolute;
    }

    public HeightClampNode(HeightClampNode source)
    {
        this.CopyFrom(source);
    }

    // Properties
    [DisplayName("MinHeight"), ConnectorName("min_height")]
    public float MinHeight
    {
        get => this.minHeight;
        set => this.minHeight = value;
    }

    [DisplayName("MaxHeight"), ConnectorName("max_height")]
    public float MaxHeight
    {
        get => this.maxHeight;
        set => this.maxHeight = value;
    }

    /// <summary>
    /// Unlike the two bounds, this property carries no ConnectorName attribute.
    /// </summary>
    [DisplayName("TerrainTransformationType")]
    public HeightMode TransformationType
    {
        get => this.transformationType;
        set => this.transformationType = value;
    }
}

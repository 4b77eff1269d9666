/*
 * Holds value and transform settings: a weight, a coefficient, X and Y offsets and scales, a
 * rotation angle and a default color. Each float has a connector name, while the color has only a
 * display name. The fields are independent, and no setter checks its range.
 */
using System.Drawing;
using Core;

namespace TerrainNodes;

public sealed class ValueCurveNode : GridModifierBase, IBatchInfo, ICopyable, ITransformSource, IGraphNode
{
    // Variables
    private float weight;

    private float coefficient;

    private float offsetX;

    private float offsetY;

    private float scaleX;

    private float scaleY;

    private float rotationAngle;

    private Color defaultColor;


    // Constructors
    public ValueCurveNode()
    {
        // Starts with weight 0 and coefficient 1, zero offsets, unit scales and no rotation.
        this.Weight = 0f;
        this.Coefficient = 1f;
        this.OffsetX = 0f;
        this.OffsetY = 0f;
        this.ScaleX = 1f;
        this.ScaleY = 1f;
        this.RotationAngle = 0f;
        // Uses System.Drawing's Color, so this default is opaque black with alpha 255.
        this.DefaultColor = Color.Black;
    }

    public ValueCurveNode(ValueCurveNode source)
    {
        // Skips the default constructor, so DefaultColor stays at default(Color), which equals
        // Color.Empty, until CopyFrom sets it.
        this.CopyFrom(source);
    }

    // Properties
    [DisplayName("DefaultValue"), ConnectorName("default_value")]
    public float Weight
    {
        // Shown as DefaultValue and linked as default_value, although the property is named
        // Weight.
        get => this.weight;
        set => this.weight = value;
    }

    [ConnectorName("coefficient"), DisplayName("Coefficient")]
    public float Coefficient
    {
        get => this.coefficient;
        set => this.coefficient = value;
    }

    [ConnectorName("offset_x"), DisplayName("OffsetX")]
    public float OffsetX
    {
        get => this.offsetX;
        set => this.offsetX = value;
    }

    [DisplayName("OffsetY"), ConnectorName("offset_y")]
    public float OffsetY
    {
        get => this.offsetY;
        set => this.offsetY = value;
    }

    [ConnectorName("scale_x"), DisplayName("ScaleX")]
    public float ScaleX
    {
        get => this.scaleX;
        set => this.scaleX = value;
    }

    [DisplayName("ScaleY"), ConnectorName("scale_y")]
    public float ScaleY
    {
        get => this.scaleY;
        set => this.scaleY = value;
    }

    [ConnectorName("rotation_angle"), DisplayName("RotationAngle")]
    public float RotationAngle
    {
        get => this.rotationAngle;
        set => this.rotationAngle = value;
    }

    [DisplayName("DefaultColor")]
    public Color DefaultColor
    {
        get => this.defaultColor;
        set => this.defaultColor = value;
    }
}

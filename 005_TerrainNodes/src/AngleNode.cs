/*
 * Holds one angle with an editable minimum, maximum and default, and moves the current angle
 * through a writer and reader. Apply resets Angle to DefaultAngle. Connect writes Angle as one
 * float, and Disconnect reads one float back into it, so the two calls must handle the same data
 * in the same order.
 */
using Core;

namespace TerrainNodes;

public sealed class AngleNode : NodeBase4
{
    private float minimumAngle;

    private float maximumAngle;

    private float defaultAngle;
    private float angle;

    // Constructors
    public AngleNode()
    {
        this.MinimumAngle = 0;
        // The range starts as 0 to 360. No setter enforces it, so Angle and DefaultAngle can still
        // fall outside these bounds.
        this.MaximumAngle = 360;
        this.DefaultAngle = 0;
    }

    public AngleNode(AngleNode source)
    {
        this.CopyFrom(source);
    }

    // Methods
    public override void Apply()
    {
        this.Angle = this.DefaultAngle;
    }

    public override void Connect(DataWriter writer)
    {
        writer.WriteSingle(this.Angle);
    }

    public override void Disconnect(DataReader reader)
    {
        this.Angle = reader.ReadSingle();
    }

    // Properties
    [DisplayName("MinimumAngle"), ConnectorName("minimum_angle")]
    public float MinimumAngle
    {
        get => this.minimumAngle;
        set => this.minimumAngle = value;
    }

    [DisplayName("MaximumAngle"), ConnectorName("maximum_angle")]
    public float MaximumAngle
    {
        get => this.maximumAngle;
        set => this.maximumAngle = value;
    }

    [DisplayName("DefaultAngle")]
    public float DefaultAngle
    {
        get => this.defaultAngle;
        set => this.defaultAngle = value;
    }

    [ConnectorName("angle"), CurveEditor]
    public float Angle
    {
        get => this.angle;
        set => this.angle = value;
    }
}

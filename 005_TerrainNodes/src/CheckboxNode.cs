/*
 * Holds a boolean flag with a separate default, in the same Apply/Connect/Disconnect pattern as
 * AngleNode. Apply copies DefaultChecked into Checked, Connect writes Checked as one boolean, and
 * Disconnect reads one boolean back into it.
 */
using Core;

namespace TerrainNodes;

public class CheckboxNode : NodeBase4
{
    private bool isChecked;
    private bool defaultChecked;

    // Constructors
    public CheckboxNode()
    {
        this.Checked = false;
        this.DefaultChecked = false;
    }

    public CheckboxNode(CheckboxNode source)
    {
        this.CopyFrom(source);
    }

    // Methods
    public override void Apply()
    {
        this.Checked = this.DefaultChecked;
    }

    public override void Connect(DataWriter writer)
    {
        writer.WriteBoolean(this.Checked);
    }

    public override void Disconnect(DataReader reader)
    {
        this.Checked = reader.ReadBoolean();
    }

    // Properties
    [CurveEditor]
    public bool Checked
    {
        get => this.isChecked;
        set => this.isChecked = value;
    }

    /// <summary>
    /// Connect and Disconnect carry only Checked, so this default stays local to the instance.
    /// </summary>
    [DisplayName("CheckedDefaultValue")]
    public bool DefaultChecked
    {
        get => this.defaultChecked;
        set => this.defaultChecked = value;
    }
}

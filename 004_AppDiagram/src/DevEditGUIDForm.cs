/*
 * Shows a GUID taken from a GuidHolder next to its hash, and lets the user type a replacement
 * whose hash is shown as they type. OK is enabled only while the new text parses as a GUID.
 * Clicking it parses the text again and passes the result to the holder's SetGuid.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace App.Diagram
{
    public sealed partial class DevEditGUIDForm : Form
    {
        readonly GuidHolder _guidHolder;

        public DevEditGUIDForm(GuidHolder guidHolder)
        {
            InitializeComponent();
            _guidHolder = guidHolder;
            TextBoxOldGUID.SelectedText = _guidHolder.Guid.ToString();
            TextBoxOldHash.Text = GuidHasher.GetHash(_guidHolder.Guid, 3, GuidHasher.HashFormat.Hex);
            ButtonOk.Enabled = false;
        }

        private void TextBoxNewGUID_TextChanged(object sender, EventArgs e)
        {
            ButtonOk.Enabled = false;
            TextBoxNewHash.Text = "";
            // Empty text skips parsing, which leaves the hash blank and OK disabled.
            if(TextBoxNewGUID.Text.Count() > 0)
            {
                try
                {
                    var _guid = Guid.Parse(TextBoxNewGUID.Text);
                    TextBoxNewHash.Text = GuidHasher.GetHash(_guid, 3, GuidHasher.HashFormat.Hex);
                    ButtonOk.Enabled = true;
                }
                catch (FormatException) { }
            }
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            // This parse follows a successful parse of the same text, because any edit re-runs the
            // change handler and disables OK until the text parses again.
            var guid = Guid.Parse(TextBoxNewGUID.Text);
            _guidHolder.SetGuid(guid);
        }
    }
}

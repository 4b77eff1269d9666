/*
 * Dialog that edits a group's name, comments and color, starting from a GroupItem's values. The
 * constructor copies those values into the properties, and ShowValues puts them into the controls.
 * When the form closes, ReadValues copies the controls back into the properties, so callers read
 * GroupName, GroupComments and GroupColor after the dialog returns. OK stays disabled while the
 * name box is empty.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace App.Diagram
{
    public sealed partial class GroupEditForm : Form
    {
        public enum GroupEditMode
        {
            Create,
            Edit
        }

        public GroupEditForm(GroupItem group, GroupEditMode mode)
        {
            InitializeComponent();
            GroupName = group.Name;
            GroupComments = group.Comments;
            GroupColor = group.Color;
            // The mode only chooses the window title; the fields are filled the same way for
            // Create and Edit.
            Text = mode == GroupEditMode.Create ? CursorResources.CreateGroupText : CursorResources.EditGroupSettings;
            ShowValues();
        }

        public Color GroupColor {
            get {
                return groupColor;
            }
            private set {
                groupColor = value;
            }
        }

        public string GroupName {
            get {
                return groupName;
            }
            private set {
                groupName = value;
            }
        }

        public string GroupComments {
            get {
                return groupComments;
            }
            private set {
                groupComments = value;
            }
        }

        private void ColorBox_Click(object sender, EventArgs e) {
            ColorDialog _colordialog = new ColorDialog();
            // Cancelling the color picker leaves both GroupColor and the swatch unchanged.
            if (_colordialog.ShowDialog() == DialogResult.OK) {
                GroupColor = _colordialog.Color;
                // The swatch's BackColor holds the chosen color, because ReadValues takes
                // GroupColor back from it on close.
                ColorBox.BackColor = GroupColor;
                ColorBox.Refresh();
            }
        }

        private void GroupEditForm_FormClosing(object sender, FormClosingEventArgs e) {
            // Runs for every close, including Cancel, so the properties always end up matching the
            // controls.
            ReadValues();
        }

        private void TextBoxGroupName_TextChanged(object sender, EventArgs e) {
            ButtonOk.Enabled = (TextBoxGroupName.Text.Length != 0);
        }

        private void ShowValues() {
            TextBoxGroupName.Text = GroupName;
            TextBoxGroupComments.Text = GroupComments;
            ColorBox.BackColor = GroupColor;
            // Set here as well as in the TextChanged handler, because an empty or unchanged name
            // raises no TextChanged and OK would keep its designer state.
            ButtonOk.Enabled = (TextBoxGroupName.Text.Length != 0);
            Refresh();
        }

        private void ReadValues() {
            GroupName = TextBoxGroupName.Text;
            GroupComments = TextBoxGroupComments.Text;
            GroupColor = ColorBox.BackColor;
        }

        private Color groupColor;

        private string groupName;

        private string groupComments;
    }
}

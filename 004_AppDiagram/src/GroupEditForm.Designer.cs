using System.Drawing;
using System.Windows.Forms;

namespace App.Diagram
{
    partial class GroupEditForm
    {
        private System.ComponentModel.IContainer components;
        private TextBox TextBoxGroupName;
        private TextBox TextBoxGroupComments;
        private Label LabelNodeComments;
        private Label LabelNodeName;
        private Label LabelNodeType;
        private Button ButtonCancel;
        private Button ButtonOk;
        private Button ColorBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.TextBoxGroupName = new TextBox();
            this.TextBoxGroupComments = new TextBox();
            this.LabelNodeComments = new Label();
            this.LabelNodeName = new Label();
            this.LabelNodeType = new Label();
            this.ButtonCancel = new Button();
            this.ButtonOk = new Button();
            this.ColorBox = new Button();
            this.SuspendLayout();
            //
            // TextBoxGroupName
            //
            this.TextBoxGroupName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.TextBoxGroupName.Location = new Point(128, 14);
            this.TextBoxGroupName.Name = "TextBoxGroupName";
            this.TextBoxGroupName.Size = new Size(254, 20);
            this.TextBoxGroupName.TabIndex = 1;
            this.TextBoxGroupName.TextChanged += new System.EventHandler(this.TextBoxGroupName_TextChanged);
            //
            // TextBoxGroupComments
            //
            this.TextBoxGroupComments.AcceptsReturn = true;
            this.TextBoxGroupComments.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.TextBoxGroupComments.Location = new Point(128, 80);
            this.TextBoxGroupComments.Multiline = true;
            this.TextBoxGroupComments.Name = "TextBoxGroupComments";
            this.TextBoxGroupComments.Size = new Size(254, 161);
            this.TextBoxGroupComments.TabIndex = 3;
            //
            // LabelNodeComments
            //
            this.LabelNodeComments.AutoSize = true;
            this.LabelNodeComments.Location = new Point(18, 87);
            this.LabelNodeComments.Name = "LabelNodeComments";
            this.LabelNodeComments.Size = new Size(90, 13);
            this.LabelNodeComments.TabIndex = 18;
            this.LabelNodeComments.Text = "Group comments:";
            //
            // LabelNodeName
            //
            this.LabelNodeName.AutoSize = true;
            this.LabelNodeName.Location = new Point(18, 17);
            this.LabelNodeName.Name = "LabelNodeName";
            this.LabelNodeName.Size = new Size(68, 13);
            this.LabelNodeName.TabIndex = 17;
            this.LabelNodeName.Text = "Group name:";
            //
            // LabelNodeType
            //
            this.LabelNodeType.AutoSize = true;
            this.LabelNodeType.Location = new Point(18, 50);
            this.LabelNodeType.Name = "LabelNodeType";
            this.LabelNodeType.Size = new Size(65, 13);
            this.LabelNodeType.TabIndex = 15;
            this.LabelNodeType.Text = "Group color:";
            //
            // ButtonCancel
            //
            this.ButtonCancel.Anchor = AnchorStyles.Bottom;
            this.ButtonCancel.DialogResult = DialogResult.Cancel;
            this.ButtonCancel.Location = new Point(204, 259);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new Size(75, 23);
            this.ButtonCancel.TabIndex = 5;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            //
            // ButtonOk
            //
            this.ButtonOk.Anchor = AnchorStyles.Bottom;
            this.ButtonOk.DialogResult = DialogResult.OK;
            this.ButtonOk.Location = new Point(107, 259);
            this.ButtonOk.Name = "ButtonOk";
            this.ButtonOk.Size = new Size(75, 23);
            this.ButtonOk.TabIndex = 4;
            this.ButtonOk.Text = "OK";
            this.ButtonOk.UseVisualStyleBackColor = true;
            //
            // ColorBox
            //
            this.ColorBox.BackColor = SystemColors.Control;
            this.ColorBox.FlatAppearance.BorderSize = 2;
            this.ColorBox.ForeColor = SystemColors.ControlText;
            this.ColorBox.Location = new Point(128, 41);
            this.ColorBox.Name = "ColorBox";
            this.ColorBox.Size = new Size(32, 30);
            this.ColorBox.TabIndex = 2;
            this.ColorBox.Tag = "Color";
            this.ColorBox.UseVisualStyleBackColor = false;
            this.ColorBox.Click += new System.EventHandler(this.ColorBox_Click);
            //
            // GroupEditForm
            //
            this.AcceptButton = this.ButtonOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.ButtonCancel;
            this.ClientSize = new Size(401, 297);
            this.Controls.Add(this.TextBoxGroupName);
            this.Controls.Add(this.ColorBox);
            this.Controls.Add(this.TextBoxGroupComments);
            this.Controls.Add(this.LabelNodeComments);
            this.Controls.Add(this.LabelNodeName);
            this.Controls.Add(this.LabelNodeType);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.ButtonOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(417, 336);
            this.Name = "GroupEditForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Edit group name color and comments";
            this.FormClosing += new FormClosingEventHandler(this.GroupEditForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

using System.Drawing;
using System.Windows.Forms;

namespace App.Diagram
{
    partial class NodeCommentsForm
    {
        private System.ComponentModel.IContainer components;
        private Button ButtonOk;
        private Button ButtonCancel;
        private Label LabelNodeType;
        private Label LabelTypeOfTheNode;
        private Label LabelNodeName;
        private TextBox TextBoxName;
        private TextBox TextBoxComment;
        private Label LabelNodeComments;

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
            this.ButtonOk = new Button();
            this.ButtonCancel = new Button();
            this.LabelNodeType = new Label();
            this.LabelTypeOfTheNode = new Label();
            this.LabelNodeName = new Label();
            this.TextBoxName = new TextBox();
            this.TextBoxComment = new TextBox();
            this.LabelNodeComments = new Label();
            this.SuspendLayout();
            //
            // ButtonOk
            //
            this.ButtonOk.Anchor = AnchorStyles.Bottom;
            this.ButtonOk.DialogResult = DialogResult.OK;
            this.ButtonOk.Location = new Point(46, 171);
            this.ButtonOk.Name = "ButtonOk";
            this.ButtonOk.Size = new Size(75, 23);
            this.ButtonOk.TabIndex = 2;
            this.ButtonOk.Text = "OK";
            this.ButtonOk.UseVisualStyleBackColor = true;
            //
            // ButtonCancel
            //
            this.ButtonCancel.Anchor = AnchorStyles.Bottom;
            this.ButtonCancel.DialogResult = DialogResult.Cancel;
            this.ButtonCancel.Location = new Point(143, 171);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new Size(75, 23);
            this.ButtonCancel.TabIndex = 3;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            //
            // LabelNodeType
            //
            this.LabelNodeType.Location = new Point(12, 16);
            this.LabelNodeType.Name = "LabelNodeType";
            this.LabelNodeType.Size = new Size(65, 15);
            this.LabelNodeType.TabIndex = 6;
            this.LabelNodeType.Text = "Type:";
            this.LabelNodeType.TextAlign = ContentAlignment.MiddleRight;
            //
            // LabelTypeOfTheNode
            //
            this.LabelTypeOfTheNode.Location = new Point(84, 17);
            this.LabelTypeOfTheNode.Name = "LabelTypeOfTheNode";
            this.LabelTypeOfTheNode.Size = new Size(100, 15);
            this.LabelTypeOfTheNode.TabIndex = 7;
            this.LabelTypeOfTheNode.Text = "-- defined by code --";
            //
            // LabelNodeName
            //
            this.LabelNodeName.Location = new Point(12, 42);
            this.LabelNodeName.Name = "LabelNodeName";
            this.LabelNodeName.Size = new Size(65, 15);
            this.LabelNodeName.TabIndex = 8;
            this.LabelNodeName.Text = "Name:";
            this.LabelNodeName.TextAlign = ContentAlignment.MiddleRight;
            //
            // TextBoxName
            //
            this.TextBoxName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.TextBoxName.Location = new Point(83, 40);
            this.TextBoxName.Name = "TextBoxName";
            this.TextBoxName.Size = new Size(169, 20);
            this.TextBoxName.TabIndex = 0;
            //
            // TextBoxComment
            //
            this.TextBoxComment.AcceptsReturn = true;
            this.TextBoxComment.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.TextBoxComment.Location = new Point(83, 68);
            this.TextBoxComment.Multiline = true;
            this.TextBoxComment.Name = "TextBoxComment";
            this.TextBoxComment.Size = new Size(169, 85);
            this.TextBoxComment.TabIndex = 1;
            //
            // LabelNodeComments
            //
            this.LabelNodeComments.Location = new Point(12, 70);
            this.LabelNodeComments.Name = "LabelNodeComments";
            this.LabelNodeComments.Size = new Size(65, 15);
            this.LabelNodeComments.TabIndex = 10;
            this.LabelNodeComments.Text = "Comment:";
            this.LabelNodeComments.TextAlign = ContentAlignment.MiddleRight;
            //
            // NodeCommentsForm
            //
            this.AcceptButton = this.ButtonOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.ButtonCancel;
            this.ClientSize = new Size(264, 206);
            this.Controls.Add(this.TextBoxName);
            this.Controls.Add(this.TextBoxComment);
            this.Controls.Add(this.LabelNodeComments);
            this.Controls.Add(this.LabelNodeName);
            this.Controls.Add(this.LabelTypeOfTheNode);
            this.Controls.Add(this.LabelNodeType);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.ButtonOk);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(280, 245);
            this.Name = "NodeCommentsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Node properties";
            this.FormClosing += new FormClosingEventHandler(this.NodeCommentsForm_FormClosing);
            this.Load += new System.EventHandler(this.NodeCommentsForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

using System.Drawing;
using System.Windows.Forms;

namespace App.Diagram
{
    partial class DevEditGUIDForm
    {
        private System.ComponentModel.IContainer components;
        private Label Label2;
        private TextBox TextBoxOldHash;
        private Label Label4;
        private TextBox TextBoxNewHash;
        private TextBox TextBoxOldGUID;
        private TextBox TextBoxNewGUID;
        private Label Label1;
        private Label Label3;
        private Button ButtonCancel;
        private Button ButtonOk;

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
            this.Label2 = new Label();
            this.TextBoxOldHash = new TextBox();
            this.Label4 = new Label();
            this.TextBoxNewHash = new TextBox();
            this.TextBoxOldGUID = new TextBox();
            this.TextBoxNewGUID = new TextBox();
            this.Label1 = new Label();
            this.Label3 = new Label();
            this.ButtonCancel = new Button();
            this.ButtonOk = new Button();
            this.SuspendLayout();
            //
            // Label2
            //
            this.Label2.Location = new Point(299, 27);
            this.Label2.Name = "Label2";
            this.Label2.Size = new Size(68, 13);
            this.Label2.TabIndex = 13;
            this.Label2.Text = "Hash:";
            this.Label2.TextAlign = ContentAlignment.MiddleRight;
            //
            // TextBoxOldHash
            //
            this.TextBoxOldHash.Location = new Point(373, 24);
            this.TextBoxOldHash.Name = "TextBoxOldHash";
            this.TextBoxOldHash.ReadOnly = true;
            this.TextBoxOldHash.Size = new Size(128, 20);
            this.TextBoxOldHash.TabIndex = 12;
            //
            // Label4
            //
            this.Label4.Location = new Point(299, 56);
            this.Label4.Name = "Label4";
            this.Label4.Size = new Size(68, 13);
            this.Label4.TabIndex = 15;
            this.Label4.Text = "Hash:";
            this.Label4.TextAlign = ContentAlignment.MiddleRight;
            //
            // TextBoxNewHash
            //
            this.TextBoxNewHash.Location = new Point(373, 53);
            this.TextBoxNewHash.Name = "TextBoxNewHash";
            this.TextBoxNewHash.ReadOnly = true;
            this.TextBoxNewHash.Size = new Size(128, 20);
            this.TextBoxNewHash.TabIndex = 14;
            //
            // TextBoxOldGUID
            //
            this.TextBoxOldGUID.Location = new Point(104, 24);
            this.TextBoxOldGUID.Name = "TextBoxOldGUID";
            this.TextBoxOldGUID.ReadOnly = true;
            this.TextBoxOldGUID.Size = new Size(211, 20);
            this.TextBoxOldGUID.TabIndex = 16;
            //
            // TextBoxNewGUID
            //
            this.TextBoxNewGUID.Location = new Point(104, 53);
            this.TextBoxNewGUID.Name = "TextBoxNewGUID";
            this.TextBoxNewGUID.Size = new Size(211, 20);
            this.TextBoxNewGUID.TabIndex = 17;
            this.TextBoxNewGUID.TextChanged += new System.EventHandler(this.TextBoxNewGUID_TextChanged);
            //
            // Label1
            //
            this.Label1.Location = new Point(30, 27);
            this.Label1.Name = "Label1";
            this.Label1.Size = new Size(68, 13);
            this.Label1.TabIndex = 18;
            this.Label1.Text = "Old GUID:";
            this.Label1.TextAlign = ContentAlignment.MiddleRight;
            //
            // Label3
            //
            this.Label3.Location = new Point(30, 56);
            this.Label3.Name = "Label3";
            this.Label3.Size = new Size(68, 13);
            this.Label3.TabIndex = 19;
            this.Label3.Text = "New GUID:";
            this.Label3.TextAlign = ContentAlignment.MiddleRight;
            //
            // ButtonCancel
            //
            this.ButtonCancel.Anchor = AnchorStyles.Bottom;
            this.ButtonCancel.DialogResult = DialogResult.Cancel;
            this.ButtonCancel.Location = new Point(279, 86);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new Size(75, 23);
            this.ButtonCancel.TabIndex = 21;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            //
            // ButtonOk
            //
            this.ButtonOk.Anchor = AnchorStyles.Bottom;
            this.ButtonOk.DialogResult = DialogResult.OK;
            this.ButtonOk.Enabled = false;
            this.ButtonOk.Location = new Point(182, 86);
            this.ButtonOk.Name = "ButtonOk";
            this.ButtonOk.Size = new Size(75, 23);
            this.ButtonOk.TabIndex = 20;
            this.ButtonOk.Text = "OK";
            this.ButtonOk.UseVisualStyleBackColor = true;
            this.ButtonOk.Click += new System.EventHandler(this.ButtonOk_Click);
            //
            // DevEditGUIDForm
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(524, 121);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.ButtonOk);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.TextBoxNewGUID);
            this.Controls.Add(this.TextBoxOldGUID);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.TextBoxNewHash);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.TextBoxOldHash);
            this.MaximumSize = new Size(540, 160);
            this.MinimumSize = new Size(540, 160);
            this.Name = "DevEditGUIDForm";
            this.Text = "DevEditGUIDForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

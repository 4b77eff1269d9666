using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace App.Diagram
{
	/// <summary>
	/// Edits a component model before it is applied: its name, the category it is listed under
	/// and its colour from the palette. The model changes only on OK; Revert (when allowed) shows
	/// the values it had when the form opened.
	/// </summary>
	public class ComponentModelEditForm : Form
	{
		public enum EditMode
		{
			Create,
			Edit
		}

		private readonly NodeModel component;

		private readonly TextBox nameBox = new TextBox { Left = 90, Top = 12, Width = 220 };

		private readonly ComboBox categoryBox = new ComboBox { Left = 90, Top = 42, Width = 220, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };

		private readonly FlowLayoutPanel swatches = new FlowLayoutPanel { Left = 90, Top = 72, Width = 220, Height = 52 };

		private Color color;

		/// <summary>
		/// In creation mode (Create) the category starts at categoryId; in edit mode at the
		/// model's own.
		/// </summary>
		public ComponentModelEditForm(NodeModel component, EditMode mode, IEnumerable<Link> categories, int categoryId, List<Color> palette, bool allowRevert)
		{
			this.component = component;
			Text = mode == EditMode.Create ? CursorResources.ComponentCreation : component.Name;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(324, 170);
			Controls.Add(new Label { Text = "Name", Left = 12, Top = 15, Width = 75 });
			Controls.Add(new Label { Text = "Category", Left = 12, Top = 45, Width = 75 });
			Controls.Add(new Label { Text = "Colour", Left = 12, Top = 75, Width = 75 });
			Controls.AddRange(new Control[] { nameBox, categoryBox, swatches });
			categoryBox.Items.AddRange(categories.ToArray());
			foreach (Color swatchColor in palette ?? new List<Color>())
			{
				Button swatch = new Button { BackColor = swatchColor, Width = 22, Height = 22, FlatStyle = FlatStyle.Flat };
				swatch.Click += delegate { ShowColor(swatchColor); };
				swatches.Controls.Add(swatch);
			}
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 154, Top = 134, Width = 75 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 235, Top = 134, Width = 75 };
			Button revert = new Button { Text = "Revert", Left = 12, Top = 134, Width = 75, Visible = allowRevert };
			revert.Click += delegate { ShowValues(component.Int32_1); };
			Controls.AddRange(new Control[] { ok, cancel, revert });
			AcceptButton = ok;
			CancelButton = cancel;
			ShowValues(mode == EditMode.Create ? categoryId : component.Int32_1);
			FormClosing += delegate
			{
				if (DialogResult == DialogResult.OK)
				{
					StoreValues();
				}
			};
		}

		private void ShowValues(int categoryId)
		{
			nameBox.Text = component.Name;
			categoryBox.SelectedItem = categoryBox.Items.Cast<Link>().FirstOrDefault(category => category.Id == categoryId);
			ShowColor(component.Color_0);
		}

		private void ShowColor(Color value)
		{
			color = value;
			swatches.BackColor = value;
		}

		private void StoreValues()
		{
			component.Name = nameBox.Text;
			// Its nodes' header shows the name too.
			component.GClass185_0.String_0 = nameBox.Text;
			if (categoryBox.SelectedItem is Link category)
			{
				component.Int32_1 = category.Id;
			}
			component.Color_0 = color;
		}
	}
}

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core;

namespace TerrainNodes
{
	/// <summary>
	/// The formula node's control in the node editor: its named inputs with their values, and its
	/// formulas, one an output, with the value each gives or the text of its error. The buttons and
	/// the name and formula boxes edit the node through FormulaNode, within the editor's edit.
	/// </summary>
	public sealed class FormulaEditor : UserControl
	{
		private readonly FormulaNode formula;

		private readonly ListBox inputs = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

		private readonly ListBox lines = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

		private readonly TextBox inputName = new TextBox { Dock = DockStyle.Top };

		private readonly TextBox outputName = new TextBox { Dock = DockStyle.Top };

		private readonly TextBox text = new TextBox { Dock = DockStyle.Top };

		public FormulaEditor(FormulaNode formula)
		{
			this.formula = formula;
			Panel inputPanel = new Panel { Dock = DockStyle.Top, Height = 140 };
			inputPanel.Controls.Add(inputs);
			inputPanel.Controls.Add(inputName);
			// Ten inputs and ten outputs at most: their connector ids run 8001 to 8010 and 8011 to 8020.
			inputPanel.Controls.Add(Buttons(("Add input", () => { if (formula.InputCount < 10) formula.AddEntry(); })));
			Panel linePanel = new Panel { Dock = DockStyle.Fill };
			linePanel.Controls.Add(lines);
			linePanel.Controls.Add(text);
			linePanel.Controls.Add(outputName);
			linePanel.Controls.Add(Buttons(
				("Add formula", () => { if (formula.OutputCount < 10) formula.AppendEntry(); }),
				("Move down", () => { if (lines.SelectedIndex >= 0 && lines.SelectedIndex < lines.Items.Count - 1) formula.ShiftEntry(lines.SelectedIndex); }),
				("Remove", () => { if (lines.SelectedIndex >= 0) formula.RemoveEntry(lines.SelectedIndex); })));
			Controls.Add(linePanel);
			Controls.Add(inputPanel);
			inputs.SelectedIndexChanged += (sender, e) => inputName.Text = inputs.SelectedIndex < 0 ? "" : formula.GetInputName(inputs.SelectedIndex);
			lines.SelectedIndexChanged += (sender, e) => ShowLine();
			inputName.Leave += (sender, e) => RenameInput();
			outputName.Leave += (sender, e) => RenameOutput();
			text.Leave += (sender, e) => SetFormula();
			inputName.KeyDown += (sender, e) => OnEnter(e, RenameInput);
			outputName.KeyDown += (sender, e) => OnEnter(e, RenameOutput);
			text.KeyDown += (sender, e) => OnEnter(e, SetFormula);
			// Enter takes the name or formula typed rather than closing the editor.
			foreach (TextBox box in new[] { inputName, outputName, text })
			{
				box.PreviewKeyDown += (sender, e) => e.IsInputKey |= e.KeyCode == Keys.Enter;
			}
			formula.Changed += node => BeginInvokeReload();
			Reload();
		}

		/// <summary>
		/// What the list shows for formula i: "name = formula: value", or the error instead of the
		/// value.
		/// </summary>
		public string DescribeLine(int index)
		{
			string line = formula.GetOutputName(index) + " = " + Items[index] + ": ";
			ExpressionFunctions evaluator = new ExpressionFunctions();
			for (int i = 0; i < formula.InputCount; i++)
			{
				evaluator.AddConstant(formula.GetInputName(i), formula.GetConnectorValue(i) ?? 0f);
			}
			try
			{
				return line + evaluator.Evaluate(Items[index]);
			}
			catch (FormulaException error)
			{
				return line + new ErrorMessageResolver().FormatMessage(error);
			}
		}

		public void Reload()
		{
			int input = inputs.SelectedIndex;
			int line = lines.SelectedIndex;
			inputs.Items.Clear();
			lines.Items.Clear();
			for (int i = 0; i < formula.InputCount; i++)
			{
				inputs.Items.Add(formula.GetInputName(i) + " = " + (formula.GetConnectorValue(i) ?? 0f));
			}
			for (int i = 0; i < formula.OutputCount && i < Items.Count; i++)
			{
				lines.Items.Add(DescribeLine(i));
			}
			inputs.SelectedIndex = Math.Min(input, inputs.Items.Count - 1);
			lines.SelectedIndex = Math.Min(line, lines.Items.Count - 1);
		}

		private System.Collections.Generic.List<string> Items => ((StringListData)formula.Node.NodeData).Items;

		private Control Buttons(params (string Text, Action Click)[] buttons)
		{
			FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
			foreach ((string label, Action click) in buttons)
			{
				Button button = new Button { Text = label, AutoSize = true };
				button.Click += (sender, e) => Run(click);
				panel.Controls.Add(button);
			}
			return panel;
		}

		private void ShowLine()
		{
			bool selected = lines.SelectedIndex >= 0;
			outputName.Text = selected ? formula.GetOutputName(lines.SelectedIndex) : "";
			text.Text = selected ? Items[lines.SelectedIndex] : "";
		}

		private void RenameInput()
		{
			int index = inputs.SelectedIndex;
			if (index >= 0 && inputName.Text != "" && inputName.Text != formula.GetInputName(index))
			{
				Run(() => formula.ReplaceInput(index, formula.GetInputName(index), inputName.Text));
			}
		}

		private void RenameOutput()
		{
			int index = lines.SelectedIndex;
			if (index >= 0 && outputName.Text != "" && outputName.Text != formula.GetOutputName(index))
			{
				Run(() => formula.ReplaceOutput(index, formula.GetOutputName(index), outputName.Text));
			}
		}

		/// <summary>
		/// A formula's text is a change of the node's settings, made as the other settings are.
		/// </summary>
		private void SetFormula()
		{
			int index = lines.SelectedIndex;
			if (index >= 0 && text.Text != Items[index])
			{
				StringListData settings = new StringListData();
				settings.CopyFrom(formula.Node.NodeData);
				settings.Items[index] = text.Text;
				Run(() => formula.OnParameterChanged(settings));
			}
		}

		private void Run(Action edit)
		{
			edit();
			Reload();
		}

		private static void OnEnter(KeyEventArgs e, Action action)
		{
			if (e.KeyCode == Keys.Enter)
			{
				action();
				e.SuppressKeyPress = true;
			}
		}

		private void BeginInvokeReload()
		{
			if (IsHandleCreated && !IsDisposed)
			{
				BeginInvoke(new Action(Reload));
			}
		}
	}
}

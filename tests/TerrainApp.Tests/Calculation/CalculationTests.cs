using System.Collections.Generic;
using System.Linq;
using App.Diagram;
using Core;
using TerrainNodes;
using NodeBase = TerrainNodes.NodeBase;
using NodeState = TerrainNodes.NodeState;
using NodeAssembly.Data.Nodes;
using Xunit;

namespace TerrainApp.Tests.Calculation
{
	/// <summary>
	/// The calculation nodes, as the start registers them and the main window's scheduler computes
	/// them through the engine's stand-in.
	/// </summary>
	public class CalculationTests : NodeJobs
	{
		private void SetFormulas(NodeBase formula, params string[] lines)
		{
			Edit<StringListData>(formula, settings => settings.Items = lines.ToList());
		}

		private NodeBase Constant(float value)
		{
			NodeBase constant = Drop(NodeModelId.Constant);
			Edit<ConstantValue>(constant, settings => settings.Value = value);
			return constant;
		}

		private static List<string> Lines(NodeBase formula) => ((StringListData)formula.NodeData).Items;

		[Fact]
		public void FormulaComputesFromConstantParameterAndGridSizeWhenTheyChange()
		{
			// Each node type of the palette computes on its own without failing; those that can't (an
			// empty formula, a grid size without a grid, an empty file name) wait instead of running again.
			Assert.Equal(9, DropAll("Calculation").Length);
			Compute();
			Assert.False(app.Scheduler.HasWorkToDo());
			NodeBase constant = Constant(2f);
			NodeBase parameter = Drop(NodeModelId.Parameter);
			NodeBase perlin = Drop(NodeModelId.PerlinNoiseGenerator);
			NodeBase size = Drop(NodeModelId.GridSize);
			NodeBase formula = Drop(NodeModelId.Formula);
			FormulaNode node = (FormulaNode)Controller(formula);
			Edit(formula, () =>
			{
				node.AddEntry();
				node.AddEntry();
				node.ReplaceInput(0, "Input 1", "c");
				node.ReplaceInput(1, "Input 2", "p");
				node.ReplaceInput(2, "Input 3", "w");
			});
			SetFormulas(formula, "c + p * w");
			Wire(constant, ConnectorId.OutputFloatValue0, formula, ConnectorId.InputFloatValue0);
			Wire(parameter, ConnectorId.OutputFloatValue0, formula, ConnectorId.InputFloatValue1);
			Wire(perlin, ConnectorId.PrimaryOutputTerrain, size, ConnectorId.GenericFirstInput);
			Wire(size, ConnectorId.GridWidthInVertices, formula, ConnectorId.InputFloatValue2);
			Compute();
			Assert.Equal(new object[] { 1024f, 1024f, 1f, 1023f, 1023f }, new[] { 7078, 7079, 7080, 7081, 7082 }.Select(id => size.GetValue(id)));
			Assert.Equal(2f, formula.GetValue(8011));
			Edit<NumericRange>(parameter, settings => settings.Value = 3f);
			Compute();
			Assert.Equal(3074f, formula.GetValue(8011));
			History.Undo();
			Compute();
			Assert.Equal(2f, formula.GetValue(8011));
			History.Redo();
			Compute();
			Assert.Equal(3074f, formula.GetValue(8011));
			Board opened = SaveAndOpen();
			NodeBase loaded = opened.Regions.Cast<NodeBase>().Last(n => n.Model.Int32_0 == (int)NodeModelId.Formula);
			Assert.Equal(new[] { "c + p * w" }, Lines(loaded));
			Assert.Equal(new[] { "c", "Output 1", "p", "w" }, loaded.Connectors.Select(c => c.Name).OrderBy(n => n));
			Assert.Equal(3f, ((NumericRange)opened.Regions.Cast<NodeBase>().Last(n => n.Model.Int32_0 == (int)NodeModelId.Parameter).NodeData).Value);
		}

		/// <summary>
		/// Every error of the formula language takes the node's one path (FormulaTests has each).
		/// </summary>
		[Fact]
		public void FormulaWithAnErrorShowsItAndDoesNotCompute()
		{
			NodeBase formula = Drop(NodeModelId.Formula);
			NodeBase plus = Drop(NodeModelId.PlusOperator);
			Wire(Constant(1f), ConnectorId.OutputFloatValue0, formula, ConnectorId.InputFloatValue0);
			Wire(formula, ConnectorId.OutputFloatValue0, plus, ConnectorId.InputFloatValue0);
			SetFormulas(formula, "Foo(1)");
			Compute();
			Assert.Null(formula.GetValue(8011));
			Assert.NotEqual(NodeState.Changed, formula.State);
			// The node after it waits too, rather than computing with 0, until the formula is mended.
			Assert.Equal(NodeState.Invalid, plus.State);
			Assert.Null(plus.GetValue(8011));
			Assert.Equal("Output 1 = Foo(1): Syntax error: Foo(1)", ((FormulaEditor)Editor(formula)).DescribeLine(0));
			SetFormulas(formula, "Input 1 + 1");
			Compute();
			Assert.Equal(2f, plus.GetValue(8011));
		}

		[Fact]
		public void AWireAddedOrMovedRecomputesTheNode()
		{
			NodeBase three = Constant(3f);
			NodeBase four = Constant(4f);
			NodeBase plus = Drop(NodeModelId.PlusOperator);
			Compute();
			Wire(three, ConnectorId.OutputFloatValue0, plus, ConnectorId.InputFloatValue0);
			Wire(four, ConnectorId.OutputFloatValue0, plus, ConnectorId.InputFloatValue1);
			Compute();
			Assert.Equal(7f, plus.GetValue(8011));
			// Its output dragged onto the plus's first input: the wire from the 3 moves to the 5.
			app.Controller.ConnectPorts(new SlotPair(new Slot(Constant(5f), 8011), new Slot(plus, 8001)), new SlotPair(new Slot(three, 8011), new Slot(plus, 8001)));
			Compute();
			Assert.Equal(9f, plus.GetValue(8011));
		}

		[Fact]
		public void FormulaLinesAreAddedShiftedRenamedAndRemovedAsOneUndoStep()
		{
			NodeBase formula = Drop(NodeModelId.Formula);
			NodeBase plus = Drop(NodeModelId.PlusOperator);
			FormulaNode node = (FormulaNode)Controller(formula);
			SetFormulas(formula, "1");
			Wire(formula, ConnectorId.OutputFloatValue0, plus, ConnectorId.InputFloatValue0);
			Edit(formula, () =>
			{
				node.AppendEntry();
				node.AppendEntry();
				node.ReplaceOutput(0, "Output 1", "one");
				node.ShiftEntry(0);
				node.RemoveEntry(2);
			});
			Assert.Equal(new[] { "", "1" }, Lines(formula));
			Assert.Equal(new[] { "Output 2", "one" }, new[] { node.GetOutputName(0), node.GetOutputName(1) });
			Assert.Equal(8012, plus.FindFirstLink(8001).Index);
			History.Undo();
			Assert.Equal(new[] { "1" }, Lines(formula));
			Assert.Equal(new[] { 8011 }, formula.Connectors.Where(c => c.Kind == ElementKind.Output).Select(c => c.Id));
			Assert.Equal("Output 1", node.GetOutputName(0));
			Assert.Equal(8011, plus.FindFirstLink(8001).Index);
			History.Redo();
			Assert.Equal(new[] { "", "1" }, Lines(formula));
			Assert.Equal(8012, plus.FindFirstLink(8001).Index);
			// An edit taken back leaves nothing to undo.
			Controller(formula).BeginEdit();
			node.AppendEntry();
			Controller(formula).CancelEdit();
			Assert.Equal(2, Lines(formula).Count);
			Assert.Equal(2, node.OutputCount);
		}

		[Theory]
		[InlineData(NodeModelId.PlusOperator, 5e12f, 1f, 1e12f)]
		[InlineData(NodeModelId.MinusOperator, 2f, 5f, -3f)]
		[InlineData(NodeModelId.MultiplyOperator, -1e12f, 10f, -1e12f)]
		[InlineData(NodeModelId.DivideOperator, 1f, 0f, 1e12f)]
		[InlineData(NodeModelId.DivideOperator, 0f, 0f, 0f)]
		[InlineData(NodeModelId.MinusOperator, 2f, float.NaN, 2f)]
		public void OperatorsClampTheirResult(NodeModelId type, float a, float b, float expected)
		{
			NodeBase node = Drop(type);
			Wire(Constant(a), ConnectorId.OutputFloatValue0, node, ConnectorId.InputFloatValue0);
			// An unlinked input counts as 0.
			if (!float.IsNaN(b))
			{
				Wire(Constant(b), ConnectorId.OutputFloatValue0, node, ConnectorId.InputFloatValue1);
			}
			Compute();
			Assert.Equal(expected, node.GetValue(8011));
		}

		[Fact]
		public void FileNameNodeGivesAnExportItsFileName()
		{
			NodeBase fileName = Drop(NodeModelId.FileName);
			NodeBase export = Drop(NodeModelId.ExportTerrain);
			Wire(fileName, ConnectorId.PrimaryOutputFileName, export, ConnectorId.FileName);
			List<FileNameChangedCommand> notices = new List<FileNameChangedCommand>();
			System.Action<Core.ICommand> listen = command => { if (command is FileNameChangedCommand notice) notices.Add(notice); };
			ServiceLocator.Resolve<IMessageBus>().CommandPublished += listen;
			Edit<FileSettings>(fileName, settings => settings.FileName = "terrain.raw");
			Compute();
			ServiceLocator.Resolve<IMessageBus>().CommandPublished -= listen;
			Assert.Equal("terrain.raw", fileName.GetValue(13001));
			Assert.Equal(NodeState.Changed, fileName.State);
			Assert.Equal("terrain.raw", notices.Last().SecondaryLabel);
			Assert.Equal("terrain.raw", ((ExportJobBase)Controller(export)).ResolveOutputPath((IFileSettings)export.NodeData));
		}
	}
}

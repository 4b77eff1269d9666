using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using App.Diagram;
using Core;
using NodeAssembly.Data.Nodes;
using ns1;
using TerrainNodes;
using Xunit;
using NodeBase = TerrainNodes.NodeBase;
using NodeState = TerrainNodes.NodeState;

namespace TerrainApp.Tests.Masks
{
	/// <summary>
	/// The terrain and mask transform nodes, wired to generators as on the canvas and computed by
	/// the main window's scheduler through the engine's stand-in.
	/// </summary>
	public class TransformTests : NodeJobs
	{
		private NodeBase[] DropFedBy(string category, int count, NodeBase source, ConnectorId output, ConnectorId input)
		{
			NodeBase[] nodes = DropAll(category);
			Assert.Equal(count, nodes.Length);
			foreach (NodeBase node in nodes)
			{
				Wire(source, output, node, input);
				// The warps' other grid inputs (their displacements) are fed the same.
				foreach (ConnectorModel other in node.InputConnectors.Where(connector => connector.Channel == node.GetConnector((int)input).Channel && !node.ContainsLinks(connector.Id)).ToList())
				{
					Wire(source, output, node, (ConnectorId)other.Id);
				}
			}
			return nodes;
		}

		[Fact]
		public void TransformNodesComputeFromTheirGeneratorAndAreEditedUndoneAndSaved()
		{
			NodeBase[] terrains = DropFedBy("Terrain transformation", 13, Drop(NodeModelId.PerlinNoiseGenerator), ConnectorId.PrimaryOutputTerrain, ConnectorId.PrimaryInputTerrain);
			NodeBase[] masks = DropFedBy("Mask transformation", 16, Drop(NodeModelId.DiskGenerator), ConnectorId.PrimaryOutputMask, ConnectorId.PrimaryInputMask);
			Compute();
			Assert.All(terrains.Concat(masks), node => Assert.Equal(NodeState.Changed, node.State));
			Assert.All(terrains, node => Assert.Contains("Terrain: ", node.Tooltip));
			Assert.All(masks, node => Assert.Contains("Mask: ", node.Tooltip));
			// Crop keeps 50 % of each side by default.
			Assert.Equal(2, terrains.Concat(masks).Count(node => node.Tooltip.Contains(": 512 x 512")));
			NodeBase resize = terrains.Single(node => node.NodeData is GridNode);
			Edit<GridNode>(resize, settings => settings.Width = 256);
			Compute();
			Assert.Contains("Terrain: 256 x 256", resize.Tooltip);
			History.Undo();
			Compute();
			Assert.Contains("Terrain: 1024 x 1024", resize.Tooltip);
			History.Redo();
			// The height curve's edit is one step too: its changed span of samples with the settings.
			NodeBase curve = terrains.Single(node => node.NodeData is HistogramNode2);
			Edit<HistogramNode2>(curve, settings => ((FloatSeries)settings.Curve.Data).Values[500] = 0.25f);
			Compute();
			Assert.Equal(NodeState.Changed, curve.State);
			Assert.Equal(0.25f, ((FloatSeries)((HistogramNode2)curve.NodeData).Curve.Data).Values[500]);
			History.Undo();
			Assert.Equal(500 / 999f, ((FloatSeries)((HistogramNode2)curve.NodeData).Curve.Data).Values[500]);
			Board opened = SaveAndOpen();
			Assert.Equal(31, opened.Regions.Count);
			Assert.Equal(256, opened.Regions.Select(node => ((NodeBase)node).NodeData).OfType<GridNode>().Single(settings => settings.Width != 1024).Width);
		}

		[Fact]
		public void AHeightCurveIsSetAndTurnedIntoPointsAndSamplesInItsEditorEachOneUndoStep()
		{
			NodeBase node = DropFed(NodeModelId.HeightTransformation);
			Compute();
			Func<string> curve = () => new CurvePointsConverter().ConvertToInvariantString(((HistogramNode2)node.NodeData).Curve);
			List<string> states = new List<string> { curve() };
			Controller(node).BeginEdit();
			using (Control editor = Shown(node))
			{
				Find<NumericUpDown>(editor, "Points").Value = 5;
				Find<Button>(editor, "To points").PerformClick();
				Assert.Equal(NodeState.Outdated, node.State);
				states.Add(curve());
				Find<Button>(editor, "To sampled curve").PerformClick();
				states.Add(curve());
				object settings = editor.Controls[0].Controls.OfType<PropertyGrid>().Single().SelectedObject;
				PropertyDescriptor property = TypeDescriptor.GetProperties(settings)["Curve"];
				property.SetValue(settings, property.Converter.ConvertFromInvariantString("0: 0; 0.5: 0.8; 1: 1"));
				Controller(node).OnParameterChanged((IGraphNode)settings);
			}
			Controller(node).EndEdit();
			states.Add(curve());
			Assert.Equal(new[] { "1000 samples", "0: 0; 0.25: 0.2502503; 0.75: 0.7507508; 1: 1", "1000 samples", "0: 0; 0.5: 0.8; 1: 1" }, states);
			for (int i = states.Count - 1; i > 0; i--)
			{
				Compute();
				History.Undo();
				Assert.Equal(NodeState.Outdated, node.State);
				Assert.Equal(states[i - 1], curve());
			}
		}

		[Fact]
		public void ACurveLineOfFewerThanTwoPointsIsRefused()
		{
			PropertyDescriptor property = TypeDescriptor.GetProperties(DropFed(NodeModelId.ValueMaskTransformation).NodeData)["Curve"];
			Assert.Throws<FormatException>(() => property.Converter.ConvertFromInvariantString("0.5: 0.5"));
		}

		// A new size is kept within the grid bounds (16 to 8192 cells); the height follows the width.
		[Theory]
		[InlineData(10000, "Mask: 8192 x 8192")]
		[InlineData(4, "Mask: 16 x 16")]
		public void ANewSizeIsKeptWithinTheGridBounds(int width, string size)
		{
			NodeBase resize = Drop(NodeModelId.ChangeMaskSize);
			Wire(Drop(NodeModelId.DiskGenerator), ConnectorId.PrimaryOutputMask, resize, ConnectorId.PrimaryInputMask);
			Edit<GridNode>(resize, settings => settings.Width = width);
			Compute();
			Assert.Contains(size, resize.Tooltip);
		}

		// A terrain transform takes the height limits and the terrain's connectors, not the mask's.
		[Fact]
		public void ATerrainTransformTakesTheHeightLimitsAndTheTerrainConnectors()
		{
			NodeBase range = DropFed(NodeModelId.SetMinMaxHeight);
			Edit<HeightClampNode>(range, settings => settings.MinHeight = 50f);
			Assert.Equal(50f, ((HeightRangeNode)Controller(range)).MinHeight);
			NodeBase crop = DropFed(NodeModelId.CropTerrain);
			NodeBase width = Drop(NodeModelId.Constant);
			Edit<ConstantValue>(width, settings => settings.Value = 25f);
			Wire(width, ConnectorId.OutputFloatValue0, crop, ConnectorId.TerrainWidth);
			Compute();
			Assert.Contains("Terrain: 256 x 512", crop.Tooltip);
		}

		// The transform maps the input's cells about its centre onto the output's: scaled, then
		// moved by half the grid a unit of translation.
		[Fact]
		public void TheTransformScalesAboutTheCentreAndTranslatesByHalfGrids()
		{
			NodeBase transform = DropFedBy("Terrain transformation", 13, Drop(NodeModelId.PerlinNoiseGenerator), ConnectorId.PrimaryOutputTerrain, ConnectorId.PrimaryInputTerrain).Single(node => node.NodeData is ValueCurveNode);
			Compute();
			Edit<ValueCurveNode>(transform, settings =>
			{
				settings.ScaleX = 2f;
				settings.OffsetX = 0.5f;
			});
			GridTransform t = ((TransformNode)Controller(transform)).BuildTransformMatrix();
			Point2 Apply(float x, float y) => new Point2(t.M11 * x + t.M12 * y + t.M31, t.M21 * x + t.M22 * y + t.M32);
			Assert.Equal(new Point2(767.5f, 511.5f), Apply(511.5f, 511.5f));
			Assert.Equal(new Point2(-255.5f, 0f), Apply(0f, 0f));
		}
	}
}

using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using App.Diagram;
using GridNative;
using NodeAssembly.Data.Nodes;
using TerrainNodes;
using NodeBase = TerrainNodes.NodeBase;
using NodeState = TerrainNodes.NodeState;
using Xunit;

namespace TerrainApp.Tests.ColorNodes
{
	/// <summary>
	/// The colour nodes as the start registers them: dropped from the palette, wired to a terrain,
	/// computed by the scheduler through the engine's stand-in, edited in the node editor, undone
	/// and redone, saved and opened.
	/// </summary>
	public class ColorNodeTests : NodeJobs
	{
		private static GridHandle Grid(NodeBase node, ConnectorId output) => (GridHandle)node.GetValue((int)output);

		/// <summary>
		/// An edit in the node editor: the property grid sets a setting as its text, through the
		/// setting's converter, and the node takes it; OK makes it one step.
		/// </summary>
		private void Edit(NodeBase node, string setting, string text)
		{
			object settings = Editor(node).Controls.OfType<PropertyGrid>().Single().SelectedObject;
			PropertyDescriptor property = TypeDescriptor.GetProperties(settings)[setting];
			Edit(node, () =>
			{
				property.SetValue(settings, property.Converter.ConvertFromInvariantString(text));
				Controller(node).OnParameterChanged((IGraphNode)settings);
			});
		}

		[Fact]
		public void ColourNodesWiredToATerrainAreComputedEditedUndoneAndSaved()
		{
			Assert.Equal(10, Category("Color").Count);
			NodeBase terrain = Drop(NodeModelId.PerlinNoiseGenerator);
			NodeBase ramp = Drop(NodeModelId.CreateColorRamp);
			NodeBase applyRamp = Drop(NodeModelId.ApplyColorRamp);
			Wire(terrain, ConnectorId.PrimaryOutputTerrain, applyRamp, ConnectorId.PrimaryInputTerrain);
			Wire(ramp, ConnectorId.PrimaryOutputColorRamp, applyRamp, ConnectorId.PrimaryInputColorRamp);
			NodeBase constant = Drop(NodeModelId.ConstantColorMap);
			NodeBase applyMap = Drop(NodeModelId.ApplyColorMap);
			Wire(terrain, ConnectorId.PrimaryOutputTerrain, applyMap, ConnectorId.PrimaryInputTerrain);
			Wire(constant, ConnectorId.PrimaryOutputColorMap, applyMap, ConnectorId.PrimaryInputColorMap);
			NodeBase extract = Drop(NodeModelId.ExtractColorMap);
			Wire(applyMap, ConnectorId.PrimaryOutputTerrain, extract, ConnectorId.PrimaryInputTerrain);
			NodeBase fromRamp = Drop(NodeModelId.ColorMapFromColorRamp);
			Wire(applyRamp, ConnectorId.PrimaryOutputTerrain, fromRamp, ConnectorId.PrimaryInputTerrain);
			NodeBase normal = Drop(NodeModelId.CreateNormalMapFromTerrain);
			Wire(terrain, ConnectorId.PrimaryOutputTerrain, normal, ConnectorId.PrimaryInputTerrain);
			NodeBase split = Drop(NodeModelId.SplitColorMapIntoRGB);
			Wire(extract, ConnectorId.PrimaryOutputColorMap, split, ConnectorId.PrimaryInputColorMap);
			NodeBase rgb = Drop(NodeModelId.ColorMapFromRGB);
			Wire(split, ConnectorId.PrimaryOutputMask, rgb, ConnectorId.PrimaryInputMask);
			Wire(split, ConnectorId.SecondaryOutputMask, rgb, ConnectorId.SecondaryInputMask);
			Wire(split, ConnectorId.TertiaryOutputMask, rgb, ConnectorId.TertiaryInputMask);
			NodeBase blend = Drop(NodeModelId.AlphaBlendColorMapUsingMask);
			Wire(fromRamp, ConnectorId.PrimaryOutputColorMap, blend, ConnectorId.PrimaryInputColorMap);
			Wire(rgb, ConnectorId.PrimaryOutputColorMap, blend, ConnectorId.SecondaryInputColorMap);
			Wire(split, ConnectorId.PrimaryOutputMask, blend, ConnectorId.PrimaryInputMask);
			Compute();
			Assert.All(Document.Regions, node => Assert.Equal(NodeState.Changed, ((NodeBase)node).State));
			// The terrains carry the ramp and the map they were given; the extracted map is that map.
			Assert.Equal(ramp.GetValue((int)ConnectorId.PrimaryOutputColorRamp), GridOperations.GetGridColorRamp(Grid(applyRamp, ConnectorId.PrimaryOutputTerrain)));
			GridHandle map = Grid(constant, ConnectorId.PrimaryOutputColorMap);
			Assert.Equal(map, GridOperations.GetGridColorMap(Grid(applyMap, ConnectorId.PrimaryOutputTerrain)));
			Assert.Equal(map, Grid(extract, ConnectorId.PrimaryOutputColorMap));
			Assert.Contains("Vector map: 1024 x 1024", normal.Tooltip);
			Assert.Contains("Color map: 1024 x 1024", constant.Tooltip);
			// The constant map's size and colour are edited; the edit is one undoable step.
			Edit(constant, "Column", "512");
			Edit(constant, "Color", "#FF0000");
			Compute();
			Assert.Contains("Color map: 512 x 1024", rgb.Tooltip);
			History.Undo();
			History.Undo();
			Compute();
			Assert.Contains("Color map: 1024 x 1024", rgb.Tooltip);
			History.Redo();
			History.Redo();
			Compute();
			Assert.Contains("Color map: 512 x 1024", constant.Tooltip);
			Board opened = SaveAndOpen();
			ColorSettings saved = opened.Regions.Select(node => ((NodeBase)node).NodeData).OfType<ColorSettings>().Single();
			Assert.Equal(512, saved.Column);
			Assert.Equal("#FF0000", ColorValueConverter.ToText(saved.Color));
			Assert.Equal(11, opened.Regions.Count);
		}

		[Fact]
		public void RampEditedStopByStopInTheNodeEditorIsUndoneRedoneAndSaved()
		{
			NodeBase terrain = Drop(NodeModelId.PerlinNoiseGenerator);
			NodeBase ramp = Drop(NodeModelId.CreateColorRamp);
			NodeBase applyRamp = Drop(NodeModelId.ApplyColorRamp);
			Wire(terrain, ConnectorId.PrimaryOutputTerrain, applyRamp, ConnectorId.PrimaryInputTerrain);
			Wire(ramp, ConnectorId.PrimaryOutputColorRamp, applyRamp, ConnectorId.PrimaryInputColorRamp);
			ColorRamp settings = (ColorRamp)ramp.NodeData;
			Assert.Equal("0 0..5000 0: #808080; 1: #FFFFFF", ColorRampTests.Text(settings));
			string[][] edits =
			{
				new[] { "Stops", "0: #808080; 0.5: red; 1: #FFFFFF", "0 0..5000 0: #808080; 0.5: #FF0000; 1: #FFFFFF" },
				new[] { "MinValue", "-200", "0 -200..5000 0: #808080; 0.5: #FF0000; 1: #FFFFFF" },
				new[] { "Interpolation", "Smooth", "1 -200..5000 0: #808080; 0.5: #FF0000; 1: #FFFFFF" },
				new[] { "Stops", "0: #808080; 1: #FFFFFF", "1 -200..5000 0: #808080; 1: #FFFFFF" },
			};
			string before = ColorRampTests.Text(settings);
			foreach (string[] edit in edits)
			{
				Edit(ramp, edit[0], edit[1]);
				Assert.Equal(edit[2], ColorRampTests.Text(settings));
				History.Undo();
				Assert.Equal(before, ColorRampTests.Text(settings));
				History.Redo();
				Assert.Equal(edit[2], ColorRampTests.Text(settings));
				before = edit[2];
				// The ramp is built again and the terrain it is applied to takes it.
				Compute();
				Assert.Equal(ramp.GetValue((int)ConnectorId.PrimaryOutputColorRamp), GridOperations.GetGridColorRamp(Grid(applyRamp, ConnectorId.PrimaryOutputTerrain)));
			}
			Board opened = SaveAndOpen();
			Assert.Equal(before, ColorRampTests.Text(opened.Regions.Select(node => ((NodeBase)node).NodeData).OfType<ColorRamp>().Single()));
		}
	}
}

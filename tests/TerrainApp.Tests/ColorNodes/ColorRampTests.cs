using System.Collections.Generic;
using System.Linq;
using App.Diagram;
using Core;
using ns1;
using NodeAssembly.Data.Nodes;
using TerrainNodes;
using NodeBase = TerrainNodes.NodeBase;
using NodeState = TerrainNodes.NodeState;
using Xunit;

namespace TerrainApp.Tests.ColorNodes
{
	/// <summary>
	/// The rules the colour nodes' jobs rest on: the ramp's commands and their undo, its limits,
	/// stop order and interpolation, colour conversions, the batch command's undo and when a
	/// node can't be computed.
	/// </summary>
	public class ColorRampTests : NodeJobs
	{
		internal static string Text(ColorRamp ramp)
		{
			return (int)ramp.Interpolation + " " + ramp.MinValue + ".." + ramp.MaxValue + " " + new ColorStopsConverter().ConvertToInvariantString(ramp.Stops);
		}

		[Fact]
		public void EachRampEditIsOneStepUndoneAndRedoneInTurn()
		{
			ColorRampNode controller = (ColorRampNode)Controller(Drop(NodeModelId.CreateColorRamp));
			ClearValue red = new ClearValue("#FF0000"), blue = new ClearValue("#0000FF");
			ColorRamp replacement = new ColorRamp();
			replacement.Stops.Add(0.75f, blue);
			List<string> states = new List<string> { Text(controller.Ramp) };
			foreach (System.Action edit in new System.Action[]
			{
				() => controller.AddColorStop(0.5f, red),
				() => controller.AddColorStopAtHeight(0.5f, blue),
				() => controller.SetRange(0.5f, 0.25f),
				() => controller.SetBaseHeight(-100f),
				() => controller.SetMaxHeight(2000f),
				() => controller.SetFalloffMode(RampInterpolation.Smooth),
				() => controller.RemoveHeightStop(0.25f),
				() => controller.ApplySettings(replacement),
				() => controller.ReplaceColorStops(new[] { 0f, 0.2f, 0.4f, 1f }, new[] { red, red, red, blue }, true),
			})
			{
				edit();
				states.Add(Text(controller.Ramp));
			}
			Assert.Equal(new[]
			{
				"0 0..5000 0: #808080; 1: #FFFFFF",
				"0 0..5000 0: #808080; 0.5: #FF0000; 1: #FFFFFF",
				"0 0..5000 0: #808080; 0.5: #0000FF; 1: #FFFFFF",
				"0 0..5000 0: #808080; 0.25: #0000FF; 1: #FFFFFF",
				"0 -100..5000 0: #808080; 0.25: #0000FF; 1: #FFFFFF",
				"0 -100..2000 0: #808080; 0.25: #0000FF; 1: #FFFFFF",
				"1 -100..2000 0: #808080; 0.25: #0000FF; 1: #FFFFFF",
				"1 -100..2000 0: #808080; 1: #FFFFFF",
				"0 0..5000 0: #808080; 0.75: #0000FF; 1: #FFFFFF",
				// An inner stop the colour of both its neighbours goes; the end stops stay.
				"0 0..5000 0: #FF0000; 0.4: #FF0000; 1: #0000FF",
			}, states);
			for (int i = states.Count - 1; i > 0; i--)
			{
				History.Undo();
				Assert.Equal(states[i - 1], Text(controller.Ramp));
			}
			for (int i = 1; i < states.Count; i++)
			{
				History.Redo();
				Assert.Equal(states[i], Text(controller.Ramp));
			}
		}

		// The heights the ramp spans keep to -20000..30000, the minimum one below the maximum.
		[Theory]
		[InlineData(0f, 5000f, 0f, 5000f)]
		[InlineData(500f, 400f, 399f, 400f)]
		[InlineData(-30000f, 40000f, -20000f, 30000f)]
		public void RampHeightsKeepToTheirLimits(float min, float max, float expectedMin, float expectedMax)
		{
			ColorRampNode controller = (ColorRampNode)Controller(Drop(NodeModelId.CreateColorRamp));
			ColorRamp ramp = new ColorRamp { MinValue = min, MaxValue = max };
			Assert.Equal(expectedMin, controller.GetClampedMinHeight(ramp));
			Assert.Equal(expectedMax, controller.GetMaxHeight(ramp));
		}

		// The engine takes a colour as its bytes R, G, B, A in memory; the editor shows it as
		// #RRGGBB; a document saves it as one packed 0xAARRGGBB; channels past 0..1 are brought
		// into it.
		[Theory]
		[InlineData(1f, 0.5f, 0f, 1f, 0xFF0080FFu, 0xFFFF8000u, "#FF8000")]
		[InlineData(2f, -1f, 0.25f, 0.5f, 0x804000FFu, 0x80FF0040u, "#FF0040")]
		public void ColourConvertsToTheEngineTheDocumentAndTheEditorForms(float r, float g, float b, float a, uint native, uint packed, string text)
		{
			ClearValue colour = new ClearValue(r, g, b, a);
			Assert.Equal(native, colour.ToNativeColor());
			Assert.Equal(packed, colour.ToPackedColor());
			Assert.Equal(native, new ClearValue(packed).ToNativeColor());
			Assert.Equal(text, new ColorValueConverter().ConvertToInvariantString(colour));
			Assert.Equal(text, ColorValueConverter.ToText((ClearValue)new ColorValueConverter().ConvertFromInvariantString(text)));
		}

		[Fact]
		public void BatchChangeOfManyNodesIsOneStepUndoneAndRedone()
		{
			NodeModel model = (NodeModel)Drop(NodeModelId.CreateColorRamp).Model;
			ActivatedNode<FloatRangeSetting>[] nodes = { new ActivatedNode<FloatRangeSetting>(model), new ActivatedNode<FloatRangeSetting>(model) };
			Dictionary<NodeBase, INodeEditor> before = nodes.ToDictionary(node => (NodeBase)node, node => (INodeEditor)new FloatRangeSetting(node.Instance));
			Dictionary<NodeBase, INodeEditor> after = nodes.ToDictionary(node => (NodeBase)node, node => (INodeEditor)new FloatRangeSetting { Value = 7f });
			List<object> told = new List<object>();
			System.Action<Core.ICommand> listen = command => told.Add((command as GraphObjectReference)?.Target);
			ServiceLocator.Get<IMessageBus>().CommandPublished += listen;
			History.Execute(new ColorMapBatchCommand(before, after, "Blend", true));
			ServiceLocator.Get<IMessageBus>().CommandPublished -= listen;
			Assert.All(nodes, node => Assert.Equal(7f, node.Instance.Value));
			Assert.Equal(nodes, told);
			History.Undo();
			Assert.All(nodes, node => Assert.Equal(0f, node.Instance.Value));
			History.Redo();
			Assert.All(nodes, node => Assert.Equal(7f, node.Instance.Value));
		}

		[Fact]
		public void NodeWithAnUnlinkedGridInputIsLeftInvalidUntilItIsLinked()
		{
			NodeBase terrain = Drop(NodeModelId.PerlinNoiseGenerator);
			NodeBase constant = Drop(NodeModelId.ConstantColorMap);
			NodeBase apply = Drop(NodeModelId.ApplyColorMap);
			NodeBase split = Drop(NodeModelId.SplitColorMapIntoRGB);
			Wire(terrain, ConnectorId.PrimaryOutputTerrain, apply, ConnectorId.PrimaryInputTerrain);
			Compute();
			Assert.Equal(NodeState.Invalid, apply.State);
			Assert.Equal(NodeState.Invalid, split.State);
			Assert.Equal(NodeState.Changed, constant.State);
			Wire(constant, ConnectorId.PrimaryOutputColorMap, apply, ConnectorId.PrimaryInputColorMap);
			Compute();
			Assert.Equal(NodeState.Changed, apply.State);
			Assert.Equal(NodeState.Invalid, split.State);
		}
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Core;
using NodeAssembly.Data.Nodes;
using TerrainNodes;
using Xunit;
using NodeBase = TerrainNodes.NodeBase;
using NodeState = TerrainNodes.NodeState;

namespace TerrainApp.Tests.Nodes
{
	/// <summary>
	/// The rules the generators' job rests on: which node the scheduler computes first, stale
	/// tasks, the node states, the limits of the parameters and a node's saved state.
	/// </summary>
	public class SchedulerTests : NodeJobs
	{
		private readonly List<NodeBase> started = new List<NodeBase>();

		public SchedulerTests()
		{
			app.Scheduler.TaskStarted = (task, node, kind, subpart) => started.Add(node);
		}

		[Fact]
		public void SelectedNodesComputeFirstThenRequiredOnesThenPausedOnes()
		{
			NodeBase paused = Drop(NodeModelId.PerlinNoiseGenerator);
			NodeBase required = Drop(NodeModelId.ConeGenerator);
			NodeBase selected = Drop(NodeModelId.HalfSphereGenerator);
			paused.IsPaused = true;
			selected.IsMarked = true;
			Compute();
			Assert.Equal(new[] { selected, required, paused }, started);
		}

		[Fact]
		public void NodeGoesPendingComputedAndOutdatedWhenItsParametersChangeWhileItsStaleTaskIsCancelled()
		{
			NodeState atStart = NodeState.None;
			app.Scheduler.TaskStarted = (task, node, kind, subpart) => atStart = node.State;
			NodeBase node = Drop(NodeModelId.ConstantElevationGenerator);
			Assert.Equal(NodeState.Outdated, node.State);
			Compute(1);
			Assert.Equal(NodeState.Pending, atStart);
			Assert.Equal(NodeState.Changed, node.State);
			bool cancelled = false;
			app.Scheduler.TaskAdded = task => ((GridTaskBase)task).Cancelled += delegate { cancelled = true; };
			ElevationModifier settings = new ElevationModifier { Weight = 25f };
			Controller(node).OnParameterChanged(settings);
			Compute(1);
			Assert.Equal(NodeState.Changed, node.State);
			settings.Weight = 50f;
			Controller(node).OnParameterChanged(settings);
			Assert.Equal(NodeState.Outdated, node.State);
			Compute(1);
			Assert.True(cancelled);
			Assert.Equal(NodeState.Changed, node.State);
		}

		/// <summary>
		/// A node switched off (the canvas's switch) computes again as its pass-through, and again
		/// when it is switched back on.
		/// </summary>
		[Fact]
		public void ANodeSwitchedOffOrOnComputesAgain()
		{
			NodeBase node = Drop(NodeModelId.ConeGenerator);
			Compute();
			app.Controller.Deselect(node);
			Compute();
			app.Controller.Select(node);
			Compute();
			Assert.Equal(new[] { node, node, node }, started);
			Assert.Equal(NodeState.Changed, node.State);
		}

		/// <summary>
		/// Settings outside a parameter's range (here the noise's frequency, height, octaves and
		/// detail, and the grid's width) are taken at the range's nearest end.
		/// </summary>
		[Theory]
		[InlineData("Frequency", 10f, "Scale", 2f)]
		[InlineData("Frequency", 0.0001f, "Scale", 3000f)]
		[InlineData("Amplitude", 0f, "Height", 0.1f)]
		[InlineData("OctavesCount", 50, "DetailLevelCount", 10)]
		[InlineData("Persistence", 1f, "DetailAttenuation", 10f)]
		[InlineData("Width", 100000, "GridWidth", 8192)]
		public void ParametersAreKeptWithinTheirRanges(string setting, object value, string parameter, object expected)
		{
			NodeBase node = Drop(NodeModelId.PerlinNoiseGenerator);
			Array.Find(node.NodeData.GetType().GetProperties(), property => ((DisplayNameAttribute)Attribute.GetCustomAttribute(property, typeof(DisplayNameAttribute)))?.DisplayName == setting).SetValue(node.NodeData, value);
			object controller = Controller(node);
			Assert.Equal(expected, controller.GetType().GetProperty(parameter).GetValue(controller));
		}

		/// <summary>
		/// A node's settings are written with it and read back into a new node of its type, the
		/// ones a setting hides (the Mandelbrot's iteration count over its grid width) included.
		/// </summary>
		[Fact]
		public void NodeStateIsSavedAndLoaded()
		{
			ActivatedNode<ComplexPlaneSettings> node = (ActivatedNode<ComplexPlaneSettings>)Drop(NodeModelId.MandelbrotGenerator);
			node.Instance.Column = 77;
			((GridModifierBase)node.Instance).Column = 2048;
			node.Instance.YMax = 0.25f;
			MemoryStream stream = new MemoryStream();
			node.Write(new DataWriter(stream));
			ActivatedNode<ComplexPlaneSettings> read = (ActivatedNode<ComplexPlaneSettings>)app.NodeFactory.CreatePort((int)NodeModelId.MandelbrotGenerator);
			stream.Position = 0;
			read.Read(new DataReader(stream));
			Assert.Equal(77, read.Instance.Column);
			Assert.Equal(2048, ((GridModifierBase)read.Instance).Column);
			Assert.Equal(0.25f, read.Instance.YMax);
		}
	}
}

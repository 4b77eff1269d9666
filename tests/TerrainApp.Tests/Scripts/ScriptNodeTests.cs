using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Diagram;
using Core;
using ns1;
using TerrainNodes;
using NodeAssembly.Data.Nodes;
using NodeBase = TerrainNodes.NodeBase;
using NodeState = TerrainNodes.NodeState;
using Xunit;

namespace TerrainApp.Tests.Scripts
{
	/// <summary>
	/// The script nodes of custom nodes, edited in their node editor as the main window shows it
	/// and computed through the engine's stand-in.
	/// </summary>
	public class ScriptNodeTests : NodeJobs
	{
		[Fact]
		public void AGpuScriptIsEditedWithUndoCompiledItsErrorLoggedAndSaved()
		{
			app.Controller.CreateCustomNode(new Point2(300, 0));
			NodeBase custom = (NodeBase)Document.Regions.Single();
			Wire(Drop(NodeModelId.PerlinNoiseGenerator), ConnectorId.PrimaryOutputTerrain, custom, ConnectorId.ComponentFirstMandatoryInput);
			Compute();
			Assert.Equal(NodeState.Changed, custom.State);
			Assert.Contains("Terrain: 1024 x 1024", custom.Tooltip);
			// Opened, its script node's editor applies a script with an error: the log shows the
			// failed compile and the error with its line.
			Board inner = app.Controller.OpenComponentOf(custom);
			app.GraphView.SetDocument(inner);
			NodeBase script = (NodeBase)inner.Regions.Single(node => ((NodeBase)node).NodeData is NeighborhoodScriptNode);
			string sample = ((NeighborhoodScriptNode)script.NodeData).Script;
			using (Control editor = Shown(script))
			{
				Find<TextBox>(editor, "Script").Text = "Output = Input +";
				Find<Button>(editor, "Apply script").PerformClick();
				Assert.Equal(new object[] { NodeLogEvent.CompileStarted, NodeLogEvent.CompileFailed, "Line 1: Syntax error: +" }, Find<ListBox>(editor, "Log").Items.Cast<object>());
			}
			Assert.Equal("Output = Input +", ((NeighborhoodScriptNode)script.NodeData).Script);
			History.Undo();
			Assert.Equal(sample, ((NeighborhoodScriptNode)script.NodeData).Script);
			History.Redo();
			using (Control editor = Shown(script))
			{
				Find<TextBox>(editor, "Script").Text = "Output = Input * Strength";
				Find<Button>(editor, "Apply script").PerformClick();
				Assert.Equal(new object[] { NodeLogEvent.CompileStarted, NodeLogEvent.CompileSucceeded }, Find<ListBox>(editor, "Log").Items.Cast<object>());
			}
			// Closed, the custom node computes with its new script; saved and opened, it keeps it.
			app.GraphView.SetDocument(app.Controller.CloseComponent());
			NodeBase used = (NodeBase)Document.Regions.Single(node => node.Source is ComponentNodeModel);
			Compute();
			Assert.Equal(NodeState.Changed, used.State);
			Board opened = SaveAndOpen();
			Assert.Equal("Output = Input * Strength", ((Board)((ComponentNodeModel)opened.ChildBoards.Single()).Content).Regions.Select(node => ((NodeBase)node).NodeData).OfType<NeighborhoodScriptNode>().Single().Script);
		}

		/// <summary>
		/// A custom node's GPU script waits, starting no task (the node beside it is computed),
		/// while the node's input is unlinked; linked to a terrain, it computes with its shader.
		/// </summary>
		[Fact]
		public void AGpuScriptWaitsForItsInputAndThenComputesWithItsShader()
		{
			List<NodeBase> started = new List<NodeBase>();
			app.Scheduler.TaskStarted = (task, node, kind, subpart) => started.Add(node);
			app.Controller.CreateCustomNode(new Point2(300, 0));
			NodeBase custom = (NodeBase)Document.Regions.Single();
			NodeBase perlin = Drop(NodeModelId.PerlinNoiseGenerator);
			Compute();
			Assert.Equal(new[] { perlin }, started);
			Wire(perlin, ConnectorId.PrimaryOutputTerrain, custom, ConnectorId.ComponentFirstMandatoryInput);
			Compute();
			Assert.Contains("Heights", custom.Tooltip);
		}

		[Fact]
		public void APythonScriptIsRunAndCancelledFromItsEditor()
		{
			app.Controller.CreateCustomNode(new Point2(300, 0), TerrainGraphBuilder.BuildMode.Advanced);
			NodeBase custom = (NodeBase)Document.Regions.Single();
			Compute();
			Assert.Equal(NodeState.Changed, custom.State);
			NodeBase script = (NodeBase)((Board)custom.Binding.Graph).Regions.Single(node => ((NodeBase)node).NodeData is ScriptNode);
			PythonGridNode python = (PythonGridNode)Controller(script);
			PythonTaskService service = ServiceLocator.Resolve<PythonTaskService>();
			// Opened, its script node's editor runs the script of the custom node in the document;
			// the settings keep their room beside the script, its log and buttons.
			Board inner = app.Controller.OpenComponentOf(custom);
			app.GraphView.SetDocument(inner);
			using (Control editor = Shown((NodeBase)inner.Regions.Single(node => ((NodeBase)node).NodeData is ScriptNode)))
			{
				Assert.True(editor.Controls[0].Controls.OfType<PropertyGrid>().Single().Height > 100);
				// Run: the script runs again, the engine's one Python worker busy with it.
				Find<Button>(editor, "Run").PerformClick();
				Compute(1);
				Assert.Equal(RunState.Running, python.CurrentRunState);
				Assert.False(service.IsAvailable);
				// Cancel: the running script is given up and the node waits until it is run again.
				Find<Button>(editor, "Cancel run").PerformClick();
				Compute();
				Assert.Equal(RunState.Cancelled, python.CurrentRunState);
				Assert.True(service.IsAvailable);
				Assert.Equal(NodeState.Invalid, script.State);
				Find<Button>(editor, "Run").PerformClick();
			}
			// Run to its end, its outputs are the script's values.
			Compute();
			Assert.Equal(NodeState.Changed, script.State);
			Assert.Equal(0f, custom.GetValue(12401));
			app.GraphView.SetDocument(app.Controller.CloseComponent());
		}
	}
}

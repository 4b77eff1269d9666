using System;
using System.IO;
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
	public class ScriptNodeTests
	{
		private readonly MainForm app = TestApp.Start();

		public ScriptNodeTests()
		{
			app.SetDocument(new Board(), null);
		}

		private static void Compute()
		{
			for (int i = 0; i < 100; i++)
			{
				((ExpiryRegistry)ServiceLocator.Resolve<IExpiryRegistry>()).Poll();
			}
		}

		private static CommandExecutor History => ServiceLocator.Resolve<CommandExecutor>();

		private Board Document => app.Controller.CurrentBoard;

		/// <summary>
		/// The node's editor, shown.
		/// </summary>
		private Control Editor(WorldState node)
		{
			Form form = new Form();
			form.Controls.Add((Control)MainForm.CreateNodeControl(app.GraphEditor.GetExecution(node), form, true));
			form.Show();
			return form;
		}

		private static T Find<T>(Control editor, string text) where T : Control => editor.Controls.Find(text, true).OfType<T>().FirstOrDefault() ?? (T)editor.Controls[0].Controls.OfType<T>().Single(control => control.Text == text);

		[Fact]
		public void AGpuScriptIsEditedWithUndoCompiledItsErrorLoggedAndSaved()
		{
			app.Controller.CreateCustomNode(new Point2(300, 0));
			NodeBase custom = (NodeBase)Document.Regions.Single();
			NodeBase perlin = (NodeBase)app.NodeFactory.CreatePort((int)NodeModelId.PerlinNoiseGenerator);
			app.Controller.RemoveNode(perlin);
			app.Controller.SelectPort(new SlotPair(new Slot(perlin, (int)ConnectorId.PrimaryOutputTerrain), new Slot(custom, 12001)));
			Compute();
			Assert.Equal(NodeState.Changed, custom.State);
			Assert.Contains("Terrain: 1024 x 1024", custom.Tooltip);
			// Opened, its script node's editor applies a script with an error: the log shows the
			// failed compile and the error with its line.
			Board inner = app.Controller.OpenComponentOf(custom);
			app.GraphView.SetDocument(inner);
			NodeBase script = (NodeBase)inner.Regions.Single(node => ((NodeBase)node).NodeData is NeighborhoodScriptNode);
			string sample = ((NeighborhoodScriptNode)script.NodeData).Script;
			using (Control editor = Editor(script))
			{
				Find<TextBox>(editor, "Script").Text = "Output = Input +";
				Find<Button>(editor, "Apply script").PerformClick();
				Assert.Equal(new object[] { NodeLogEvent.CompileStarted, NodeLogEvent.CompileFailed, "Line 1: Syntax error: +" }, Find<ListBox>(editor, "Log").Items.Cast<object>());
			}
			Assert.Equal("Output = Input +", ((NeighborhoodScriptNode)script.NodeData).Script);
			History.Undo();
			Assert.Equal(sample, ((NeighborhoodScriptNode)script.NodeData).Script);
			History.Redo();
			using (Control editor = Editor(script))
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
			string path = Path.GetTempFileName();
			app.Save(path);
			Board opened = app.Load(path);
			File.Delete(path);
			Assert.Equal("Output = Input * Strength", ((Board)((ComponentNodeModel)opened.ChildBoards.Single()).Content).Regions.Select(node => ((NodeBase)node).NodeData).OfType<NeighborhoodScriptNode>().Single().Script);
		}

		[Fact]
		public void APythonScriptIsRunAndCancelledFromItsEditor()
		{
			app.Controller.CreateCustomNode(new Point2(300, 0), TerrainGraphBuilder.BuildMode.Advanced);
			NodeBase custom = (NodeBase)Document.Regions.Single();
			Compute();
			Assert.Equal(NodeState.Changed, custom.State);
			NodeBase script = (NodeBase)((Board)custom.Binding.Graph).Regions.Single(node => ((NodeBase)node).NodeData is ScriptNode);
			PythonGridNode python = (PythonGridNode)app.GraphEditor.GetExecution(script);
			PythonTaskService service = ServiceLocator.Resolve<PythonTaskService>();
			using (Control editor = Editor(script))
			{
				// Run: the script runs again, the engine's one Python worker busy with it.
				Find<Button>(editor, "Run").PerformClick();
				((ExpiryRegistry)ServiceLocator.Resolve<IExpiryRegistry>()).Poll();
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
		}

		/// <summary>
		/// The compute shader written for a script: a texture per input and a buffer per output,
		/// the parameters and each input's transform and range in the constant buffer, a thread a
		/// cell, the script's locals, and each output stored within the height range (NaN as 0).
		/// </summary>
		[Fact]
		public void AScriptBecomesAComputeShader()
		{
			string[] expected =
			{
				"SamplerState BilinearSamplerState;",
				"struct matrix23 { float2 I, J, T; };",
				"float2 TransformPoint(matrix23 t, float2 v) { return float2(v.x * t.I.x + v.y * t.J.x + t.T.x, v.x * t.I.y + v.y * t.J.y + t.T.y); }",
				"Texture2D<float> Input : register(t0);",
				"RWTexture2D<float> Output;",
				"cbuffer ConstantBuffer",
				"{",
				"    float _Internal_BufferWidth;",
				"    float _Internal_AbsoluteQuadSize;",
				"    float _Internal_CurrentQuadSize;",
				"    float _Internal_Left;",
				"    float _Internal_Top;",
				"    float _Internal_Width;",
				"    float _Internal_Height;",
				"    float Strength;",
				"    matrix23 Input_Transform;",
				"    float Input_MinimumValue;",
				"    float Input_MaximumValue;",
				"}",
				"[numthreads(512, 1, 1)] void main(uint threadIndex : SV_GroupIndex, uint groupIndex: SV_GroupID)",
				"{",
				"    uint index  = threadIndex + groupIndex * 512;",
				"    int2 index2 = int2(index % (uint)_Internal_BufferWidth, index / (uint)_Internal_BufferWidth);",
				"    float d = ((_Internal_Left + index2.x * _Internal_CurrentQuadSize))-((_Internal_Width)/(((float)2)));",
				"    float _Temp_Output = (Input.SampleLevel(BilinearSamplerState, TransformPoint(Input_Transform, index2), 0))+((d)*(Strength)); Output[index2] = isnan(_Temp_Output) ? 0.0f : min(max(_Temp_Output, -10000), 100000);",
				"}",
				""
			};
			NodeScriptParser parser = new NodeScriptParser(new[] { "Input" }, new[] { "Strength" }, new[] { new OutputTexture(BoundsKind.Height, "Output") }, new ParserOptions());
			Assert.Equal(expected, parser.Parse("d = x - Width / 2" + Environment.NewLine + "Output = Input + d * Strength").Split(new[] { Environment.NewLine }, StringSplitOptions.None));
		}
	}
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Diagram;
using Core;
using ns1;
using TerrainNodes;
using NodeAssembly.Data.Nodes;
using NodeBase = TerrainNodes.NodeBase;
using NodeState = TerrainNodes.NodeState;
using Xunit;

namespace TerrainApp.Tests.Components
{
	/// <summary>
	/// Components and custom nodes, as the start registers them and the main window's controller
	/// and scheduler handle them.
	/// </summary>
	public class ComponentTests : NodeJobs
	{
		/// <summary>
		/// The node made a component named Noise, as the canvas's menu does.
		/// </summary>
		private NodeModel Group(NodeBase node)
		{
			List<Shape> selection = new List<Shape> { node };
			NodeModel model = app.Controller.CreateGroup("Noise", selection);
			app.Controller.AddToGroup(model, selection);
			return model;
		}

		private static NodeBase Source(NodeBase node, ConnectorId input) => (NodeBase)node.FindFirstLink((int)input).Node;

		[Fact]
		public void ASelectionBecomesAComponentThatComputesIsEditedUndoneCopiedAndSaved()
		{
			NodeBase constant = Drop(NodeModelId.Constant, 0, 0);
			NodeBase perlin = Drop(NodeModelId.PerlinNoiseGenerator, 300, 0);
			NodeBase size = Drop(NodeModelId.GridSize, 600, 0);
			Wire(constant, ConnectorId.OutputFloatValue0, perlin, ConnectorId.TerrainWidth);
			Wire(perlin, ConnectorId.PrimaryOutputTerrain, size, (ConnectorId)9001);
			Assert.True(app.Controller.CanGroup(new List<Shape> { perlin }));
			NodeModel model = Group(perlin);
			NodeBase component = (NodeBase)Document.Regions.Single(node => node.Source == model);
			Assert.DoesNotContain(perlin, Document.Regions);
			Assert.Equal(new[] { 12001, 12401 }, model.Connectors.Select(connector => connector.Id));
			Assert.Equal(constant, Source(component, (ConnectorId)12001));
			Assert.Equal(component, Source(size, (ConnectorId)9001));
			Compute();
			Assert.Equal(NodeState.Changed, component.State);
			Assert.Equal(NodeState.Changed, size.State);
			// Back: undone, the selection's node and wires return; redone, the component again.
			History.Undo();
			Assert.Contains(perlin, Document.Regions);
			Assert.Empty(Document.ChildBoards);
			Assert.False(app.NodeFactory.Contains(model.Int32_0));
			Assert.Equal(perlin, Source(size, (ConnectorId)9001));
			History.Redo();
			Assert.Equal(component, Source(size, (ConnectorId)9001));
			Assert.True(app.NodeFactory.Contains(model.Int32_0));
			// A copy pasted is a node of the same component, with its own graph.
			app.Controller.Selection = component;
			app.Controller.ResetSelection();
			app.Controller.MoveSelection(new Point2(300, 300));
			NodeBase pasted = (NodeBase)Document.Regions.Single(node => node.Source == model && node != component);
			Assert.NotSame(component.Binding.Graph, pasted.Binding.Graph);
			Wire(constant, ConnectorId.OutputFloatValue0, pasted, (ConnectorId)12001);
			Compute();
			Assert.Equal(NodeState.Changed, pasted.State);
			// Saved and opened, the document has its component and the component's nodes.
			Board opened = SaveAndOpen();
			app.SetDocument(opened, null);
			ComponentNodeModel openedModel = Assert.IsType<ComponentNodeModel>(opened.ChildBoards.Single());
			Assert.Equal("Noise", openedModel.Name);
			Assert.Equal(2, opened.Regions.Count(node => node.Source == openedModel));
			NodeBase openedSize = (NodeBase)opened.Regions.Single(node => node.Source.Int32_0 == (int)NodeModelId.GridSize);
			Compute();
			Assert.Equal(NodeState.Changed, openedSize.State);
		}

		[Fact]
		public void TheNewComponentDialogStartsAtTheLibraryAndItsNameIsTheNodesTitle()
		{
			List<Shape> selection = new List<Shape> { Drop(NodeModelId.PerlinNoiseGenerator) };
			NodeModel model = app.Controller.CreateGroup("New component", selection);
			ComponentModelEditForm form = new ComponentModelEditForm(model, ComponentModelEditForm.EditMode.Create, app.Controller.GetTargets(ConfigurableLayoutCommands.TargetScope.SwitchWithWires), app.Controller.MaxItems, null, false);
			Assert.Equal((int)NodeModelCategoryId.ComponentLibrary, ((Link)form.Controls.OfType<ComboBox>().Single().SelectedItem).Id);
			form.Controls.OfType<TextBox>().Single().Text = "Ridges";
			form.DialogResult = DialogResult.OK;
			typeof(Form).GetMethod("OnFormClosing", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { new FormClosingEventArgs(CloseReason.UserClosing, false) });
			app.Controller.AddToGroup(model, selection);
			Assert.Equal("Ridges", Document.Regions.Single(node => node.Source == model).Source.GClass185_0.String_0);
		}

		[Fact]
		public void AnUnlinkedParameterGivesTheValueSetOnIt()
		{
			NodeBase number = Drop(NodeModelId.ComponentFloatParameter);
			((FloatRangeSetting)number.NodeData).Value = 3f;
			Assert.Equal(3f, ((CurveValueNode)Controller(number)).GetValue());
			NodeBase flag = Drop(NodeModelId.ComponentBoolParameter);
			((CheckboxNode)flag.NodeData).Checked = true;
			Controller(flag).UpdateState();
			Assert.Equal(1f, flag.GetValue((int)ConnectorId.OutputFloatValue0));
			NodeBase list = Drop(NodeModelId.ComponentEnumParameter);
			ListEditNode controller = (ListEditNode)Controller(list);
			controller.AddItem("Item {0}");
			((EnumParameter)list.NodeData).Value = 1;
			Assert.Equal(1, controller.GetSelectedIndex());
		}

		[Fact]
		public void OpenComponentOpensTheDocumentsComponentsButNotABuiltInOne()
		{
			app.Controller.Selection = DropFed(NodeModelId.TwistTerrain);
			app.OpenComponent();
			Assert.Null(app.Controller.OpenComponent);
			app.Controller.CreateCustomNode(new Point2(300, 0));
			app.Controller.Selection = Document.Regions.Last();
			app.OpenComponent();
			Assert.NotNull(app.Controller.OpenComponent);
			app.CloseComponent();
		}

		[Fact]
		public void ACustomNodeIsCreatedOpenedGivenEntriesExitsAndParametersAndUsed()
		{
			app.Controller.CreateCustomNode(new Point2(300, 0));
			NodeBase custom = (NodeBase)Document.Regions.Single();
			ComponentNodeModel model = Assert.IsType<Graph.ColorNode>(custom.Source);
			Assert.Equal(new[] { 12001, 12201, 12401 }, model.Connectors.Select(connector => connector.Id));
			// Opened, its graph is given a terrain entry wired to a terrain exit and a float
			// parameter.
			Board inner = app.Controller.OpenComponentOf(custom);
			app.GraphView.SetDocument(inner);
			NodeBase input = Drop(NodeModelId.CustomNodeTerrainEntry, 0, 100);
			NodeBase output = Drop(NodeModelId.CustomNodeTerrainExit, 400, 100);
			Wire(input, ConnectorId.PrimaryOutputTerrain, output, ConnectorId.PrimaryInputTerrain);
			Drop(NodeModelId.CustomNodeFloatParameter, 0, 300);
			// A parameter of the component is renamed with its connector, with undo.
			NodeBase strength = (NodeBase)inner.Regions.Single(node => ((NodeBase)node).NodeData is FractalNode fractal && fractal.Connector != ConnectorId.None);
			app.Controller.RenameNode(strength, "Height", "");
			Assert.Equal("Height", app.Controller.OpenComponent.Connectors.Single(connector => connector.Id == 12201).Name);
			History.Undo();
			Assert.Equal(strength.Label, app.Controller.OpenComponent.Connectors.Single(connector => connector.Id == 12201).Name);
			History.Redo();
			app.GraphView.SetDocument(app.Controller.CloseComponent());
			// Closed, the custom node has a connector for each of them and is used in the graph.
			NodeBase used = (NodeBase)Document.Regions.Single();
			ComponentNodeModel changed = (ComponentNodeModel)used.Source;
			Assert.Equal(new[] { 12001, 12002, 12201, 12202, 12401, 12402 }, changed.Connectors.Select(connector => connector.Id).OrderBy(id => id));
			Assert.Equal("Height", changed.Connectors.Single(connector => connector.Id == 12201).Name);
			// The edit is undone as one step: the custom node of the old model returns.
			History.Undo();
			Assert.Equal(new[] { custom }, Document.Regions);
			Assert.Equal(new[] { 12001, 12201, 12401 }, model.Connectors.Select(connector => connector.Id));
			History.Redo();
			Assert.Equal(new[] { used }, Document.Regions);
			NodeBase perlin = Drop(NodeModelId.PerlinNoiseGenerator, 0, 0);
			Wire(perlin, ConnectorId.PrimaryOutputTerrain, used, (ConnectorId)12002);
			// Its graph is the edited one: the new exit takes the new entry's terrain.
			WorldState innerExit = ((Board)used.Binding.Graph).Regions.Single(node => ((NodeBase)node).NodeData is ScatterNode exit && exit.Connector == (ConnectorId)12402);
			Assert.Equal((ConnectorId)12002, ((IConnectorLink)Source((NodeBase)innerExit, ConnectorId.PrimaryInputTerrain).NodeData).Connector);
			// Saved and opened, the document has the custom node with its graph.
			Board opened = SaveAndOpen();
			Graph.ColorNode openedModel = Assert.IsType<Graph.ColorNode>(opened.ChildBoards.Single());
			Assert.Equal("Height", openedModel.Connectors.Single(connector => connector.Id == 12201).Name);
			Assert.Equal(perlin.Source.Int32_0, Source((NodeBase)opened.Regions.Single(node => node.Source == openedModel), (ConnectorId)12002).Source.Int32_0);
		}

		[Fact]
		public void AComponentNodeIsPastedIntoAnotherDocument()
		{
			NodeModel model = Group(Drop(NodeModelId.PerlinNoiseGenerator));
			app.Controller.Selection = Document.Regions.Single();
			app.Controller.ResetSelection();
			app.SetDocument(new Board(), null);
			app.Controller.MoveSelection(new Point2(300, 300));
			NodeBase pasted = (NodeBase)Document.Regions.Single();
			Assert.Equal(new[] { model }, Document.ChildBoards);
			Compute();
			Assert.Equal(NodeState.Changed, pasted.State);
			Board opened = SaveAndOpen();
			Assert.Equal("Noise", opened.ChildBoards.Single().Name);
		}

		/// <summary>
		/// What a component's graph has not got yet makes it wait: a mandatory input left
		/// unlinked, an exit not wired yet (the entry and exit of a component open for editing,
		/// edited, have no component node yet).
		/// </summary>
		[Fact]
		public void AComponentWaitsForUnlinkedInputsAndExitsNotWiredYet()
		{
			NodeBase constant = Drop(NodeModelId.Constant, 0, 0);
			NodeBase perlin = Drop(NodeModelId.PerlinNoiseGenerator, 300, 0);
			Wire(constant, ConnectorId.OutputFloatValue0, perlin, ConnectorId.TerrainWidth);
			Wire(perlin, ConnectorId.PrimaryOutputTerrain, Drop(NodeModelId.GridSize, 600, 0), (ConnectorId)9001);
			NodeModel model = Group(perlin);
			app.Controller.Selection = Document.Regions.Single(node => node.Source == model);
			app.Controller.ResetSelection();
			app.Controller.MoveSelection(new Point2(300, 300));
			NodeBase component = (NodeBase)Document.Regions.Last(node => node.Source == model);
			Compute();
			Assert.NotEqual(NodeState.Changed, component.State);
			Wire(constant, ConnectorId.OutputFloatValue0, component, (ConnectorId)12001);
			Compute();
			Assert.Equal(NodeState.Changed, component.State);
			app.Controller.CreateCustomNode(new Point2(300, 300));
			NodeBase custom = (NodeBase)Document.Regions.Single(node => node.Source is Graph.ColorNode);
			Wire(perlin, ConnectorId.PrimaryOutputTerrain, custom, (ConnectorId)12001);
			app.GraphView.SetDocument(app.Controller.OpenComponentOf(custom));
			foreach (NodeBase node in new[] { Drop(NodeModelId.CustomNodeTerrainEntry), Drop(NodeModelId.CustomNodeTerrainExit) })
			{
				Edit(node, () => Controller(node).OnParameterChanged(Settings(node)));
			}
			app.GraphView.SetDocument(app.Controller.CloseComponent());
			Compute();
			Assert.NotEqual(NodeState.Changed, ((NodeBase)Document.Regions.Single(node => node.Source is Graph.ColorNode)).State);
		}

		/// <summary>
		/// The warp nodes' components are stored as the serializer writes them; read back with the
		/// program's node types, each has its entry, exit and three parameters.
		/// </summary>
		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void TheWarpComponentsReadBack(bool terrain)
		{
			ComponentNodeModel model;
			using (MemoryStream stream = new MemoryStream(terrain ? WarpResources.TerrainWarp : WarpResources.MaskWarp))
			{
				model = new ComponentReader().Read(new DataReader(stream), (ComponentReader.ComponentCreator)((id, name, connectors, graph, size, guid, custom) => new ComponentNodeModel(null, id, name, connectors, graph, size, guid)), app.NodeFactory, new GraphSerializer());
			}
			Assert.Equal(new[] { 12001, 12201, 12202, 12203, 12401 }, ((Board)model.Content).Regions.Select(node => (int)((IConnectorLink)((NodeBase)node).NodeData).Connector).OrderBy(id => id));
			Assert.Equal(terrain ? NodeModelId.ComponentTerrainEntry : NodeModelId.ComponentMaskEntry, (NodeModelId)((Board)model.Content).Regions.First().Source.Int32_0);
		}

		/// <summary>
		/// A component's entries are numbered from 12001 and its exits from 12401, each in the
		/// order of the nodes they link to along the selection's longer side.
		/// </summary>
		[Fact]
		public void AComponentsConnectorsTakeTheirBandsInOrder()
		{
			NodeBase upper = Drop(NodeModelId.Constant, 0, 0);
			NodeBase lower = Drop(NodeModelId.Constant, 0, 400);
			NodeBase perlin = Drop(NodeModelId.PerlinNoiseGenerator, 300, 200);
			NodeBase right = Drop(NodeModelId.GridSize, 600, 100);
			NodeBase below = Drop(NodeModelId.GridSize, 600, 500);
			Wire(lower, ConnectorId.OutputFloatValue0, perlin, ConnectorId.TerrainHeight);
			Wire(upper, ConnectorId.OutputFloatValue0, perlin, ConnectorId.TerrainWidth);
			Wire(perlin, ConnectorId.PrimaryOutputTerrain, below, (ConnectorId)9001);
			Wire(perlin, ConnectorId.PrimaryOutputTerrain, right, (ConnectorId)9001);
			NodeModel model = Group(perlin);
			NodeBase component = (NodeBase)Document.Regions.Single(node => node.Source == model);
			Assert.Equal(new[] { 12001, 12002, 12401 }, model.Connectors.Select(connector => connector.Id));
			Assert.Equal(upper, Source(component, (ConnectorId)12001));
			Assert.Equal(lower, Source(component, (ConnectorId)12002));
			Assert.Equal(component, Source(right, (ConnectorId)9001));
			Assert.Equal(component, Source(below, (ConnectorId)9001));
		}

		/// <summary>
		/// When a graph's components are merged with another's, a component whose id the other
		/// graph uses gets the first id from 1000000 that neither uses, and its nodes follow it.
		/// </summary>
		[Fact]
		public void MergedComponentsWithTakenIdsGetFreeOnes()
		{
			Board target = new Board(), source = new Board();
			ComponentNodeModel Model(Board board, int id)
			{
				ComponentNodeModel model = new NodeGraphBuilder(app.NodeFactory).CreateNodeWithId(null, id, "C" + id, new List<ConnectorModel>(), new Board(), new Point2(), System.Guid.NewGuid());
				board.AddChildBoard(model);
				return model;
			}
			ComponentNodeModel clashing = Model(target, 1000000);
			Model(target, 1000005);
			Model(source, 1000000);
			Model(source, 1000001);
			app.NodeFactory.Add(app.Controller.ComponentType(clashing));
			target.AddRegion(app.NodeFactory.CreatePort(1000000));
			new GraphObjectReplacer(app.NodeFactory).ReplaceAll(target, source);
			Assert.Equal(new[] { 1000002, 1000005 }, target.ChildBoards.Select(model => model.Int32_0).OrderBy(id => id));
			Assert.Equal(1000002, target.Regions.Single().Source.Int32_0);
		}
	}
}

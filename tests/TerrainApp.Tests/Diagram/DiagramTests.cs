using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using App.Diagram;
using ns1;
using Xunit;

namespace TerrainApp.Tests.Diagram
{
	/// <summary>
	/// The graph editor's jobs, run through the controller and services the start creates.
	/// </summary>
	public class DiagramTests
	{
		private readonly NodeFactory factory;

		private readonly ConfigurableLayoutCommands controller;

		private readonly Board board = new Board();

		private readonly CommandExecutor executor;

		public DiagramTests()
		{
			MainForm app = TestApp.Start();
			factory = app.NodeFactory;
			controller = app.Controller;
			controller.CurrentBoard = board;
			executor = Core.ServiceLocator.Resolve<CommandExecutor>();
			if (!factory.Contains(1))
			{
				factory.Add(Entry(NodeType(1, 0)));
				factory.Add(Entry(NodeType(2, 5)));
			}
		}

		/// <summary>
		/// A node type with input 1 and output 2 on the channel, and parameter input 3 on channel 9.
		/// </summary>
		internal static NodeBase NodeType(int id, int channel) => new NodeBase(id, "Type" + id, new List<ConnectorModel>
		{
			new ConnectorModel("In", 1, ElementKind.Input, channel, new Point2(0f, 0.5f), Toggle.Off),
			new ConnectorModel("Out", 2, ElementKind.Output, channel, new Point2(1f, 0.5f), Toggle.Off),
			new ConnectorModel("Strength", 3, ElementKind.Horizontal, 9, new Point2(0.5f, 1f), Toggle.Off)
		}, new Point2(100f, 50f));

		internal static NodeFactoryEntry Entry(NodeBase type) => new NodeFactoryEntry(type, t => new WorldState(t), n => new WorldState(n.Source));

		internal static NodeFactoryEntry ComponentEntry(NodeModel model) =>
			new NodeFactoryEntry(model, t => new WorldState((NodeModel)t, new Board()), n => new WorldState((NodeModel)n.Source, new Board()));

		internal static SlotPair Wire(WorldState from, WorldState to) => new SlotPair(new Slot(from, 2), new Slot(to, 1));

		private WorldState Add(float x, float y, int type = 1)
		{
			WorldState node = factory.CreatePort(type);
			node.Position = new Point2(x, y);
			controller.RemoveNode(node);
			return node;
		}

		[Fact]
		public void WiresAreDrawnToggledSplicedAndDeletedWithTheirNodes()
		{
			List<Core.ICommand> notices = new List<Core.ICommand>();
			Core.ServiceLocator.Resolve<Core.IMessageBus>().CommandPublished += notices.Add;
			WorldState a = Add(0, 0), b = Add(300, 0), d = Add(150, 200);
			Assert.Equal(new[] { a, b, d }, board.Regions);
			Assert.Equal(TerrainNodes.CommandKind.Added, ((GraphObjectReference)notices[0]).Action);
			SlotPair ab = Wire(a, b);
			controller.SelectPort(ab);
			Assert.True(ab.IsLinked());
			controller.Selection = ab;
			controller.ExecuteForItem();
			Assert.False(ab.IsLinked());
			executor.Undo();
			Assert.True(ab.IsLinked());
			controller.MoveConnector(d, ab, d.Position, new Point2(150, 0));
			Assert.Equal(new Point2(150, 0), d.Position);
			Assert.False(ab.IsLinked());
			Assert.True(Wire(a, d).IsLinked() && Wire(d, b).IsLinked());
			controller.Selection = d;
			controller.ExecuteForItem();
			Assert.False(board.ContainsRegion(d) || a.ContainsLinks(2) || b.ContainsLinks(1));
			executor.Undo();
			Assert.True(board.ContainsRegion(d) && Wire(a, d).IsLinked() && Wire(d, b).IsLinked());
			controller.ConnectPortPair(Wire(d, b), Wire(a, b));
			Assert.True(ab.IsLinked());
			Assert.False(d.ContainsLinks(2));
		}

		[Fact]
		public void DeletingAMixedSelectionUndoesAfterRedo()
		{
			WorldState a = Add(0, 0), b = Add(200, 0), c = Add(400, 0);
			executor.Execute(new CreateLinksCommand(new[] { Wire(a, b), Wire(b, c) }));
			ColoredShape group = new ColoredShape();
			controller.FitGroupToItems(group, default(Point2), null);
			controller.Selection = new ShapeCollection(new Shape[] { a, b, group });
			controller.ExecuteForItem();
			Assert.Equal(new[] { c }, board.Regions);
			Assert.Empty(board.Markers);
			Assert.False(c.ContainsLinks(1));
			executor.Undo();
			executor.Redo();
			executor.Undo();
			Assert.Equal(3, board.Regions.Count);
			Assert.Single(board.Markers);
			Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { a.FindLinks(2), b.FindLinks(1), b.FindLinks(2), c.FindLinks(1) }.Select(links => links.Count()));
		}

		[Theory]
		[InlineData(0, 2, 1, 1, true)]
		[InlineData(0, 2, 1, 3, false)]
		[InlineData(0, 2, 2, 1, false)]
		[InlineData(0, 2, 0, 1, false)]
		[InlineData(0, 1, 1, 1, false)]
		[InlineData(0, 2, 1, 2, false)]
		[InlineData(1, 1, 0, 2, true)]
		public void PortsConnectOnlyOutputToInputOfOneChannelOnAnotherNode(int from, int fromPort, int to, int toPort, bool expected)
		{
			WorldState[] nodes = { Add(0, 0), Add(200, 0), Add(400, 0, 2) };
			Assert.Equal(expected, controller.CompareRanges(new Slot(nodes[from], fromPort), new Slot(nodes[to], toPort)));
		}

		[Fact]
		public void GroupsAreFittedEditedMovedResizedDisabledAndDeleted()
		{
			WorldState a = Add(0, 0), b = Add(200, 100);
			ColoredShape group = new ColoredShape();
			controller.FitGroupToItems(group, default(Point2), new Shape[] { a, b });
			Assert.Equal(new Point2(-15, -15), group.Position);
			Assert.Equal(new Point2(330, 180), group.Size);
			controller.SetGroupLabel(group, "Hills", "Rolling", Color.Green);
			Assert.Equal("Hills", group.Label);
			controller.MoveGroup(group, new Point2(10, 20));
			Assert.Equal(new Point2(210, 120), b.Position);
			Assert.Equal(new Point2(-5, 5), group.Position);
			controller.ResizeGroup(group, group.Position, new Point2(0, 0), group.Size, new Point2(50, 50));
			Assert.Equal(new Bounds(0, 0, 50, 50), group.Bounds);
			executor.Undo();
			controller.Deselect(group);
			Assert.False(((Shape)a).IsVisible || ((Shape)b).IsVisible || group.IsVisible);
			controller.Select(group);
			Assert.True(((Shape)b).IsVisible);
			controller.Selection = group;
			controller.ExecuteForItem();
			Assert.Empty(board.Markers);
			Assert.Equal(2, board.Regions.Count);
			executor.Undo();
			executor.Undo();
			executor.Undo();
			Assert.Equal("", group.Label);
			Assert.Equal(new Point2(200, 100), b.Position);
		}

		[Fact]
		public void NodesAreMovedAlignedSpacedAndRenamed()
		{
			WorldState a = Add(0, 0), b = Add(150, 30), c = Add(400, 10);
			controller.MoveNode(c, c.Position, new Point2(500, 10));
			controller.MoveItems(new List<Shape> { a }, new Point2(0, 5));
			controller.Selection = new ShapeCollection(new Shape[] { a, b, c });
			Assert.True(controller.CanAlign() && controller.CanSpace());
			controller.AlignSelection();
			Assert.All(board.Regions, node => Assert.Equal(5f, node.Position.Y));
			controller.SpaceSelection();
			Assert.Equal(new[] { 0f, 250f, 500f }, board.Regions.Select(node => node.Position.X));
			controller.SetNodeText(b, "Ridge", "Main ridge");
			Assert.Equal("Ridge", b.Label);
			for (int i = 0; i < 5; i++)
			{
				executor.Undo();
			}
			Assert.Equal(new[] { new Point2(0, 0), new Point2(150, 30), new Point2(400, 10) }, board.Regions.Select(node => node.Position));
			Assert.Equal("", b.Label);
		}

		[Fact]
		public void CopiedNodesArePastedWithTheirWires()
		{
			WorldState a = Add(0, 0), b = Add(200, 0), c = Add(400, 0);
			executor.Execute(new CreateLinksCommand(new[] { Wire(a, b), Wire(b, c) }));
			controller.Selection = new ShapeCollection(new Shape[] { a, b });
			controller.ResetSelection();
			Assert.Equal(LayoutCommands.SelectionCategory.Items, controller.CurrentCategory);
			controller.MoveSelection(new Point2(100, 300));
			Assert.Equal(5, board.Regions.Count);
			WorldState a2 = board.Regions[3], b2 = board.Regions[4];
			Assert.Equal(new Point2(100, 300), a2.Position);
			Assert.Equal(new Point2(300, 300), b2.Position);
			Assert.True(Wire(a2, b2).IsLinked());
			Assert.False(b2.ContainsLinks(2));
			executor.Undo();
			Assert.Equal(3, board.Regions.Count);
			Assert.False(a2.ContainsLinks(2));
		}

		[Fact]
		public void ChangingANodeTypeKeepsTheWiresThatStillFit()
		{
			WorldState a = Add(0, 0), b = Add(200, 0), c = Add(400, 0);
			executor.Execute(new CreateLinksCommand(new[] { Wire(a, b), Wire(b, c) }));
			executor.Execute(new CreateLinksCommand(new[] { new SlotPair(new Slot(a, 2), new Slot(b, 3)) }));
			WorldState changed = factory.CreatePort(2);
			executor.Execute(new NodeTypeChange(board, changed, b));
			Assert.False(board.ContainsRegion(b));
			Assert.False(changed.ContainsLinks(1) || changed.ContainsLinks(2) || a.FindLinks(2).Any(slot => slot.Owner != changed));
			Assert.True(new SlotPair(new Slot(a, 2), new Slot(changed, 3)).IsLinked());
			executor.Undo();
			Assert.True(Wire(a, b).IsLinked() && Wire(b, c).IsLinked());
		}

		[Fact]
		public void ComponentModelsAreAddedEditedReplacedAndDeleted()
		{
			Board inner = new Board();
			NodeModel model = new NodeModel(null, 40, "Hills", new List<ConnectorModel>(NodeType(40, 0).Connectors), inner, new Point2(120, 60));
			factory.Add(ComponentEntry(model));
			executor.Execute(new CreateComponentNode(board, model));
			NodeStyleEdit.NodeStyleSnapshot old = new NodeStyleEdit.NodeStyleSnapshot(model);
			model.Name = "Dunes";
			executor.Execute(new NodeStyleEdit(model, old, new NodeStyleEdit.NodeStyleSnapshot(model)));
			executor.Undo();
			Assert.Equal("Hills", model.Name);
			executor.Redo();
			WorldState a = Add(0, 0), b = Add(200, 0), c = Add(400, 0);
			executor.Execute(new CreateLinksCommand(new[] { Wire(a, b), Wire(b, c) }));
			WorldState instance = factory.CreatePort(40);
			executor.Execute(new ReplaceComponentCommand(board, new List<Shape> { b }, instance, new[] { Wire(a, instance), Wire(instance, c) }));
			Assert.Equal(new[] { a, c, instance }, board.Regions);
			Assert.True(Wire(a, instance).IsLinked() && Wire(instance, c).IsLinked());
			executor.Execute(new DeleteComponentNode(board, model));
			Assert.Empty(board.ChildBoards);
			Assert.Equal(new[] { a, c }, board.Regions);
			executor.Undo();
			Assert.Equal(new[] { model }, board.ChildBoards);
			Assert.Equal(new[] { a, c, instance }, board.Regions);
			Assert.Equal("Dunes", model.Name);
			factory.RemoveById(40);
		}

		[Fact]
		public void TheWalkOfTheGraphEndsOnALoopAndEntersComponentGraphs()
		{
			WorldState a = Add(0, 0), b = Add(200, 0);
			Wire(a, b).Connect();
			Wire(b, a).Connect();
			Board inner = new Board();
			WorldState x = new WorldState(NodeType(1, 0));
			inner.AddRegion(x);
			WorldState component = new WorldState(new NodeModel(null, 40, "Hills", new List<ConnectorModel>(NodeType(40, 0).Connectors), new Board(), new Point2(120, 60)), inner);
			board.AddRegion(component);
			Assert.Equal(new[] { b, a, x, component }, board.RegionSnapshot);
		}
	}
}

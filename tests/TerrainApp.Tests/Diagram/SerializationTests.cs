using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Diagram;
using Core;
using ns1;
using Xunit;

namespace TerrainApp.Tests.Diagram
{
	/// <summary>
	/// Saving and loading a board, and the node-type registry that loading creates nodes from.
	/// </summary>
	public class SerializationTests
	{
		private static WorldState Node(NodeFactory factory, int type, float x, float y, Board board)
		{
			WorldState node = factory.CreatePort(type);
			node.Position = new Point2(x, y);
			board.AddRegion(node);
			return node;
		}

		private static byte[] Save(Board board)
		{
			MemoryStream stream = new MemoryStream();
			new GraphSerializer().Attach(board, new DataWriter(stream));
			return stream.ToArray();
		}

		private static Board Load(byte[] bytes, NodeFactory factory, GraphSerializer serializer = null)
		{
			NodeSerializer.NodeCreator create = (id, name, connectors, graph, size, guid, custom) => custom
				? new Graph.ColorNode(null, id, name, connectors, graph, size, guid)
				: new NodeModel(null, id, name, connectors, graph, size, guid);
			return (serializer ?? new GraphSerializer()).Build(new DataReader(new MemoryStream(bytes)), factory, create, DiagramTests.ComponentEntry);
		}

		private static NodeFactory Registry() => new NodeFactory(new List<NodeFactoryEntry> { DiagramTests.Entry(DiagramTests.NodeType(1, 0)) });

		[Fact]
		public void ABoardWithNestedComponentBoardsLoadsEqual()
		{
			NodeFactory factory = Registry();
			Board inner = new Board(), innermost = new Board(), board = new Board();
			WorldState deep = Node(factory, 1, 5, 5, innermost);
			NodeModel leaf = new NodeModel(null, 50, "Leaf", DiagramTests.NodeType(50, 0).Connectors, innermost, new Point2(80, 40));
			Graph.ColorNode custom = new Graph.ColorNode(null, 51, "Custom", DiagramTests.NodeType(51, 0).Connectors, inner, new Point2(90, 40), null) { Boolean_1 = true, String_2 = "caption", Color_0 = Color.Red };
			factory.Add(DiagramTests.ComponentEntry(leaf));
			factory.Add(DiagramTests.ComponentEntry(custom));
			WorldState nested = Node(factory, 50, 10, 10, inner), first = Node(factory, 1, 0, 0, board), second = Node(factory, 51, 200, 0, board);
			WorldState dynamic = Node(factory, 1, 400, 0, board);
			dynamic.AddNode(new ConnectorModel("Extra", 7, ElementKind.Input, 0, new Point2(0f, 0.8f), Toggle.On));
			new SlotPair(new Slot(first, 2), new Slot(second, 1)).Connect();
			new SlotPair(new Slot(second, 2), new Slot(dynamic, 7)).Connect();
			dynamic.Label = "Label";
			((Shape)dynamic).IsVisible = false;
			board.AddMarker(new ColoredShape { Position = new Point2(-20, -20), Label = "Group", Color = Color.Blue });
			board.AddChildBoard(leaf);
			board.AddChildBoard(custom);
			byte[] saved = Save(board);

			Board loaded = Load(saved, Registry());
			Assert.Equal(saved, Save(loaded));
			Assert.Equal(new[] { "Leaf", "Custom" }, loaded.ChildBoards.Select(model => model.Name));
			Assert.IsType<Graph.ColorNode>(loaded.ChildBoards[1]);
			Assert.True(loaded.ChildBoards[1].Boolean_1);
			Assert.Equal(50, ((Board)loaded.ChildBoards[1].Graph).Regions.Single().Source.Int32_0);
			Assert.Single(((Board)loaded.ChildBoards[0].Graph).Regions);
			WorldState loadedDynamic = loaded.Regions.Single(node => node.ContainsNode(7));
			Assert.Equal(loaded.Regions.Single(node => node.Source.Int32_0 == 51), loadedDynamic.FindFirstLink(7).Owner);
			Assert.False(((Shape)loadedDynamic).IsVisible);
			Assert.Equal("Group", loaded.Markers.Single().Label);
		}

		[Fact]
		public void AnUnknownNodeTypeCannotBeLoaded()
		{
			Board board = new Board();
			Node(Registry(), 1, 0, 0, board);
			Assert.Throws<NodeNotSupportedException>(() => Load(Save(board), new NodeFactory(new List<NodeFactoryEntry>())));
		}

		private sealed class Messages : IMessageBoxService
		{
			public string Shown;

			public DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
			{
				Shown = text;
				return DialogResult.OK;
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void AFileThatIsNotAGraphOrIsCutShortIsRefusedAndTheDocumentStays(bool cutShort)
		{
			MainForm app = TestApp.Start();
			Board document = new Board();
			app.SetDocument(document, null);
			string path = Path.GetTempFileName();
			File.WriteAllText(path, "not a graph");
			if (cutShort)
			{
				app.Controller.RemoveNode((WorldState)app.NewNodeData((int)NodeAssembly.Data.Nodes.NodeModelId.PerlinNoiseGenerator).GetData(typeof(WorldState).ToString()));
				app.Save(path);
				File.WriteAllBytes(path, File.ReadAllBytes(path).Take(200).ToArray());
			}
			Messages messages = new Messages();
			ServiceLocator.Register<IMessageBoxService>(messages);
			try
			{
				app.Open(path);
				Assert.NotNull(messages.Shown);
				Assert.Same(document, app.Controller.CurrentBoard);
			}
			finally
			{
				ServiceLocator.Register<IMessageBoxService>(new MessageBoxService());
				File.Delete(path);
			}
		}

		[Fact]
		public void AWireWithoutItsBackLinkIsDroppedAndCounted()
		{
			NodeFactory factory = Registry();
			Board board = new Board();
			WorldState a = Node(factory, 1, 0, 0, board), b = Node(factory, 1, 200, 0, board), c = Node(factory, 1, 400, 0, board);
			new SlotPair(new Slot(a, 2), new Slot(b, 1)).Connect();
			a.AddLink(2, new Slot(c, 1));
			GraphSerializer serializer = new GraphSerializer();
			Board loaded = Load(Save(board), factory, serializer);
			Assert.Equal(1, serializer.AddedConnectionCount);
			Assert.Single(loaded.Regions[0].FindLinks(2));
		}
	}
}

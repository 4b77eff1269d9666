using System.IO;
using System.Linq;
using System.Windows.Forms;
using NodeAssembly.Data.Nodes;
using TerrainNodes;
using Xunit;
using NodeBase = TerrainNodes.NodeBase;
using NodeState = TerrainNodes.NodeState;

namespace TerrainApp.Tests.ImportExport
{
	public class ImportTests : FileJobs
	{
		[Fact]
		public void ImportNodeReadsItsFileShowsWhatIsWrongIsUndoneAndSavedWithIt()
		{
			NodeBase node = Drop(NodeModelId.ImportTerrain);
			Control editor = Editor(node);
			Assert.Equal("Terrain import file name is empty", Problems(editor));
			Edit<RawImportSettings>(node, settings => settings.FileName = At("heights.png"));
			Compute();
			Assert.EndsWith("heights.png does not exist or can't be read.", Problems(editor));
			Image("heights.png", 64, 32);
			Edit<RawImportSettings>(node, settings => settings.FileName = At("heights.png"));
			Compute();
			Assert.Equal(NodeState.Changed, node.State);
			Assert.Contains("Terrain: 64 x 32", node.Tooltip);
			// A file that goes is reported again when the editor opens.
			File.Move(At("heights.png"), At("moved.png"));
			Assert.EndsWith("heights.png does not exist or can't be read.", Problems(Editor(node)));
			History.Undo();
			Assert.Equal(At("heights.png"), ((RawImportSettings)node.NodeData).FileName);
			History.Redo();
			Edit<RawImportSettings>(node, settings => settings.FileName = At("moved.png"));
			string document = At("document.graph");
			app.Save(document);
			app.SetDocument(app.Load(document), document);
			Compute();
			NodeBase opened = (NodeBase)Document.Regions.Single();
			Assert.Equal(At("moved.png"), ((RawImportSettings)opened.NodeData).FileName);
			Assert.Contains("Terrain: 64 x 32", opened.Tooltip);
		}

		[Fact]
		public void ImportNodeReadsItsFileAgainWhenItChanges()
		{
			NodeBase node = Drop(NodeModelId.ImportTerrain);
			Edit<RawImportSettings>(node, settings => settings.FileName = Image("heights.png", 64, 32));
			Compute();
			File.Copy(Image("wider.png", 128, 32), At("heights.png"), true);
			for (int i = 0; i < 100 && !node.Tooltip.Contains("Terrain: 128 x 32"); i++)
			{
				System.Threading.Thread.Sleep(20);
				Compute();
			}
			Assert.Contains("Terrain: 128 x 32", node.Tooltip);
		}

		// What each import shows is wrong with its file: no name, a missing file, a type it can't
		// read, a tile of the wrong size, a tile set without placeholders.
		[Theory]
		[InlineData(NodeModelId.ImportTerrain, null, "No file name is given.")]
		[InlineData(NodeModelId.ImportTerrain, "notes.txt", "notes.txt can't be read. Unable to load texture info")]
		[InlineData(NodeModelId.ImportMeshTerrain, "notes.txt", "notes.txt is not supported.")]
		[InlineData(NodeModelId.ImportMeshTerrain, "missing.obj", "missing.obj does not exist or can't be read.")]
		[InlineData(NodeModelId.ImportMultiFilesTerrain, "tile_$x_$y.png", "tile_1_0.png is 32 wide instead of 64.")]
		[InlineData(NodeModelId.ImportMultiFilesTerrain, "tile_0_0.png", "The file name is no tile pattern: it needs an x and a y placeholder ($x and $y).")]
		[InlineData(NodeModelId.ImportColorMap, "missing.png", "missing.png does not exist or can't be read.")]
		public void ImportShowsWhatIsWrongWithItsFile(NodeModelId type, string file, string problem)
		{
			File.WriteAllText(At("notes.txt"), "notes");
			Image("tile_0_0.png", 64, 64);
			Image("tile_1_0.png", 32, 64);
			Image("tile_2_0.png", 64, 64);
			NodeBase node = Drop(type);
			Control editor = Editor(node);
			if (file != null)
			{
				SetFileName(node, At(file));
			}
			Compute();
			Assert.EndsWith(problem, Problems(editor));
			Assert.NotEqual(NodeState.Changed, node.State);
		}

		// The tile set is found around index (0, 0); a missing tile between two is bridged, a wider
		// gap ends the set.
		[Theory]
		[InlineData("0 0,1 0,0 1,1 1", "128 x 128")]
		[InlineData("1 1,2 1,1 2,2 2", "128 x 128")]
		[InlineData("0 0,2 0", "192 x 64")]
		[InlineData("0 0,3 0", "64 x 64")]
		public void TileSetIsFoundAroundTheOrigin(string tiles, string size)
		{
			foreach (string tile in tiles.Split(','))
			{
				Image("tile_" + tile.Replace(' ', '_') + ".png", 64, 64);
			}
			NodeBase node = Drop(NodeModelId.ImportMultiFilesTerrain);
			Edit<RawImportSettings>(node, settings => settings.FileName = At("tile_$x_$y.png"));
			Compute();
			Assert.Contains("Terrain: " + size, node.Tooltip);
		}
	}
}

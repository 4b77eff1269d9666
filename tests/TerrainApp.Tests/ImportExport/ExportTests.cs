using System.Collections.Generic;
using System.IO;
using System.Linq;
using NodeAssembly.Data.Nodes;
using TerrainNodes;
using Xunit;
using NodeBase = TerrainNodes.NodeBase;
using NodeState = TerrainNodes.NodeState;

namespace TerrainApp.Tests.ImportExport
{
	public class ExportTests : FileJobs
	{
		[Fact]
		public void ExportNodeWritesItsInputToAFileAndToTilesWithProgress()
		{
			NodeBase single = DropFedByGenerator(NodeModelId.ExportTerrain);
			NodeBase tiled = DropFedByGenerator(NodeModelId.MultiFileExportTerrain);
			Assert.True(single.IsPaused && tiled.IsPaused);
			Edit<HeightmapExportSettings>(single, settings => settings.FileName = At("out/heights.tif"));
			Edit<TiledHeightmapExportSettings>(tiled, settings =>
			{
				settings.FileName = At("tiles/tile_$x_$y.tif");
				settings.FileWidth = 512;
				settings.FileHeight = 512;
			});
			var job = (ExportJobBase)app.GraphEditor.GetExecution(single);
			Assert.Equal("The input to export is not computed.", MainForm.Export(job, value => { }));
			Poll();
			Assert.Equal(NodeState.Changed, single.State);
			List<float> progress = new List<float>();
			Assert.Null(MainForm.Export(job, progress.Add));
			Assert.Equal(1f, progress.Last());
			Assert.True(Directory.Exists(At("out")));
			var tiles = (GridExportJob)app.GraphEditor.GetExecution(tiled);
			List<string> written = new List<string>();
			tiles.ProgressChanged += written.Add;
			Assert.Null(MainForm.Export(tiles, progress.Add));
			Assert.Equal(new[] { "0_0", "1_0", "0_1", "1_1" }.Select(tile => At("tiles/tile_" + tile + ".tif")), written);
			Assert.Equal(1f, progress.Last());
		}

		// The export refuses a name that is no file's, a folder it can't make or find, an extension
		// it doesn't write and a tile pattern without placeholders.
		[Theory]
		[InlineData(NodeModelId.ExportTerrain, "heights.xyz", "The export writes no files of the type of")]
		[InlineData(NodeModelId.ExportTerrain, "a file/heights.png", "a file")]
		[InlineData(NodeModelId.ExportTerrain, "//nohost/share/heights.png", "The folder of //nohost/share/heights.png does not exist.")]
		[InlineData(NodeModelId.ExportTerrain, "..", ".. is no file name.")]
		[InlineData(NodeModelId.ExportMesh, "mesh.png", "The export writes no files of the type of")]
		[InlineData(NodeModelId.MultiFileExportTerrain, "tile.tif", "needs an x and a y placeholder ($x and $y).")]
		public void ExportRefusesAPathItCantWrite(NodeModelId type, string file, string problem)
		{
			File.WriteAllText(At("a file"), "");
			NodeBase node = DropFedByGenerator(type);
			string path = file.StartsWith("/") || file == ".." ? file : At(file);
			IGraphNode settings = (IGraphNode)System.Activator.CreateInstance(node.NodeData.GetType());
			settings.CopyFrom(node.NodeData);
			((IFileSettings)settings).FileName = path;
			app.GraphEditor.GetExecution(node).OnParameterChanged(settings);
			Poll();
			Assert.Contains(problem, MainForm.Export((ExportJobBase)app.GraphEditor.GetExecution(node), value => { }));
		}
	}
}

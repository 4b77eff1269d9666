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
			NodeBase single = DropFed(NodeModelId.ExportTerrain);
			NodeBase tiled = DropFed(NodeModelId.MultiFileExportTerrain);
			Assert.True(single.IsPaused && tiled.IsPaused);
			Edit<HeightmapExportSettings>(single, settings => settings.FileName = At("out/heights.tif"));
			Edit<TiledHeightmapExportSettings>(tiled, settings =>
			{
				settings.FileName = At("tiles/tile_$x_$y.tif");
				settings.FileWidth = 512;
				settings.FileHeight = 512;
			});
			var job = (ExportJobBase)Controller(single);
			Assert.Equal("The input to export is not computed.", MainForm.Export(job, value => { }));
			Compute();
			Assert.Equal(NodeState.Changed, single.State);
			List<float> progress = new List<float>();
			Assert.Null(MainForm.Export(job, progress.Add));
			Assert.Equal(1f, progress.Last());
			Assert.True(Directory.Exists(At("out")));
			var tiles = (GridExportJob)Controller(tiled);
			List<string> written = new List<string>();
			tiles.ProgressChanged += written.Add;
			Assert.Null(MainForm.Export(tiles, progress.Add));
			Assert.Equal(new[] { "0_0", "1_0", "0_1", "1_1" }.Select(tile => At("tiles/tile_" + tile + ".tif")), written);
			Assert.Equal(1f, progress.Last());
		}

		[Fact]
		public void EveryImportAndExportNodeOfThePaletteComputesAndIsSavedWithItsFile()
		{
			Image("tile_0_0.png", 64, 64);
			File.WriteAllText(At("mesh.obj"), "v 0 0 0");
			NodeBase[] imports = DropAll("Input");
			// Terrain exports are fed by a generator, mask and colour map exports by the imports; the
			// vector map exports, unfed, wait.
			NodeBase mask = imports.Single(node => node.Model.Int32_0 == (int)NodeModelId.ImportMask);
			NodeBase colorMap = imports.Single(node => node.Model.Int32_0 == (int)NodeModelId.ImportColorMap);
			NodeBase[] exports = Category("Output").Select(entry => DropFed((NodeModelId)entry.Node.Int32_0)).ToArray();
			foreach (NodeBase export in exports)
			{
				Wire(mask, ConnectorId.PrimaryOutputMask, export, ConnectorId.PrimaryInputMask);
				Wire(colorMap, ConnectorId.PrimaryOutputColorMap, export, ConnectorId.PrimaryInputColorMap);
			}
			Assert.Equal(10, imports.Length);
			Assert.Equal(9, exports.Length);
			foreach (NodeBase node in imports.Concat(exports))
			{
				string name = node.Model.Name;
				SetFileName(node, At(name.Contains("mesh") ? "mesh.obj" : name.Contains("multi") ? "tile_$x_$y.png" : "tile_0_0.png"));
			}
			Compute();
			Assert.All(imports.Concat(exports), node => Assert.Equal(node.Model.Name.Contains("vector") ? NodeState.Invalid : NodeState.Changed, node.State));
			Assert.All(exports.Where(node => !node.Model.Name.Contains("vector")), node => Assert.True(((ExportJobBase)Controller(node)).IsExporting));
			string document = At("document.graph");
			app.Save(document);
			app.SetDocument(app.Load(document), document);
			Compute();
			Assert.Equal(10 + 9 * 2, Document.Regions.Count);
			Assert.All(Document.Regions.Cast<NodeBase>(), node => Assert.Equal(node.Model.Name.Contains("vector") ? NodeState.Invalid : NodeState.Changed, node.State));
		}

		// The export refuses a name that is no file's, a folder it can't make or find, an extension
		// it doesn't write and a tile pattern without placeholders.
		[Theory]
		[InlineData(NodeModelId.ExportTerrain, "heights.xyz", "The export writes no files of the type of")]
		[InlineData(NodeModelId.ExportTerrain, "a file/heights.png", "a file")]
		[InlineData(NodeModelId.ExportTerrain, "..", "\"..\" is no file name.")]
		[InlineData(NodeModelId.MultiFileExportTerrain, "tile.tif", "needs an x and a y placeholder ($x and $y).")]
		public void ExportRefusesAPathItCantWrite(NodeModelId type, string file, string problem)
		{
			File.WriteAllText(At("a file"), "");
			NodeBase node = DropFed(type);
			SetFileName(node, file == ".." ? file : At(file));
			Compute();
			Assert.Contains(problem, MainForm.Export((ExportJobBase)Controller(node), value => { }));
		}
	}
}

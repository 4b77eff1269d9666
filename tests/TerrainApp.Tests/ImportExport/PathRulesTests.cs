using TerrainNodes;
using Xunit;
using PathKind = TerrainNodes.ExportJobBase.PathKind;
using PathStatus = TerrainNodes.ExportJobBase.PathStatus;

namespace TerrainApp.Tests.ImportExport
{
	/// <summary>
	/// The rules of tile file names and export paths.
	/// </summary>
	public class PathRulesTests
	{
		[Theory]
		[InlineData("t_$x_$y.png", 3, 4, "t_3_4.png", true)]
		[InlineData("$00x/$0y.tif", 7, 5, "007/05.tif", true)]
		[InlineData("$0000x_$00000y", 12345, 2, "12345_000002", true)]
		[InlineData("t_$x.png", 1, 2, "t_1.png", false)]
		public void TilePlaceholdersExpandWithTheirZeros(string pattern, int x, int y, string name, bool isPattern)
		{
			Assert.Equal(name, GridLayout.ExpandPlaceholders(pattern, x, y));
			Assert.Equal(isPattern, GridLayout.HasXYPlaceholders(pattern));
		}

		// Tiles step by their size less the overlap; the last is cut at the grid's edge.
		[Theory]
		[InlineData(1000, 256, 16, 5, 960, 40)]
		[InlineData(1024, 512, 0, 2, 512, 512)]
		[InlineData(200, 256, 16, 1, 0, 200)]
		public void TilesCoverTheGridWithTheirOverlap(int size, int tileSize, int overlap, int count, int lastOffset, int lastWidth)
		{
			TiledHeightmapExportSettings settings = new TiledHeightmapExportSettings { FileWidth = tileSize, FileHeight = tileSize, Overlapping = overlap };
			Assert.Equal(count, GridLayout.CountTilesNeeded(size, tileSize, overlap));
			Assert.Equal(lastOffset, GridLayout.ComputeTileOffset(count - 1, 0, settings).Item1);
			Assert.Equal(lastWidth, GridLayout.ComputeTileExtent(count - 1, 0, null, GridNative.GridOperations.CreateTerrain(size, size), settings).Item1);
		}

		[Theory]
		[InlineData("a", PathStatus.FileName, "a.png")]
		[InlineData("a.", PathStatus.FileName, "a..png")]
		[InlineData("a.png", PathStatus.Ambiguous, "a.png")]
		[InlineData("a.PNG", PathStatus.CaseMismatch, "a.PNG")]
		[InlineData("a.tif", PathStatus.Ambiguous, "a.png")]
		[InlineData("a.xyz", PathStatus.UnknownExtension, "a.xyz")]
		[InlineData("tiles/", PathStatus.Directory, "tiles/")]
		[InlineData("", PathStatus.Directory, "")]
		public void ExtensionIsClassifiedAndChangedToTheFormats(string path, PathStatus status, string changed)
		{
			string[] extensions = { ".png", ".tif" };
			Assert.Equal(status, ExportJobBase.ClassifyExtension(path, extensions));
			Assert.Equal(changed, ExportJobBase.ChangeExtensionIfNeeded(path, ".png", extensions));
		}

		[Theory]
		[InlineData("a.png", PathKind.Relative)]
		[InlineData(".", PathKind.Invalid)]
		[InlineData("...", PathKind.Invalid)]
		[InlineData(" a.png", PathKind.Invalid)]
		public void PathIsClassified(string path, PathKind kind)
		{
			Assert.Equal(kind, ExportJobBase.ClassifyPath(path));
		}
	}
}

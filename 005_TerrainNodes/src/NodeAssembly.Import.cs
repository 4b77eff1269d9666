/*
 * Imports terrain and mask data from files and works out where the tiles of a tiled heightmap lie.
 * TileCell carries one source path with its tile index and its offset inside the loaded region.
 * The single-file nodes return one such cell and load from one path, while RegionTerrainNode
 * returns one cell per tile. RegionTerrainNode probes the disk around tile (0,0) in Parse to find
 * the tile bounds, starts loading from the first existing tile, and passes CheckLoadedTiles to
 * StartLoad so the size of each tile in the active range is checked; those sizes feed GridColumns
 * and GridRows. Each node keeps a file watcher whose path is refreshed on Invalidate and which is
 * disposed before the base.
 */
using NodeAssembly.Data.Nodes;
using Core;
using GridNative;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Point = System.Drawing.Point;

namespace TerrainNodes
{
    /// <summary>
    /// Value type for one import source: Text is the path, X and Y the tile index used in the file
    /// name, OffsetX and OffsetY the tile's position relative to the first tile of the region.
    /// Single-file sources leave all four numbers at zero.
    /// </summary>
    public struct TileCell
    {
        private string text;
        private int offsetX;
        private int offsetY;
        private int x;
        private int y;

        public override string ToString()
        {
            // Offset first, then index, then text: OffsetX 1, OffsetY 0, X 3, Y 5 and Text "a"
            // give "{1,0}{3,5}a". The doubled braces in the interpolated string produce literal
            // braces.
            return $"{{{OffsetX},{OffsetY}}}{{{X},{Y}}}{Text}";
        }

        public string Text { get => text; set => text = value; }
        public int OffsetX { get => offsetX; set => offsetX = value; }
        public int OffsetY { get => offsetY; set => offsetY = value; }
        public int X { get => x; set => x = value; }
        public int Y { get => y; set => y = value; }
    }

    /// <summary>
    /// Single-file color-map import that reloads through a watcher bound to the current FileName.
    /// </summary>
    public sealed class MaskTileSource : ColorMapImportBase
    {
        private TileWatcher watcher;

        public MaskTileSource(ActivatedNode<RawImportSettings> node, NodeCallback repaintDelegate)
            : base(node, repaintDelegate)
        {
            // Single-file mode watches just the one path in FileName; Invalidate moves the watch
            // when that name changes.
            watcher = new TileWatcher(node, FileName, TileWatcher.WatchMode.SingleFile);
        }

        public override void Dispose()
        {
            watcher.Dispose();
            base.Dispose();
        }

        public override void Invalidate()
        {
            base.Invalidate();
            // The watcher path is set after the base invalidation, so it takes FileName as it
            // stands once the base has run.
            watcher.UpdatePath(FileName);
        }

        public override int MinCellCount
        {
            get
            {
                // Reports the color-map width; MaxCellCount below reports the height.
                return ColorMapWidth;
            }
        }

        public override int MaxCellCount
        {
            get
            {
                return ColorMapHeight;
            }
        }

        public IImportParameters Parameters
        {
            get
            {
                // Node.Data is cast on every read; data of another type raises
                // InvalidCastException here rather than at construction.
                return (IImportParameters)Node.Data;
            }
        }

        protected override List<TileCell> GetColorMapSources(RawImportSettings settings)
        {
            // One cell with only Text set; its index and offsets stay zero because the color map
            // is one file.
            return new List<TileCell>() { new TileCell() { Text = PathUtility.ResolvePath(GetFileName(settings)) } };
        }

        protected override void LoadFromFile()
        {
            LoadFromPath(FileName);
        }

        protected override bool ValidateFile(string path)
        {
            // Existence is the only check; the file's content is not examined here.
            return File.Exists(path);
        }
    }

    /// <summary>
    /// Single-file terrain import whose grid size is the size of the one grid it loads.
    /// </summary>
    public class ConnectorGridNode2 : TerrainImportOperation
    {
        private TileWatcher watcher;

        public ConnectorGridNode2(NodeBase node, NodeCallback repaintDelegate)
            : base(node, repaintDelegate)
        {
            // The size is read back from the primary output only when the node is active; an
            // inactive node leaves SubpartColumns and SubpartRows unchanged.
            watcher = new TileWatcher(node, FileName, TileWatcher.WatchMode.SingleFile);
            if (node.State != NodeState.Inactive)
            {
                GridHandle handle = PrimaryOutput;
                SubpartColumns = GridOperations.GetGridWidth(handle);
                SubpartRows = GridOperations.GetGridHeight(handle);
            }
        }

        public override void Dispose()
        {
            watcher.Dispose();
            base.Dispose();
        }

        public override void Invalidate()
        {
            base.Invalidate();
            watcher.UpdatePath(FileName);
        }

        public override int GridColumns
        {
            get
            {
                // One file is one tile, so the total width equals the subpart width, and GridRows
                // likewise the height.
                return SubpartColumns;
            }
        }

        public override int GridRows
        {
            get
            {
                return SubpartRows;
            }
        }

        public override bool IsRawImport
        {
            get
            {
                return Parameters.HasExtraFlag;
            }
        }

        public override IEnumerable<GridHandle> GridParts
        {
            get
            {
                // Only the primary output is listed; MultiOutputNode replaces this with four
                // slots.
                yield return PrimaryOutput;
            }
        }

        protected override void ResetDimensions()
        {
            base.ResetDimensions();
            PrimaryOutput = GridHandle.Empty;
        }

        protected override List<TileCell> GetFileEntries(IImportParameters parameters)
        {
            // One cell whose path comes from the parameters passed in, not from FileName.
            return new List<TileCell>() { new TileCell() { Text = PathUtility.ResolvePath(ComputeFileName(parameters)) } };
        }

        protected override void RunImport()
        {
            string path = PathUtility.ResolvePath(FileName);
            // Unlike RegionTerrainNode, no callback is passed, so no tile size check follows the
            // load.
            StartLoad(path, null);
        }

        protected override bool FileExists(string path)
        {
            return File.Exists(path);
        }
    }

    /// <summary>
    /// Four-slot form of the single-file terrain import; slots 1 to 3 switch between terrain and
    /// mask connectors with IsTerrainOutput in the same way as MultiOutputRegionNode.
    /// </summary>
    public sealed class MultiOutputNode : ConnectorGridNode2
    {
        public MultiOutputNode(ActivatedNode<RawImportSettings> node, NodeCallback repaintDelegate)
            : base(node, repaintDelegate)
        {
        }

        public GridHandle Input0
        {
            get
            {
                return PrimaryOutput;
            }
            set
            {
                PrimaryOutput = value;
            }
        }

        public GridHandle Input1
        {
            get
            {
                if (!IsTerrainOutput)
                {
                    return GetMaskOutput(ConnectorId.SecondaryOutputMask);
                }
                return GetTerrainOutput(ConnectorId.SecondaryOutputTerrain);
            }
            set
            {
                if (IsTerrainOutput)
                {
                    SetTerrainOutput(ConnectorId.SecondaryOutputTerrain, value);
                    return;
                }
                SetMaskOutput(ConnectorId.SecondaryOutputMask, value);
            }
        }

        public GridHandle Input2
        {
            get
            {
                if (!IsTerrainOutput)
                {
                    return GetMaskOutput(ConnectorId.TertiaryOutputMask);
                }
                return GetTerrainOutput(ConnectorId.ThirdOutputTerrain);
            }
            set
            {
                if (IsTerrainOutput)
                {
                    SetTerrainOutput(ConnectorId.ThirdOutputTerrain, value);
                    return;
                }
                SetMaskOutput(ConnectorId.TertiaryOutputMask, value);
            }
        }

        public GridHandle Input3
        {
            get
            {
                if (!IsTerrainOutput)
                {
                    return GetMaskOutput(ConnectorId.FourthOutputMask);
                }
                return GetTerrainOutput(ConnectorId.FourthOutputTerrain);
            }
            set
            {
                if (IsTerrainOutput)
                {
                    SetTerrainOutput(ConnectorId.FourthOutputTerrain, value);
                    return;
                }
                SetMaskOutput(ConnectorId.FourthOutputMask, value);
            }
        }

        public override IEnumerable<GridHandle> GridParts
        {
            get
            {
                // Slot 0 first, then slots 1 to 3, each read through its routing.
                return new List<GridHandle>() { Input0, Input1, Input2, Input3 };
            }
        }

        protected override void ResetDimensions()
        {
            base.ResetDimensions();
            // Clearing goes through the routing, so only the connectors of the current output kind
            // are emptied.
            Input1 = GridHandle.Empty;
            Input2 = GridHandle.Empty;
            Input3 = GridHandle.Empty;
        }
    }

    /// <summary>
    /// Import for a heightmap split into numbered tiles. The file name holds a tile pattern, Parse
    /// finds which tile indices exist on disk, and the total size is a uniform subpart size for all
    /// tiles except the last column and last row, which carry their own size.
    /// </summary>
    public class RegionTerrainNode : TerrainImportOperation
    {
        /// <summary>
        /// True once Parse has run for the current settings, whatever it found; FileExists then
        /// reuses Range instead of probing the disk again. Invalidate and OnParameterChanged set it
        /// back to false.
        /// </summary>
        private bool isCacheEnabled = false;
        private TileWatcher watcher;
        private TileBounds range;

        /// <summary>
        /// Width of the tiles in the last column of the active range, set by CheckTileSizes;
        /// GridColumns reads .Value, so it needs that check to have run, or Nullable throws
        /// InvalidOperationException.
        /// </summary>
        private int? lastColumnWidth;

        /// <summary>
        /// Height of the tiles in the last row, set by CheckTileSizes and read by GridRows under
        /// the same rule.
        /// </summary>
        private int? lastRowHeight;

        /// <summary>
        /// Latches a Complete result from GetLoadMode so later calls skip the base; Invalidate
        /// clears it.
        /// </summary>
        private bool loadComplete = false;

        public RegionTerrainNode(ActivatedNode<RawImportSettings> node, NodeCallback repaintDelegate)
            : base(node, repaintDelegate)
        {
            // The watcher covers the whole tile set and starts from the name computed from
            // Parameters; later updates use FileName.
            watcher = new TileWatcher(node, ComputeFileName(Parameters), TileWatcher.WatchMode.TileSet);
            if (node.State != NodeState.Inactive)
            {
                // An active node scans for tiles and starts loading during construction.
                RunImport();
            }
        }

        public override void Dispose()
        {
            watcher.Dispose();
            base.Dispose();
        }

        public override void Invalidate()
        {
            // The cache flag is cleared before base.Invalidate, so any FileExists call from then
            // on probes the disk again instead of reusing the old Range.
            watcher.UpdatePath(FileName);
            IsCacheEnabledProperty = false;
            base.Invalidate();
            loadComplete = false;
        }

        public override void OnParameterChanged(IGraphNode item)
        {
            // The new settings come from the changed item, not from Parameters; the as cast yields
            // null when item is not RawImportSettings.
            string value = PathUtility.ResolvePath(ComputeFileName(item as RawImportSettings));
            IsCacheEnabledProperty = false;
            // FileExists runs Parse here because the flag was just cleared; an empty path or no
            // tile found deactivates the node and drops its output before the base handles the
            // change.
            if (string.IsNullOrEmpty(value) || !FileExists(value))
            {
                Node.State = NodeState.Inactive;
                ResetDimensions();
            }
            base.OnParameterChanged(item);
        }

        public override int GridColumns
        {
            get
            {
                // Full tiles plus the last column: SubpartColumns 256, Columns 3 and
                // lastColumnWidth 100 give 256 * 2 + 100 = 612.
                return SubpartColumns * (Columns - 1) + lastColumnWidth.Value;
            }
        }

        public override int GridRows
        {
            get
            {
                // Same sum for rows: SubpartRows for each full row, lastRowHeight for the last
                // one.
                return SubpartRows * (Rows - 1) + lastRowHeight.Value;
            }
        }

        public override bool IsRawImport
        {
            get
            {
                return Parameters.HasExtraFlag;
            }
        }

        public override IEnumerable<GridHandle> GridParts
        {
            get
            {
                // Only the primary output; MultiOutputRegionNode lists three more slots.
                yield return PrimaryOutput;
            }
        }

        public bool IsCacheEnabledProperty
        {
            get
            {
                return isCacheEnabled;
            }
            protected set
            {
                isCacheEnabled = value;
            }
        }

        /// <summary>
        /// Min- and max-indices in the heightmap file name.
        /// </summary>
        public TileBounds Range
        {
            // Null when the file name has no tile pattern or no tile was found near index (0,0);
            // Parse sets it, called from RunImport, FileExists and OnParameterChanged.
            get
            {
                return range;
            }
        }

        public TileBounds ActiveRangeTemplateScaled
        {
            get
            {
                // Built straight from the parameters: Row and RowCount give the X limits,
                // SubpartCount and LodLevel the Y limits, all inclusive.
                return new TileBounds()
                {
                    MinX = Parameters.Row,
                    MinY = Parameters.SubpartCount,
                    MaxX = Parameters.RowCount,
                    MaxY = Parameters.LodLevel
                };
            }
        }

        public TileBounds ActiveRangeTemplate
        {
            get
            {
                // With clamping off the whole parsed Range is used; with it on, the limits from
                // the parameters, whether or not those tiles exist.
                if (!Parameters.IsClampEnabled)
                {
                    return Range;
                }
                return ActiveRangeTemplateScaled;
            }
        }

        /// <summary>
        /// X-extension of <see cref="Range" />, which corresponds to the number of horizontal tiles.
        /// </summary>
        public int BoundsWidth
        {
            get
            {
                // Limits are inclusive: MinX -1 and MaxX 2 give 4 tiles.
                return Range.MaxX - Range.MinX + 1;
            }
        }

        /// <summary>
        /// Y-extension of <see cref="Range" />, which corresponds to the number of vertical tiles.
        /// </summary>
        public int BoundsHeight
        {
            get
            {
                return Range.MaxY - Range.MinY + 1;
            }
        }

        /// <summary>
        /// Tile-count per row in template mode.
        /// </summary>
        public int Columns
        {
            get
            {
                if (!Parameters.IsClampEnabled)
                {
                    return BoundsWidth;
                }
                // Same inclusive count over the clamped X limits, so Columns matches the width of
                // ActiveRangeTemplate in both modes.
                return Parameters.RowCount - Parameters.Row + 1;
            }
        }

        /// <summary>
        /// Tile-count per column in template mode.
        /// </summary>
        public int Rows
        {
            get
            {
                if (!Parameters.IsClampEnabled)
                {
                    return BoundsHeight;
                }
                // Likewise for Y: LodLevel 5 and SubpartCount 2 give 4 rows.
                return Parameters.LodLevel - Parameters.SubpartCount + 1;
            }
        }

        protected override void ResetDimensions()
        {
            base.ResetDimensions();
            // Drops the primary output after the base reset; MultiOutputRegionNode clears its
            // extra slots after calling this.
            PrimaryOutput = GridHandle.Empty;
        }

        protected override List<TileCell> GetFileEntries(IImportParameters parameters)
        {
            List<TileCell> list = new List<TileCell>();
            int displayMinX; int displayMinY; int displayMaxX; int displayMaxY;
            // With clamping on the limits come from the parameters passed in; with it off, from
            // the stored Range.
            if (parameters.IsClampEnabled)
            {
                displayMinX = parameters.Row;
                displayMinY = parameters.SubpartCount;
                displayMaxX = parameters.RowCount;
                displayMaxY = parameters.LodLevel;
            }
            else
            {
                displayMinX = Range.MinX;
                displayMinY = Range.MinY;
                displayMaxX = Range.MaxX;
                displayMaxY = Range.MaxY;
            }
            // Row-major order: every X for the first Y, then the next Y.
            for (int y = displayMinY; y <= displayMaxY; y++)
            {
                for (int x = displayMinX; x <= displayMaxX; x++)
                {
                    string path = GridLayout.FormatTilePath(
                        PathUtility.ResolvePath(ComputeFileName(parameters)), x, y);
                    // OffsetX counts from the left edge of the listed range, so its first tile
                    // gets 0.
                    int relX = x - displayMinX;
                    // ForceReload flips the vertical offset: with MinY 2 and MaxY 4, tile row 2
                    // gets OffsetY 0 normally and 2 when flipped.
                    int relY = parameters.ForceReload ?
                    displayMaxY - y : y - displayMinY;
                    TileCell file = new TileCell()
                    {
                        Text = path,
                        X = x,
                        Y = y,
                        OffsetX = relX,
                        OffsetY = relY
                    };
                    list.Add(file);
                }
            }
            return list;
        }

        protected override void RunImport()
        {
            string path = PathUtility.ResolvePath(FileName);
            // An empty resolved path fails at once, before any disk probing.
            if (string.IsNullOrEmpty(path))
            {
                OnLoadFailed(path);
                return;
            }
            // Parse fills Range; the load starts only when a tile was found, from the first
            // existing tile of ActiveRangeTemplate, with CheckLoadedTiles as the callback for the
            // size check.
            Parse(path);
            if (Range != null)
            {
                string filePath = Enumerate(Parameters);
                StartLoad(filePath, CheckLoadedTiles);
                return;
            }
            // Calls the override below, which chooses between the base failure and exception
            // paths.
            OnLoadFailed(path);
        }

        protected override bool FileExists(string path)
        {
            // Parses at most once per settings change; while the flag is set, the given path is
            // not used and the cached Range answers.
            if (!IsCacheEnabledProperty)
            {
                Parse(path);
            }
            return Range != null;
        }

        protected override LoadMode2 GetLoadMode()
        {
            // Once Complete has been seen it stays Complete without asking the base, until
            // Invalidate clears the latch.
            if (loadComplete)
            {
                return LoadMode2.Complete;
            }
            LoadMode2 mode = base.GetLoadMode();
            if (mode == LoadMode2.Complete)
            {
                loadComplete = true;
            }
            return mode;
        }

        protected override void OnLoadFailed(string path)
        {
            // A file name without a tile pattern is reported through OnLoadException instead of
            // OnLoadFailed.
            if (!GridLayout.IsTilePattern(ComputeFileName(Parameters)))
            {
                base.OnLoadException(path);
                return;
            }
            base.OnLoadFailed(path);
        }

        private string Enumerate(IImportParameters parameters)
        {
            // Returns the first existing tile in row-major order over the active range, or null
            // when none of them exists.
            TileBounds value = ActiveRangeTemplate;
            for (int i = value.MinY; i <= value.MaxY; i++)
            {
                for (int j = value.MinX; j <= value.MaxX; j++)
                {
                    string result = GridLayout.FormatTilePath(
                        PathUtility.ResolvePath(ComputeFileName(parameters)), j, i);
                    if (File.Exists(result))
                    {
                        return result;
                    }
                }
            }
            return null;
        }

        private void Parse(string path)
        {
            // A name without a tile pattern sets the flag with a null Range, so FileExists reports
            // false without probing until settings change.
            if (!GridLayout.IsTilePattern(ComputeFileName(Parameters)))
            {
                IsCacheEnabledProperty = true;
                range = null;
                return;
            }
            Point? tile = null;
            // Searches square rings around tile (0,0) for a starting tile: ring 0 is (0,0) itself,
            // ring 1 the eight tiles around it, up to ring 8, covering indices -8 to 8 on both
            // axes.
            for (int i = 0; i <= 8; i++)
            {
                Point left = new Point(-i, -i);
                Point right = new Point(i, i);
                tile = FindTile(path, left, right);
                if (tile.HasValue)
                {
                    break;
                }
            }
            if (!tile.HasValue)
            {
                IsCacheEnabledProperty = true;
                range = null;
                return;
            }
            // The box starts as the single found tile and grows one step per side per pass.
            Point left_ = tile.Value;
            Point right_ = tile.Value;
            while (true)
            {
                // Each side probe checks a strip two tiles wide next to the box, one and two steps
                // out, so one missing column or row of tiles does not stop the growth; the four
                // probes cover lower X, higher X, lower Y and higher Y.
                bool flag = (FindTile(path, new Point(left_.X - 2, left_.Y),
                    new Point(left_.X - 1, right_.Y)).HasValue);
                bool flag2 = (FindTile(path, new Point(right_.X + 1, left_.Y),
                    new Point(right_.X + 2, right_.Y)).HasValue);
                bool flag3 = (FindTile(path, new Point(left_.X, left_.Y - 2),
                    new Point(right_.X, left_.Y - 1)).HasValue);
                bool flag4 = (FindTile(path, new Point(left_.X, right_.Y + 1),
                    new Point(right_.X, right_.Y + 2)).HasValue);
                // When two neighbouring sides found nothing, the two-by-two block at their shared
                // corner is probed; a hit sets both flags, so a tile reachable only diagonally
                // still widens the box in both directions.
                if (!flag && !flag3)
                {
                    flag = (flag3 = (FindTile(path, left_ - new Size(2, 2), left_ - new Size(1, 1)).HasValue));
                }
                if (!flag2 && !flag3)
                {
                    flag2 = (flag3 = (FindTile(path, new Point(right_.X + 1, left_.Y - 2),
                        new Point(right_.X + 2, left_.Y - 1)).HasValue));
                }
                if (!flag4 && !flag)
                {
                    flag4 = (flag = (FindTile(path, new Point(left_.X - 2, right_.Y + 1),
                        new Point(left_.X - 1, right_.Y + 2)).HasValue));
                }
                if (!flag4 && !flag2)
                {
                    flag4 = (flag2 = (FindTile(path,
                        right_ + new Size(1, 1), right_ + new Size(2, 2)).HasValue));
                }
                if (flag)
                {
                    left_.X--;
                }
                if (flag2)
                {
                    right_.X++;
                }
                if (flag3)
                {
                    left_.Y--;
                }
                if (flag4)
                {
                    right_.Y++;
                }
                // Stops once no probe finds a tile. Example with tiles only at (0,0) and (2,0):
                // the first pass finds (2,0) in strip x 1..2 and MaxX becomes 1, the second finds
                // it in strip 2..3 and MaxX becomes 2, the third finds nothing.
                if (!flag && !flag2 && !flag3 && !flag4)
                {
                    break;
                }
            }
            range = new TileBounds()
            {
                MinX = left_.X,
                MaxX = right_.X,
                MinY = left_.Y,
                MaxY = right_.Y,
            };
            // The flag is set on success too, so the result is reused until the next invalidation.
            IsCacheEnabledProperty = true;
        }

        /// <summary>
        /// Checks every tile on the border of the inclusive rectangle from start to end: along row
        /// start.Y, down column end.X, back along row end.Y, back up column start.X, returning the
        /// first existing tile or null. In a strip two tiles wide every tile is on the border, so
        /// Parse's side probes cover whole strips.
        /// </summary>
        private Point? FindTile(string path, Point start, Point end)
        {
            for (int i = start.X; i < end.X; i++)
            {
                if (IsFile(path, i, start.Y))
                {
                    return new Point(i, start.Y);
                }
            }
            for (int j = start.Y; j <= end.Y; j++)
            {
                if (IsFile(path, end.X, j))
                {
                    return new Point(end.X, j);
                }
            }
            for (int k = end.X; k > start.X; k--)
            {
                if (IsFile(path, k, end.Y))
                {
                    return new Point(k, end.Y);
                }
            }
            for (int l = end.Y; l > start.Y; l--)
            {
                if (IsFile(path, start.X, l))
                {
                    return new Point(start.X, l);
                }
            }
            return null;
        }

        private bool IsFile(string path, int x, int y)
        {
            // A tile exists when the path with its indices filled in names an existing file.
            return File.Exists(GridLayout.FormatTilePath(path, x, y));
        }

        private void CheckTileSizes()
        {
            // Only the active range is checked; with clamping on these limits come from the
            // parameters.
            TileBounds bounds = ActiveRangeTemplate;
            lastColumnWidth = null;
            lastRowHeight = null;
            GridLoader loader = new GridLoader();
            // Load errors are dropped by this empty handler; a tile that fails to load is skipped
            // instead of being size-checked.
            Action<Exception> exception = delegate
            {
            };
            for (int i = bounds.MinY; i <= bounds.MaxY; i++)
            {
                for (int j = bounds.MinX; j <= bounds.MaxX; j++)
                {
                    string text = GridLayout.FormatTilePath(
                        PathUtility.ResolvePath(ComputeFileName(Parameters)), j, i);
                    if (loader.Load(text, exception, false) == OpResult.Success)
                    {
                        // The check stops at the first mismatch, and the last sizes still fall
                        // back below, so GridColumns and GridRows have a value for the size check.
                        if (CheckWidth(text, j, i, bounds,
                            loader.Width) == ValidationResult.Invalid)
                        {
                            Node.State = NodeState.Inactive;
                            // Setting i to MaxY and breaking ends both loops, since the outer
                            // increment then moves i past MaxY.
                            i = bounds.MaxY; break;
                        }
                        if (CheckHeight(text, j, i, bounds,
                            loader.Height) == ValidationResult.Invalid)
                        {
                            Node.State = NodeState.Inactive;
                            i = bounds.MaxY; break;
                        }
                    }
                }
            }
            // When no tile of the last column loaded, its width falls back to the full subpart
            // width.
            if (!lastColumnWidth.HasValue)
            {
                lastColumnWidth = SubpartColumns;
            }
            if (!lastRowHeight.HasValue)
            {
                lastRowHeight = SubpartRows;
            }
        }

        private ValidationResult CheckWidth(string path, int x, int y, TileBounds bounds, int width)
        {
            // Tiles in the last column may differ in width from the rest but must all match the
            // first one checked; every other tile must be exactly SubpartColumns wide. Example:
            // SubpartColumns 256, last-column tiles 100 then 120 wide: the second fails with
            // expected width 100.
            if (x == bounds.MaxX)
            {
                if (!lastColumnWidth.HasValue)
                {
                    lastColumnWidth = new int?(width);
                }
                else if (width != lastColumnWidth.Value)
                {
                    RaiseFailure(new WidthMismatchException()
                    {
                        Path = path,
                        Width = width,
                        ExpectedWidth = lastColumnWidth.Value
                    });
                    return ValidationResult.Invalid;
                }
            }
            else if (width != SubpartColumns)
            {
                RaiseFailure(new WidthMismatchException()
                {
                    Path = path,
                    Width = width,
                    ExpectedWidth = SubpartColumns
                });
                return ValidationResult.Invalid;
            }
            return ValidationResult.Valid;

        }

        private ValidationResult CheckHeight(string path, int x, int y, TileBounds bounds, int height)
        {
            // Same rule for height: the last row takes lastRowHeight from its first tile, every
            // other row must be SubpartRows high.
            if (y == bounds.MaxY)
            {
                if (!lastRowHeight.HasValue)
                {
                    lastRowHeight = new int?(height);
                }
                else if (height != lastRowHeight.Value)
                {
                    RaiseFailure(new HeightMismatchException()
                    {
                        Path = path,
                        Height = height,
                        ExpectedHeight = lastRowHeight.Value
                    });
                    return ValidationResult.Invalid;
                }
            }
            else if (height != SubpartRows)
            {
                RaiseFailure(new HeightMismatchException()
                {
                    Path = path,
                    Height = height,
                    ExpectedHeight = SubpartRows
                });
                return ValidationResult.Invalid;
            }
            return ValidationResult.Valid;

        }

        private void CheckLoadedTiles()
        {
            // CheckTileSizes can itself deactivate the node; a node that is already inactive is
            // not checked.
            if (Node.State != NodeState.Inactive)
            {
                CheckTileSizes();
            }
        }

        private enum ValidationResult : int
        {
            Valid = 0,
            Invalid = 1
        }
    }

    /// <summary>
    /// Inclusive tile-index limits; being a class, a null reference stands for no tiles found.
    /// </summary>
    public sealed class TileBounds
    {
        public TileBounds()
        {
        }

        public int MinX { get; set; }

        public int MaxX { get; set; }

        public int MinY { get; set; }

        public int MaxY { get; set; }
    }
}

/*
 * Exports an RGB grid as tile files on the worker thread, using the same tiling steps as the
 * heightmap tile job. TileCounts comes from the size of Grid together with FileWidth, FileHeight
 * and Overlapping. ExportTiles sets tileY and tileX before each read of OutputPath, creates the
 * folder and writes the tile through the native RGB export. Unlike the heightmap job, it passes no
 * value range and no exportFlags, and it raises no per-tile event.
 */
using GridNative;
using Core;
using NodeAssembly.Data.Nodes;
using System;
namespace TerrainNodes
{
    public sealed class RgbGridExportJob : RgbGridExportBase
    {
        /// <summary>
        /// GetFileWidth and GetFileHeight pass these same 64 and 32768 as literal bounds, and
        /// GetOverlap uses 0 and 16.
        /// </summary>
        public const uint WidthFlagsMin = 64u;

        public const uint WidthFlagsMax = 32768u;

        public const uint NoFlags = 0u;

        public const uint OverlapFlags = 16u;

        private ActivatedNode<TiledExportSettings> settingsNode;

        private int completedUnits;

        private int tileX;

        private int tileY;
        public ActivatedNode<TiledExportSettings> SettingsNode
        {
            get
            {
                return this.settingsNode;
            }
            private set
            {
                this.settingsNode = value;
            }
        }
        public Tuple<int, int> TileCounts
        {
            get
            {
                return this.ComputeTileCounts(this.SettingsNode.Instance);
            }
        }
        public string TileFilePath
        {
            get
            {
                return PathUtility.NormalizePath(this.ResolveOutputPath(this.SettingsNode.Instance));
            }
        }
        public override string OutputPath
        {
            get
            {
                // Built from tileX and tileY, so it names the tile ExportTiles is on, or the last
                // tile it reached.
                return GridLayout.ExpandPlaceholders(this.TileFilePath, this.tileX, this.tileY);
            }
        }
        protected override int TotalUnits
        {
            get
            {
                Tuple<int, int> tuple = this.TileCounts;
                // Counts one FileHeight per tile: 2 columns by 2 rows at a FileHeight of 512 gives
                // 2048 units.
                return tuple.Item1 * tuple.Item2 * this.SettingsNode.Instance.FileHeight;
            }
        }
        protected override int ProgressOffset
        {
            get
            {
                return this.completedUnits;
            }
        }
        public RgbGridExportJob(ActivatedNode<TiledExportSettings> node, NodeCallback callback) : base(node, callback)
        {
            this.SettingsNode = node;
        }
        /// <summary>
        /// True only when the path holds X and Y placeholders, which OutputPath fills in for each
        /// tile.
        /// </summary>
        public bool IsValidPath(string path)
        {
            return GridLayout.HasXYPlaceholders(path);
        }
        public uint GetFileWidth(TiledExportSettings settings)
        {
            return this.method_9(NodeAssembly.Data.Nodes.ConnectorId.FileWidth, (uint)settings.FileWidth, 64u, 32768u);
        }
        public uint GetFileHeight(TiledExportSettings settings)
        {
            return this.method_9(NodeAssembly.Data.Nodes.ConnectorId.FileHeight, (uint)settings.FileHeight, 64u, 32768u);
        }
        public uint GetOverlap(TiledExportSettings settings)
        {
            return this.method_9(NodeAssembly.Data.Nodes.ConnectorId.Overlapping, (uint)settings.Overlapping, 0u, 16u);
        }
        /// <summary>
        /// Counts tiles along each axis from the size of Grid, the file size and the overlap; Item1
        /// is the number of columns and Item2 the number of rows.
        /// </summary>
        public Tuple<int, int> ComputeTileCounts(TiledExportSettings settings)
        {
            GridHandle grid = this.Grid;
            int gridWidth = GridOperations.GetGridWidth(grid);
            int gridHeight = GridOperations.GetGridHeight(grid);
            int overlap = settings.Overlapping;
            int item = GridLayout.CountTilesNeeded(gridWidth, settings.FileWidth, overlap);
            int item2 = GridLayout.CountTilesNeeded(gridHeight, settings.FileHeight, overlap);
            return Tuple.Create<int, int>(item, item2);
        }
        public override void StartExport(Action onFailure)
        {
            Func<bool> predicate = new Func<bool>(this.ExportTiles);

            // Reset before the worker starts, so that Progress does not carry over tiles from an
            // earlier run.
            this.completedUnits = 0;
            this.StartWorker(predicate, onFailure);
        }
        private bool ExportTiles()
        {
            GridHandle grid = this.Grid;
            string channelName = EnumNames.GetName<ChannelKind>(this.SettingsNode.Instance.FileFormat);
            bool enabled = true;
            Tuple<int, int> tuple = this.TileCounts;
            for (int i = 0; i < tuple.Item2; i++)
            {
                // tileY and tileX must be set before OutputPath is read, because OutputPath builds
                // the path from them.
                this.tileY = i;
                for (int j = 0; j < tuple.Item1; j++)
                {
                    this.tileX = j;
                    string text = this.OutputPath;
                    try
                    {
                        // If the folder cannot be created, the export returns false and
                        // StartWorker runs the failure action.
                        this.EnsureDirectory(text);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    Tuple<int, int> tuple2 = GridLayout.ComputeTileOffset(j, i, this.SettingsNode.Instance);
                    Tuple<int, int> tuple3 = GridLayout.ComputeTileExtent(j, i, this.SourceNode, this.Grid, this.SettingsNode.Instance);
                    // doneUnits and stopRequested are passed by ref, so the native call works on
                    // these fields rather than on copies.
                    if (!GridOperations.ExportPartOfRgbGrid(grid, tuple2.Item1, tuple2.Item2, tuple3.Item1, tuple3.Item2, text, channelName, enabled, ref this.doneUnits, ref this.stopRequested))
                    {
                        return false;
                    }
                    // A stop after a tile ends the export with true, which StartWorker handles the
                    // same way as success.
                    if (this.stopRequested != 0)
                    {
                        return true;
                    }
                    // Adds the finished tile's FileHeight to completedUnits and restarts doneUnits
                    // at 0 for the next tile.
                    this.completedUnits += this.SettingsNode.Instance.FileHeight;
                    this.doneUnits = 0;
                }
            }
            // Cleared so that once StartWorker sets doneUnits to TotalUnits, Progress comes out at
            // exactly 1.
            this.completedUnits = 0;
            return true;
        }
    }
}

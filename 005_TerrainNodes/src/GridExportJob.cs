/*
 * Exports a heightmap grid as a set of tile files on the worker thread that StartWorker creates.
 * TileCounts splits the input grid into columns and rows using FileWidth, FileHeight and
 * Overlapping. ExportTiles walks the rows, then the columns within each row, setting tileY and
 * tileX so that OutputPath expands the placeholders in TileFilePath for that tile. It then writes
 * the tile through the native grid export. completedUnits grows by FileHeight for each finished
 * tile and feeds ProgressOffset, while doneUnits counts progress within the current tile.
 */
using GridNative;
using Core;
using Graph;
using NodeAssembly.Data.Nodes;
using System;
namespace TerrainNodes
{
    public sealed class GridExportJob : GridExportBase
    {
        /// <summary>
        /// The same 64 and 32768 appear as literals in GetFileWidth and GetFileHeight, and 0 and 16
        /// appear as the bounds in GetOverlap.
        /// </summary>
        public const uint WidthFlagsMin = 64u;

        public const uint WidthFlagsMax = 32768u;

        public const uint NoFlags = 0u;

        public const uint OverlapFlags = 16u;

        private ActivatedNode<TiledHeightmapExportSettings> settingsNode;

        private int completedUnits;

        private int tileX;

        private int tileY;

        /// <summary>
        /// Raised on the worker thread with each tile's path, just before that tile is written.
        /// </summary>
        public event Action<string> ProgressChanged;
        public ActivatedNode<TiledHeightmapExportSettings> SettingsNode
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
                // Depends on tileX and tileY, so it names the tile ExportTiles is on, or the last
                // tile it reached.
                return GridLayout.ExpandPlaceholders(this.TileFilePath, this.tileX, this.tileY);
            }
        }
        protected override int TotalUnits
        {
            get
            {
                Tuple<int, int> tuple = this.TileCounts;
                // Counts one FileHeight per tile: 3 columns by 2 rows at a FileHeight of 1024
                // gives 6144.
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
        public GridExportJob(ActivatedNode<TiledHeightmapExportSettings> node, NodeCallback callback) : base(node, callback)
        {
            this.SettingsNode = node;
        }
        public bool IsValidPath(string path)
        {
            // True only when the path holds X and Y placeholders, which OutputPath fills in for
            // each tile.
            return GridLayout.HasXYPlaceholders(path);
        }
        public uint GetFileWidth(TiledHeightmapExportSettings settings)
        {
            return this.method_9(NodeAssembly.Data.Nodes.ConnectorId.FileWidth, (uint)settings.FileWidth, 64u, 32768u);
        }
        public uint GetFileHeight(TiledHeightmapExportSettings settings)
        {
            return this.method_9(NodeAssembly.Data.Nodes.ConnectorId.FileHeight, (uint)settings.FileHeight, 64u, 32768u);
        }
        public uint GetOverlap(TiledHeightmapExportSettings settings)
        {
            return this.method_9(NodeAssembly.Data.Nodes.ConnectorId.Overlapping, (uint)settings.Overlapping, 0u, 16u);
        }
        /// <summary>
        /// Counts tiles along each axis from the input grid's size, the file size and the shared
        /// overlap; Item1 is the number of columns and Item2 the number of rows.
        /// </summary>
        public Tuple<int, int> ComputeTileCounts(TiledHeightmapExportSettings settings)
        {
            GridHandle grid = this.InputGrid;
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
            // Reset before starting so that progress does not include tiles from an earlier run.
            this.completedUnits = 0;
            this.StartWorker(predicate, onFailure);
        }
        private bool ExportTiles()
        {
            GridHandle grid = this.InputGrid;
            string tileFilePath = PathUtility.NormalizePath(this.ResolveOutputPath(this.SettingsNode.Instance));
            string channelName = EnumNames.GetName<ChannelKind>(this.SettingsNode.Instance.FileFormat);
            bool enabled = true;
            float minValue;
            float maxValue;
            // Sets the value range passed to the export: the user's heights when enabled,
            // otherwise the grid's own minimum and maximum. Without a primary input terrain the
            // range is 0 to 1.
            if (this.HasPrimaryInputTerrain)
            {
                if (this.SettingsNode.Instance.UseMinAndMaxHeights)
                {
                    minValue = this.GetMinHeight(this.SettingsNode.Instance);
                    maxValue = this.GetMaxHeight(this.SettingsNode.Instance);
                }
                else
                {
                    minValue = GridOperations.GetGridMinValue(grid);
                    maxValue = GridOperations.GetGridMaxValue(grid);
                }
            }
            else
            {
                minValue = 0f;
                maxValue = 1f;
            }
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
                    Action<string> action = this.ProgressChanged;
                    // Copied to a local so that a handler removed between the null check and the
                    // call cannot cause a call on null.
                    if (action != null)
                    {
                        action(text);
                    }
                    try
                    {
                        // A folder that cannot be created fails the whole export, and StartWorker
                        // then runs the failure action.
                        this.EnsureDirectory(text);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    Tuple<int, int> tuple2 = GridLayout.ComputeTileOffset(j, i, this.SettingsNode.Instance);
                    Tuple<int, int> tuple3 = GridLayout.ComputeTileExtent(j, i, this.SourceNode, this.InputGrid, this.SettingsNode.Instance);
                    if (!GridOperations.ExportPartOfGrid(grid, tuple2.Item1, tuple2.Item2, tuple3.Item1, tuple3.Item2, text, channelName, enabled, minValue, maxValue, ref this.doneUnits, ref this.stopRequested, this.exportFlags))
                    {
                        return false;
                    }
                    // A stop after a tile ends the loop with true, which StartWorker handles the
                    // same way as success.
                    if (this.stopRequested != 0)
                    {
                        return true;
                    }
                    // Moves the finished tile into completedUnits and restarts doneUnits for the
                    // next tile.
                    this.completedUnits += this.SettingsNode.Instance.FileHeight;
                    this.doneUnits = 0;
                }
            }
            // Cleared so that once StartWorker sets doneUnits to TotalUnits, Progress is
            // TotalUnits/TotalUnits, which is exactly 1.
            this.completedUnits = 0;
            return true;
        }
    }
}

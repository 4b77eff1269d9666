/*
 * Imports terrain, mask or color-map grids from files into a graph node, loading either straight
 * from the files, from caches kept by TerrainImportService, or partly from each. UpdateState
 * starts the import once per invalidation, and StartLoad records the grid's dimensions and bit
 * depth. CreateTask then picks a load task from the cache state that GetLoadMode reports. Heights
 * are mapped through the minimum height and span parameters unless samples are 32-bit. After a
 * full load, OnHandlerCompleted refreshes the caches, and when scaling, inversion or a forced
 * reload applies, it clears the grids and reloads them with those settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GridNative;
using Core;
using Graph;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public abstract class TerrainImportOperation : SubpartNode, ITerrainOperation
	{
		public TerrainImportOperation(NodeBase node, NodeCallback callback) : base(node, callback)
		{
		}

		public abstract int GridColumns { get; }

		public abstract int GridRows { get; }

		public abstract IEnumerable<GridHandle> GridParts { get; }

		protected abstract void RunImport();

		protected abstract bool FileExists(string fileName);

		protected abstract List<TileCell> GetFileEntries(IImportParameters parameters);

		public override void Invalidate()
		{
			// Clearing the flag makes the next UpdateState call RunImport again instead of
			// restoring the earlier state.
			importStarted = false;
			base.Invalidate();
		}

		public override void ValidateAndLoad()
		{
			// The name is resolved through PathUtility, so relative or patterned names are checked
			// as real paths.
			string text = FileNameResolved;
			if (!string.IsNullOrEmpty(text))
			{
				if (!FileExists(text))
				{
					RaiseFailure(new ImportException(text));
				}
				else if (Node.State == NodeState.Error)
				{
					ValidateBounds();
				}
			}
			base.ValidateAndLoad();
		}

		public override void UpdateState()
		{
			// The state is saved before the base call so that, once the import has run, the base's
			// change can be undone.
			NodeState previousState = Node.State;
			base.UpdateState();
			// A disabled node is marked Disabled unless it has pending changes; a Changed state is
			// left for the changed path to handle.
			if (!((GraphNode)Node).IsEnabled && Node.State != NodeState.Changed)
			{
				Node.State = NodeState.Disabled;
			}
			else
			{
				if (Node.State != NodeState.Error)
				{
					if (Node.State == NodeState.Changed)
					{
						return;
					}
					// The import runs only on the first pass after Invalidate; later passes put
					// back the state from before the base call.
					if (importStarted)
					{
						Node.State = previousState;
					}
					else
					{
						RunImport();
						importStarted = true;
					}
				}
			}
		}

		public void RunImportNow()
		{
			RunImport();
		}

		public override GridSubpart CreateSubpartToUpdate(TaskKind kind, GridRequest request)
		{
			// Only a fully cached load can refresh just the requested region; every other mode
			// reloads the whole primary output.
			if (IsFeatureEnabled && GetLoadMode() == LoadMode2.Cached)
			{
				return base.CreateSubpartToUpdate(kind, request);
			}
			return GridOperations.CreateSubpartCoveringEntireGrid(PrimaryOutput);
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			// With the cache feature off the mode is always None (load all from the files), whatever the service would
			// report.
			LoadMode2 mode = IsFeatureEnabled ? GetLoadMode() : LoadMode2.None;
			bool flag = mode == LoadMode2.Cached;
			bool flag2 = mode == LoadMode2.PartlyCached;
			if (flag)
			{
				return CreateCachedTask(subpart);
			}
			if (flag2)
			{
				return CreatePartialCacheTask(subpart);
			}
			return CreateFullTask();
		}

		/// <summary>
		/// The cell size comes from the connector or mask connector, falls back to the parameters'
		/// Weight, and is limited to the cell size bounds from the IBounds service.
		/// </summary>
		public float ComputeCellSize(IImportParameters parameters)
		{
			return GetSizeValue(ConnectorId.TerrainCellSize, ConnectorId.MaskCellSize, parameters.Weight, MinCellSize, MaxCellSize);
		}

		public float ComputeMinHeight(IImportParameters parameters)
		{
			return GetConnectorValue(ConnectorId.MinHeight, parameters.MinHeight, MinHeightLimit, MaxHeightLimit);
		}

		/// <summary>
		/// The lower limit is the minimum height plus UnitScale, so the result stays at least one
		/// unit above the minimum; with a minimum of 0 it cannot fall below 1.
		/// </summary>
		public float ComputeMaxHeight(IImportParameters parameters)
		{
			float minimumHeight = MinimumHeight;
			return GetConnectorValue(ConnectorId.MaxHeight, parameters.MinHeight + parameters.HeightSpan, minimumHeight + UnitScale, MaxHeightLimit);
		}

		public string ComputeFileName(IImportParameters parameters)
		{
			return ResolveString(ConnectorId.FileName, ConnectorId.FilePattern, parameters.FileName);
		}

		/// <summary>
		/// Finds a square grid whose sample count matches the file size. With a file of 2,097,152
		/// bytes, no header and 16 bits per sample, 2,097,152 / 16 * 8 = 1,048,576, whose root is
		/// 1024. Columns and Rows are both set to 1024 only if the root is whole (within 1e-5) and
		/// inside the grid size bounds; otherwise the parameters are left unchanged and false is
		/// returned.
		/// </summary>
		public bool TryComputeGridLevel(ulong fileSize, uint bitsPerSample, uint headerOffset)
		{
			double num = Math.Sqrt((fileSize - headerOffset) / bitsPerSample * 8uL);
			double num2 = Math.Floor(num);
			if (Math.Abs(num - num2) < 1E-05 && num2 >= ServiceLocator.Get<IBounds>().MinGridSize && num2 <= (double)ServiceLocator.Get<IBounds>().MaxGridSize)
			{
				ImportParameters.Columns = (uint)num2;
				ImportParameters.Rows = (uint)num2;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The node's Data object is cast to IImportParameters, so every accessor here expects the
		/// node to carry that type.
		/// </summary>
		public IImportParameters Parameters => ImportParameters;

		protected bool IsTerrainNode => HasPrimaryTerrain;

		protected bool IsMaskNode => HasPrimaryMask;

		protected bool IsColorMapNode => HasPrimaryColorMap;

		protected bool IsTerrainOutput => HasPrimaryTerrain;

		protected GridHandle GetTerrainOutput(ConnectorId connectorId) => GetPrimaryTerrain(connectorId);

		protected GridHandle GetMaskOutput(ConnectorId connectorId) => GetPrimaryMask(connectorId);

		protected void SetTerrainOutput(ConnectorId connectorId, GridHandle grid) => SetPrimaryTerrain(connectorId, grid);

		protected void SetMaskOutput(ConnectorId connectorId, GridHandle grid) => SetPrimaryMask(connectorId, grid);

		public IImportParameters ImportParameters
		{
			get
			{
				return (IImportParameters)Node.Data;
			}
		}

		public bool IsFeatureEnabled
		{
			get
			{
				return TerrainImportService.CacheEnabled;
			}
		}

		public float CellSize
		{
			get
			{
				return ComputeCellSize(ImportParameters);
			}
		}

		public float MinimumHeight
		{
			get
			{
				return ComputeMinHeight(ImportParameters);
			}
		}

		/// <summary>
		/// This returns the clamped maximum height, not a difference; span values elsewhere are
		/// formed by subtracting MinimumHeight from it.
		/// </summary>
		public float HeightSpan
		{
			get
			{
				return ComputeMaxHeight(ImportParameters);
			}
		}

		public override TileInfo OutputTileInfo
		{
			get
			{
				// A disabled node reports the default tile, whatever size the import files have.
				bool flag = !((GraphNode)Node).IsEnabled;
				TileInfo result;
				if (flag)
				{
					result = NodeDefaults.DefaultTile;
				}
				else
				{
					result = new TileInfo(GridColumns, GridRows, CellSize);
				}
				return result;
			}
		}

		public virtual int SubpartColumns
		{
			get
			{
				return subpartColumns;
			}
			set
			{
				subpartColumns = value;
			}
		}

		public virtual int SubpartRows
		{
			get
			{
				return subpartRows;
			}
			set
			{
				subpartRows = value;
			}
		}

		public virtual bool IsRawImport
		{
			get
			{
				return isRawImport;
			}
			set
			{
				isRawImport = value;
			}
		}

		public int BitsPerSampleValue
		{
			get
			{
				return bitsPerSample;
			}
			set
			{
				bitsPerSample = value;
			}
		}

		/// <summary>
		/// These limits bound the minimum and maximum height values taken from connectors or
		/// parameters.
		/// </summary>
		public float MinHeightLimit
		{
			get
			{
				return -10000f;
			}
		}

		public float MaxHeightLimit
		{
			get
			{
				return 100000f;
			}
		}

		public float UnitScale
		{
			get
			{
				return 1f;
			}
		}

		public override string ValidationMessage
		{
			get
			{
				// An empty name is only reported for enabled nodes. A node that is none of
				// terrain, mask or color map falls through to the base message.
				string text = FileNameResolved;
				if (string.IsNullOrEmpty(text) && ((GraphNode)Node).IsEnabled)
				{
					if (IsTerrainNode)
					{
						return string.Format(ErrorMessages.TerrainImportFileNameIsEmpty, text);
					}
					if (IsMaskNode)
					{
						return string.Format(ErrorMessages.MaskImportFileNameIsEmpty, text);
					}
					if (IsColorMapNode)
					{
						return string.Format(ErrorMessages.ColorMapImportFileNameIsEmpty, text);
					}
				}
				if (!string.IsNullOrEmpty(text) && !FileExists(text))
				{
					if (IsTerrainNode)
					{
						return string.Format(ErrorMessages.TerrainImportFileDoesNotExist, text);
					}
					if (IsMaskNode)
					{
						return string.Format(ErrorMessages.MaskImportFileDoesNotExist, text);
					}
					if (IsColorMapNode)
					{
						return string.Format(ErrorMessages.ColorMapImportFileDoesNotExist, text);
					}
				}
				return base.ValidationMessage;
			}
		}

		public string FileName
		{
			get
			{
				return ComputeFileName(ImportParameters);
			}
			set
			{
				ImportParameters.FileName = value;
			}
		}

		public string FileNameResolved
		{
			get
			{
				return PathUtility.ResolvePath(FileName);
			}
		}

		public event Action<Exception> Failed;

		public event Action Finished;

		/// <summary>
		/// Reads the file header through GridLoader and records the grid's columns, rows and bit
		/// depth. Raw files have no header to read, so the user's columns, rows and bit depth are
		/// used, and the load counts as failed unless they explain the file size exactly.
		/// </summary>
		protected void StartLoad(string fileName, Action onLoaded = null)
		{
			GridLoader loader = new GridLoader();
			Action<Exception> onError = OnLoadError;
			bool loaded = loader.Load(fileName, onError, IsRawImport) == GridLoadResult.Success;
			// For example, 1024 rows by 1024 columns at 16 bits with no header must be exactly
			// 1024 * 1024 * 16 / 8 = 2,097,152 bytes. The product is taken as ulong so large grids
			// do not overflow.
			if (IsRawImport && (ulong)ImportParameters.Rows * ImportParameters.Columns * ImportParameters.BitDepth / 8u + ImportParameters.HeaderOffset != loader.FileSize)
			{
				loaded = false;
			}
			if (loaded)
			{
				if (IsRawImport)
				{
					SubpartColumns = (int)ImportParameters.Columns;
					SubpartRows = (int)ImportParameters.Rows;
					BitsPerSampleValue = (int)ImportParameters.BitDepth;
				}
				else
				{
					SubpartColumns = loader.Columns;
					SubpartRows = loader.Rows;
					BitsPerSampleValue = loader.BitsPerSample;
					// The cell size read from the file replaces Weight only when the file provides
					// one.
					ImportParameters.Weight = loader.CellSize.HasValue ? loader.CellSize.Value : ImportParameters.Weight;
				}
			}
			else
			{
				Node.State = NodeState.Error;
				// Zero dimensions mark that no valid grid is known.
				ResetDimensions();
			}
			// The callback runs before the bounds check, so it sees the new dimensions even if the
			// check later puts the node into Error.
			if (onLoaded != null)
			{
				onLoaded();
			}
			if (Node.State != NodeState.Error)
			{
				ValidateBounds();
			}
			// Finished is raised on success and on failure alike.
			Finished?.Invoke();
		}

		protected virtual void OnLoadFailed(string fileName)
		{
			Node.State = NodeState.Error;
			ResetDimensions();
			// A failure is reported only when a file name is set, so an empty name does not raise
			// an ImportException.
			if (!string.IsNullOrEmpty(PathUtility.ResolvePath(FileName)))
			{
				RaiseFailure(new ImportException(fileName));
			}
			Finished?.Invoke();
		}

		protected virtual void OnLoadException(string fileName)
		{
			Node.State = NodeState.Error;
			ResetDimensions();
			RaiseFailure(new MissingGridException());
			Finished?.Invoke();
		}

		protected virtual void ResetDimensions()
		{
			SubpartColumns = 0;
			SubpartRows = 0;
			BitsPerSampleValue = 0;
		}

		/// <summary>
		/// Builds a native task that clears every grid part and then loads the given tiles into
		/// them. When ignoreScaling is set, values are loaded unscaled with inversion on. Otherwise
		/// terrain is mapped by offset and scale, unless samples are 32-bit.
		/// </summary>
		protected virtual GridNative.GridTask CreateLoadTask(IEnumerable<TileCell> cells, bool ignoreScaling)
		{
			string[] filenames = (from x in cells
								  select x.ToString()).ToArray();
			List<GridHandle> list = new List<GridHandle>(this.GridParts);
			bool invert;
			float offset;
			float scale;
			if (ignoreScaling)
			{
				offset = 0f;
				scale = 1f;
				invert = true;
			}
			else if (IsTerrainNode)
			{
				if (BitsPerSampleValue == 32)
				{
					offset = 0f;
					scale = 1f;
				}
				else
				{
					offset = MinimumHeight;
					// The scale is the height range. For example, a minimum of 100 and a maximum
					// of 600 give an offset of 100 and a scale of 500.
					scale = HeightSpan - offset;
				}
				invert = ImportParameters.IsInverted;
			}
			else
			{
				offset = 0f;
				scale = 1f;
				invert = ImportParameters.IsInverted;
			}
			// The parts are cleared first so no values from an earlier load remain where tiles are
			// missing.
			list.ForEach(GridOperations.DeleteGridContent);
			GridNative.GridTask result;
			// A single part uses the plain or raw loader. Any other count uses the multi-part
			// loader, which takes the first four parts and so needs at least four.
			if (list.Count == 1)
			{
				if (IsRawImport)
				{
					result = GridTaskRunner.CreateLoadRawGridTask(list[0], filenames, filenames.Length, offset, scale, invert, ImportParameters.Columns, ImportParameters.Rows, (byte)ImportParameters.BitDepth, ImportParameters.HeaderOffset);
				}
				else
				{
					result = GridTaskRunner.CreateLoadGridTask(list[0], filenames, filenames.Length, offset, scale, invert);
				}
			}
			else
			{
				result = GridTaskRunner.CreateLoadMultiGridTask(list[0], list[1], list[2], list[3], filenames, filenames.Length, offset, scale, invert);
			}
			return result;
		}

		/// <summary>
		/// After a full load with caching on, writes the loaded tiles to the caches. Full loads use
		/// unscaled values when the cache feature is on, so the caches hold raw data, and any
		/// scaling, inversion or forced reload is applied afterwards by reloading.
		/// </summary>
		protected override void OnHandlerCompleted(ITask task)
		{
			base.OnHandlerCompleted(task);
			if (!IsFeatureEnabled)
			{
				return;
			}
			if (!((GraphNode)Node).IsEnabled)
			{
				return;
			}
			if (!(task is FullLoadTask))
			{
				return;
			}
			List<TileCell> source = GetFileEntries(ImportParameters);
			List<GridHandle> list = new List<GridHandle>(GridParts);
			string fileName = GetFileNameForLoad();
			TerrainImportService.SyncGridCaches(fileName, source, list);
			if (!IsCacheEnabledProperty)
			{
				return;
			}
			// A reload is needed when terrain has a non-identity range, when inversion is off, or
			// when a reload is forced.
			if ((IsTerrainNode && (MinimumHeight != 0f || HeightSpan != 1f)) || (!ImportParameters.IsInverted || ImportParameters.ForceReload))
			{
				list.ForEach(GridOperations.DeleteGridContent);
				if (GetLoadMode() == LoadMode2.Cached)
				{
					bool invert = !ImportParameters.IsInverted;
					bool forceReload = ImportParameters.ForceReload;
					int rows = SubpartRows;
					GridSubpart subpart = GridOperations.CreateAccurateSubpartCoveringEntireGrid(list[0]);
					// The cache is read back with the current offset, size and inversion. The
					// temporary whole-grid subpart is deleted straight after the call.
					TerrainImportService.LoadGridCaches(fileName, subpart, list, ScaleOffset, ScaleSize, invert, forceReload, rows);
					GridOperations.DeleteSubpart(subpart);
					// Setting Pending and updating the control makes the node show the reloaded
					// data.
					Node.State = NodeState.Pending;
					UpdateControl();
				}
				else
				{
					GridNative.GridTask gridTask = CreateLoadTask(GetFileEntries(ImportParameters), false);
					GridTaskRunner.StartTask(gridTask);
					// Blocks the calling thread by polling until the native task ends; the task is
					// then finalized and freed in that order.
					while (!GridTaskRunner.IsTaskFinished(gridTask))
					{
					}
					GridTaskRunner.FinalizeTask(gridTask);
					GridTaskRunner.DeleteTask(gridTask);
				}
			}
		}

		protected void RaiseFailure(Exception exception)
		{
			Failed?.Invoke(exception);
		}

		/// <summary>
		/// The cache state depends on the resolved file name, the tile list and the number of grid
		/// parts.
		/// </summary>
		protected virtual LoadMode2 GetLoadMode()
		{
			return TerrainImportService.GetCacheState(GetFileNameForLoad(), GetFileEntries(ImportParameters), GridParts.Count());
		}

		protected virtual string GetFileNameForLoad()
		{
			return FileNameResolved;
		}

		/// <summary>
		/// Raises a BoundsException and puts the node in Error when either dimension is outside the
		/// IBounds grid size limits. Both flags can be set together.
		/// </summary>
		protected void ValidateBounds()
		{
			IBounds bounds = ServiceLocator.Get<IBounds>();
			bool flag = GridColumns < bounds.MinGridSize || GridRows < bounds.MinGridSize;
			bool flag2 = GridColumns > bounds.MaxGridSize || GridRows > bounds.MaxGridSize;
			if (flag || flag2)
			{
				RaiseFailure(new BoundsException
				{
					FileName = FileName,
					Columns = GridColumns,
					Rows = GridRows,
					IsTooSmall = flag,
					IsTooLarge = flag2
				});
				Node.State = NodeState.Error;
			}
		}

		protected virtual bool IsCacheEnabledProperty
		{
			get
			{
				return isCacheEnabled;
			}
			set
			{
				isCacheEnabled = value;
			}
		}

		/// <summary>
		/// Masks and color maps use offset 0 and size 1, so their values pass through unchanged.
		/// </summary>
		protected virtual float PartCoverageOffset
		{
			get
			{
				if (!IsTerrainNode)
				{
					return 0f;
				}
				return MinimumHeight;
			}
		}

		protected virtual float PartCoverageSize
		{
			get
			{
				if (!IsTerrainNode)
				{
					return 1f;
				}
				return HeightSpan - MinimumHeight;
			}
		}

		/// <summary>
		/// Samples that are 32-bit are loaded as they are, so offset 0 and size 1 are used for
		/// them.
		/// </summary>
		protected float ScaleOffset
		{
			get
			{
				if (BitsPerSampleValue != 32)
				{
					return PartCoverageOffset;
				}
				return 0f;
			}
		}

		protected float ScaleSize
		{
			get
			{
				if (BitsPerSampleValue != 32)
				{
					return PartCoverageSize;
				}
				return 1f;
			}
		}

		/// <summary>
		/// The wait cursor is shown while the task runs and is reset on both completion and
		/// cancellation.
		/// </summary>
		private GridTaskBase CreateFullTask()
		{
			List<TileCell> source = GetFileEntries(ImportParameters);
			// When the cache feature is on, values are loaded unscaled so they can be cached;
			// OnHandlerCompleted applies the scaling afterwards.
			GridNative.GridTask gridTask = CreateLoadTask(source, IsFeatureEnabled);
			FullLoadTask fullLoadTask = CreateHandlerWithStruct(TaskKind.Load, gridTask);
			fullLoadTask.Started += task => Cursor.Current = Cursors.WaitCursor;
			fullLoadTask.Completed += task => Cursor.Current = Cursors.Default;
			fullLoadTask.Cancelled += task => Cursor.Current = Cursors.Default;
			return fullLoadTask;
		}

		private GridTaskBase CreateCachedTask(GridSubpart subpart)
		{
			// Inversion is passed as the negated parameter, and is always off when the cache
			// property is disabled.
			bool flag = !ImportParameters.IsInverted;
			if (!IsCacheEnabledProperty)
			{
				flag = false;
			}
			bool forceReload = ImportParameters.ForceReload;
			int rows = SubpartRows;
			string fileName = GetFileNameForLoad();
			GridTaskBase task = null;
			task = TerrainImportService.CreateCacheLoadTask(fileName, subpart, new List<GridHandle>(GridParts), ScaleOffset, ScaleSize, flag, forceReload, rows);
			GridTaskBase result;
			// If the service cannot build a cache task, the node falls back to a full load from
			// the files.
			if (task == null)
			{
				result = CreateFullTask();
			}
			else
			{
				SubscribeHandlerEvents(task);
				result = task;
			}
			return result;
		}

		/// <summary>
		/// Builds an action that takes fresh tiles from the caches, reloads only the stale tiles
		/// from the files, writes them back to the caches, and then applies scaling as
		/// OnHandlerCompleted does.
		/// </summary>
		private GridTaskBase CreatePartialCacheTask(GridSubpart subpart)
		{
			// The action runs later, so it works on a copy of the subpart; the copy is deleted
			// when the task completes or is cancelled.
			GridSubpart subpartCopy = GridOperations.DuplicateSubpart(subpart);
			Action action = delegate
			{
				// The copy has ForceReload turned off, so the tile list is built without a forced
				// reload.
				ImportParametersCopy parameters = new ImportParametersCopy(ImportParameters, false);
				List<TileCell> source = GetFileEntries(parameters);
				List<GridHandle> list = new List<GridHandle>(GridParts);
				string fileName = GetFileNameForLoad();
				TerrainImportService.LoadGridCaches(fileName, subpartCopy, list, 0f, 1f, false, false, 0);
				// Stale tiles are those whose cache the service does not report as current for
				// this file and part count.
				List<TileCell> source2 = (from x in source
										  where !TerrainImportService.IsCacheCurrent(fileName, x, list.Count)
										  select x).ToList();
				// Each stale tile's subparts are first filled from the caches, then overwritten by
				// the file load below.
				List<GridSubpart> list3 = GetCoveredSubparts(source2);
				foreach (GridSubpart item in list3)
				{
					TerrainImportService.LoadGridCaches(fileName, item, list, 0f, 1f, false, false, 0);
				}
				GridNative.GridTask gridTask = CreateLoadTask(source2, IsFeatureEnabled);
				GridTaskRunner.StartTask(gridTask);
				while (!GridTaskRunner.IsTaskFinished(gridTask))
				{
				}
				GridTaskRunner.FinalizeTask(gridTask);
				GridTaskRunner.DeleteTask(gridTask);
				// The freshly loaded stale tiles are written back so later loads can take them
				// from the caches.
				TerrainImportService.WriteGridCaches(fileName, list3, source2, list);
				if ((IsTerrainNode && (MinimumHeight != 0f || !(HeightSpan == 1f))) || (!ImportParameters.IsInverted || ImportParameters.ForceReload))
				{
					list.ForEach(GridOperations.DeleteGridContent);
					bool invert = !ImportParameters.IsInverted;
					bool forceReload = ImportParameters.ForceReload;
					int rows = SubpartRows;
					GridSubpart wholeGrid = GridOperations.CreateSubpartCoveringEntireGrid(list[0]);
					TerrainImportService.LoadGridCaches(fileName, wholeGrid, list, ScaleOffset, ScaleSize, invert, forceReload, rows);
					GridOperations.DeleteSubpart(wholeGrid);
				}
				// The covered subparts belong to this action and are deleted once they are no
				// longer needed.
				foreach (GridSubpart item2 in list3)
				{
					GridOperations.DeleteSubpart(item2);
				}
			};
			ActionTask actionTask = CreateHandlerWithAction(TaskKind.Load, "Load partly from cache", action);
			actionTask.Completed += delegate
			{
				GridOperations.DeleteSubpart(subpartCopy);
			};
			actionTask.Cancelled += delegate
			{
				GridOperations.DeleteSubpart(subpartCopy);
			};
			return actionTask;
		}

		/// <summary>
		/// Collects the subparts of the primary output that the given tiles cover, using the tile
		/// offsets and the current subpart size. The count is queried first so the array can be
		/// sized before it is filled. Subparts already collected are deleted instead of added, so
		/// each region appears once, and the caller must delete the returned ones.
		/// </summary>
		private List<GridSubpart> GetCoveredSubparts(IEnumerable<TileCell> cells)
		{
			List<GridSubpart> list = new List<GridSubpart>();
			GridHandle grid = PrimaryOutput;
			foreach (TileCell item in cells)
			{
				bool nonCoveredParts = false;
				int subpartCountCoveredByFile = GridTaskRunner.GetSubpartCountCoveredByFile(grid, item.OffsetX, item.OffsetY, SubpartColumns, SubpartRows, nonCoveredParts);
				GridSubpart[] array = new GridSubpart[subpartCountCoveredByFile];
				GridTaskRunner.GetSubpartsCoveredByFile(grid, item.OffsetX, item.OffsetY, SubpartColumns, SubpartRows, nonCoveredParts, array, subpartCountCoveredByFile);
				GridSubpart[] array2 = array;
				for (int i = 0; i < array2.Length; i++)
				{
					GridSubpart subpart = array2[i];
					if (list.Any((GridSubpart existing) => GridOperations.AreSubpartsEqual(existing, subpart)))
					{
						GridOperations.DeleteSubpart(subpart);
						continue;
					}
					list.Add(subpart);
				}
			}
			return list;
		}

		private IBounds Bounds
		{
			get
			{
				return ServiceLocator.Get<IBounds>();
			}
		}

		private float MinCellSize
		{
			get
			{
				return Bounds.MinCellSize;
			}
		}

		private float MaxCellSize
		{
			get
			{
				return Bounds.MaxCellSize;
			}
		}

		private void OnLoadError(Exception exception)
		{
			RaiseFailure(exception);
		}

		private int subpartColumns;
		private int subpartRows;
		private bool isRawImport;
		private int bitsPerSample;
		/// <summary>
		/// Caching is on by default until a subclass or setter turns it off.
		/// </summary>
		private bool isCacheEnabled = true;
		/// <summary>
		/// Set once RunImport has run, and cleared by Invalidate.
		/// </summary>
		private bool importStarted;

		/// <summary>
		/// A detached copy of import parameters that can be changed without touching the node's
		/// data. The constructor copies only some fields; Columns, Rows, BitDepth, HeaderOffset and
		/// HasExtraFlag keep their defaults of zero or false.
		/// </summary>
		private sealed class ImportParametersCopy : ParameterBase, IBatchInfo, ICopyable, IGraphNode, IImportParameters
		{
			public ImportParametersCopy(IImportParameters source, bool forceReload)
			{
				FileName = source.FileName;
				MinHeight = source.MinHeight;
				HeightSpan = source.HeightSpan;
				Weight = source.Weight;
				IsInverted = source.IsInverted;
				ForceReload = forceReload;
				IsClampEnabled = source.IsClampEnabled;
				Row = source.Row;
				RowCount = source.RowCount;
				SubpartCount = source.SubpartCount;
				LodLevel = source.LodLevel;
			}

			public string FileName
			{
				get
				{
					return fileName;
				}
				set
				{
					fileName = value;
				}
			}

			public float MinHeight
			{
				get
				{
					return minHeight;
				}
				set
				{
					minHeight = value;
				}
			}

			public float HeightSpan
			{
				get
				{
					return heightSpan;
				}
				set
				{
					heightSpan = value;
				}
			}

			public float Weight
			{
				get
				{
					return weight;
				}
				set
				{
					weight = value;
				}
			}

			public bool IsInverted
			{
				get
				{
					return isInverted;
				}
				set
				{
					isInverted = value;
				}
			}

			public bool ForceReload
			{
				get
				{
					return forceReload;
				}
				set
				{
					forceReload = value;
				}
			}

			public bool HasExtraFlag
			{
				get
				{
					return hasExtraFlag;
				}
				set
				{
					hasExtraFlag = value;
				}
			}

			public uint Columns
			{
				get
				{
					return columns;
				}
				set
				{
					columns = value;
				}
			}

			public uint Rows
			{
				get
				{
					return rows;
				}
				set
				{
					rows = value;
				}
			}

			public uint BitDepth
			{
				get
				{
					return bitDepth;
				}
				set
				{
					bitDepth = value;
				}
			}

			public uint HeaderOffset
			{
				get
				{
					return headerOffset;
				}
				set
				{
					headerOffset = value;
				}
			}

			public bool IsClampEnabled
			{
				get
				{
					return isClampEnabled;
				}
				set
				{
					isClampEnabled = value;
				}
			}

			public int Row
			{
				get
				{
					return row;
				}
				set
				{
					row = value;
				}
			}

			public int RowCount
			{
				get
				{
					return rowCount;
				}
				set
				{
					rowCount = value;
				}
			}

			public int SubpartCount
			{
				get
				{
					return subpartCount;
				}
				set
				{
					subpartCount = value;
				}
			}

			public int LodLevel
			{
				get
				{
					return lodLevel;
				}
				set
				{
					lodLevel = value;
				}
			}

			private string fileName;
			private float minHeight;
			private float heightSpan;
			private float weight;
			private bool isInverted;
			private bool forceReload;
			private bool hasExtraFlag;
			private uint columns;
			private uint rows;
			private uint bitDepth;
			private uint headerOffset;
			private bool isClampEnabled;
			private int row;
			private int rowCount;
			private int subpartCount;
			private int lodLevel;
		}
	}
}

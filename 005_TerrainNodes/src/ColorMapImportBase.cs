/*
 * Imports a color map from one or more files into the primary color map, with subclasses supplying
 * the cell-count limits, file validation, the loading routine and the list of source cells.
 * UpdateState runs LoadFromFile at most once per invalidation, tracked by a flag that Invalidate
 * clears. The protected helpers LoadFromPath and FailLoad record or clear the map dimensions, set
 * the node state and fire LoadCompleted. CreateTask builds a load task covering the whole grid and
 * shows a wait cursor while it runs. Errors are not thrown but passed to ErrorRaised subscribers.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using Graph;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
namespace TerrainNodes
{
	public abstract class ColorMapImportBase : SubpartNode, ITerrainOperation
	{
		/// <summary>
		/// Holds the node whose RawImportSettings instance supplies the file name and the inversion
		/// flag; it is assigned only by the constructor.
		/// </summary>
		private ActivatedNode<RawImportSettings> sourceNode;
		private int colorMapWidth;
		private int colorMapHeight;
		private int colorMapDepth;
		/// <summary>
		/// Set once UpdateState has loaded the file and cleared by Invalidate, so the next
		/// UpdateState loads again.
		/// </summary>
		private bool isLoaded;
		public abstract int MinCellCount
		{
			get;
		}
		public abstract int MaxCellCount
		{
			get;
		}
		public event Action<System.Exception> ErrorRaised;
		public ActivatedNode<RawImportSettings> SourceNode
		{
			get
			{
				return this.sourceNode;
			}
			private set
			{
				this.sourceNode = value;
			}
		}
		public int ColorMapWidth
		{
			get
			{
				return this.colorMapWidth;
			}
			set
			{
				this.colorMapWidth = value;
			}
		}
		public int ColorMapHeight
		{
			get
			{
				return this.colorMapHeight;
			}
			set
			{
				this.colorMapHeight = value;
			}
		}
		public int ColorMapDepth
		{
			get
			{
				return this.colorMapDepth;
			}
			set
			{
				this.colorMapDepth = value;
			}
		}
		public override TileInfo OutputTileInfo
		{
			get
			{
				// An inactive node reports the default tile; an active one reports a tile sized by
				// the subclass min and max cell counts, with a scale of 1.
				if (!((GraphNode)base.Node).IsActive)
				{
					return NodeDefaults.DefaultTile;
				}
				return new TileInfo(this.MinCellCount, this.MaxCellCount, 1f);
			}
		}
		public event Action LoadCompleted;
		public override string ValidationMessage
		{
			get
			{
				// An empty path is an error only while the source node is active; a non-empty path
				// that fails ValidateFile is always an error; otherwise the base message applies.
				string text = PathUtility.NormalizePath(this.FileName);
				if (string.IsNullOrEmpty(text) && ((GraphNode)this.SourceNode).IsActive)
				{
					return string.Format(ErrorMessages.ColorMapImportFileNameIsEmpty, text);
				}
				if (!string.IsNullOrEmpty(text) && !this.ValidateFile(text))
				{
					return string.Format(ErrorMessages.ColorMapImportFileDoesNotExist, text);
				}
				return base.ValidationMessage;
			}
		}
		public string FileName
		{
			get
			{
				// The getter passes the FileName connector and the stored name to ResolveInput,
				// while the setter writes only the stored name on the settings.
				return this.GetFileName(this.SourceNode.Instance);
			}
			set
			{
				this.SourceNode.Instance.FileName = value;
			}
		}
		protected abstract void LoadFromFile();
		protected abstract bool ValidateFile(string path);
		protected abstract List<TileCell> GetColorMapSources(RawImportSettings settings);
		public ColorMapImportBase(ActivatedNode<RawImportSettings> node, NodeCallback callback) : base(node, callback)
		{
			this.SourceNode = node;
		}
		public override void Invalidate()
		{
			this.isLoaded = false;
			base.Invalidate();
		}
		public void Load()
		{
			this.LoadFromFile();
		}
		public override void ValidateAndLoad()
		{
			string text = PathUtility.NormalizePath(this.FileName);
			// An empty path skips both checks; a failing file raises ImportException; a valid file
			// is rechecked against the bounds only while the source node is Invalid. The base call
			// runs in every case.
			if (!string.IsNullOrEmpty(text))
			{
				if (!this.ValidateFile(text))
				{
					this.RaiseError(new ImportException(text));
				}
				else if (this.SourceNode.State == NodeState.Invalid)
				{
					this.ValidateDimensions();
				}
			}
			base.ValidateAndLoad();
		}
		public override void UpdateState()
		{
			// The state is captured before the base update so that an already loaded node can
			// restore it. Inactive nodes that are not Changed are forced Valid without loading,
			// and Invalid or Changed nodes are left alone.
			NodeState previousState = base.Node.State;
			base.UpdateState();
			if (!((GraphNode)base.Node).IsActive && base.Node.State != NodeState.Changed)
			{
				base.Node.State = NodeState.Valid;
				return;
			}
			if (base.Node.State == NodeState.Invalid || base.Node.State == NodeState.Changed)
			{
				return;
			}
			if (this.isLoaded)
			{
				base.Node.State = previousState;
				return;
			}
			this.LoadFromFile();
			// The flag is set even when the load has marked the node Invalid, so another load
			// needs Invalidate first.
			this.isLoaded = true;
		}
		public override GridSubpart CreateSubpartToUpdate(TaskKind taskKind, GridRequest request)
		{
			return GridOperations.CreateSubpartCoveringEntireGrid(base.PrimaryOutput);
		}
		public override bool CanApplySubpart(TaskKind taskKind, GridSubpart subpart)
		{
			// Width and height are non-zero only after a successful LoadFromPath, because
			// ClearLoadedData zeroes them.
			return this.ColorMapWidth > 0 && this.ColorMapHeight > 0;
		}
		public override ITask CreateTask(TaskKind taskKind, GridSubpart subpart)
		{
			// Each source cell becomes a path string through ToString, and the array length is
			// passed as the file count.
			string[] files = this.GetColorMapSources(this.SourceNode.Instance).Select((TileCell cell) => cell.ToString()).ToArray<string>();
			GridTask task = GridTaskRunner.CreateLoadColorMapTask(base.PrimaryColorMap, files, files.Length, this.SourceNode.Instance.IsInverted);
			FullLoadTask loadTask = base.CreateHandlerWithStruct(taskKind, task);
			loadTask.Started += delegate(ITask runningTask)
			{
				Cursor.Current = Cursors.WaitCursor;
			};
			// Both Completed and Cancelled restore the default cursor, so the wait cursor does not
			// stay after either outcome.
			loadTask.Completed += delegate(ITask runningTask)
			{
				Cursor.Current = Cursors.Default;
			};
			loadTask.Cancelled += delegate(ITask runningTask)
			{
				Cursor.Current = Cursors.Default;
			};
			return loadTask;
		}
		public string GetFileName(RawImportSettings settings)
		{
			return base.ResolveInput(ConnectorId.FileName, settings.FileName);
		}
		protected void LoadFromPath(string path)
		{
			path = PathUtility.NormalizePath(path);
			GridLoader loader = new GridLoader();
			// Loader errors reach ErrorRaised through OnLoadError. On success the dimensions are
			// copied and the bounds are checked; on failure the data is cleared and the node is
			// marked Invalid. LoadCompleted fires in both cases.
			if (loader.TryLoad(path, new Action<System.Exception>(this.OnLoadError), false) == GridLoadResult.Success)
			{
				this.ColorMapWidth = loader.Width;
				this.ColorMapHeight = loader.Height;
				this.ColorMapDepth = loader.Depth;
				this.ValidateDimensions();
			}
			else
			{
				this.ClearLoadedData();
				base.Node.State = NodeState.Invalid;
			}
			Action action = this.LoadCompleted;
			if (action != null)
			{
				action();
			}
		}
		protected void ValidateDimensions()
		{
			IBounds bounds = ServiceLocator.Resolve<IBounds>();
			// For example, with MinGridSize 16 and MaxGridSize 4096, a MinCellCount of 8 sets
			// tooSmall and a MaxCellCount of 8192 sets tooLarge; both flags can be true together.
			bool tooSmall = this.MinCellCount < bounds.MinGridSize || this.MaxCellCount < bounds.MinGridSize;
			bool tooLarge = this.MinCellCount > bounds.MaxGridSize || this.MaxCellCount > bounds.MaxGridSize;
			if (tooSmall || tooLarge)
			{
				this.RaiseError(new BoundsException
				{
					FileName = this.FileName,
					Width = this.MinCellCount,
					Height = this.MaxCellCount,
					IsTooSmall = tooSmall,
					IsTooLarge = tooLarge
				});
				base.Node.State = NodeState.Invalid;
			}
		}
		protected void FailLoad(string path)
		{
			base.Node.State = NodeState.Invalid;
			this.ClearLoadedData();
			// An error is raised only when a file name is configured, so an empty path fails with
			// only LoadCompleted.
			if (!string.IsNullOrEmpty(PathUtility.NormalizePath(this.FileName)))
			{
				this.RaiseError(new ImportException(path));
			}
			Action action = this.LoadCompleted;
			if (action != null)
			{
				action();
			}
		}
		protected void ClearLoadedData()
		{
			this.ColorMapWidth = 0;
			this.ColorMapHeight = 0;
			this.ColorMapDepth = 0;
			this.PrimaryColorMap = GridHandle.Empty;
		}
		protected void RaiseError(System.Exception exception)
		{
			// The handler is copied to a local before the null check so it cannot become null
			// between the check and the call; with no subscribers the error is dropped.
			Action<System.Exception> action = this.ErrorRaised;
			if (action != null)
			{
				action(exception);
			}
		}
		private void OnLoadError(System.Exception exception)
		{
			this.RaiseError(exception);
		}
	}
}

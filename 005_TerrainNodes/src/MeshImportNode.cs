/*
 * Imports a mesh file with an .fbx or .obj extension and projects it along one of six axis
 * directions into a grid. Width, height, cell size, direction and filling value come from
 * connectors. Their ranges come from IBounds limits that the constructor caches and that refresh
 * on Bounds.Changed until Dispose unsubscribes. RunImport checks the file and sets the node state
 * or raises a matching failure. CreateLoadTask builds the mesh task from the first cell's text and
 * the current parameters. GetFileNameForLoad joins the file name with every parameter, so changing
 * any parameter gives a different string.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using Graph;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace TerrainNodes
{
	public sealed class MeshImportNode : ConnectorGridNode2, IColorMapProvider
	{
		public enum FileCheckResult
		{
			Valid,
			EmptyPath,
			FileNotFound,
			Unreadable,
			UnsupportedExtension
		}
		public enum ProjectionDirection
		{
			PositiveZ,
			NegativeZ,
			PositiveY,
			NegativeY,
			PositiveX,
			NegativeX
		}
		/// <summary>
		/// These match the six ProjectionDirection members, 0 for PositiveZ through 5 for
		/// NegativeX; ReadDirection passes the same values as literals.
		/// </summary>
		public const int MinDirectionValue = 0;
		public const int MaxDirectionValue = 5;
		/// <summary>
		/// These form the range that ReadFillingValue passes for the filling connector.
		/// </summary>
		public const float MinFillingValue = -1000f;
		public const float MaxFillingValue = 1000f;
		/// <summary>
		/// These are cached from IBounds by UpdateBounds and passed as the connector ranges for
		/// width, height and cell size.
		/// </summary>
		private int minCellCount;
		private int maxCellCount;
		private float minCellSize;
		private float maxCellSize;
		private bool isCacheEnabled;
		/// <summary>
		/// Maps each direction to its unit axis vector, which GetDirectionVector reads.
		/// </summary>
		private readonly Dictionary<ProjectionDirection, GridPiece> directionVectors = new Dictionary<ProjectionDirection, GridPiece>
		{
			{
				ProjectionDirection.PositiveZ,
				new GridPiece(0f, 0f, 1f)
			},
			{
				ProjectionDirection.NegativeZ,
				new GridPiece(0f, 0f, -1f)
			},
			{
				ProjectionDirection.PositiveY,
				new GridPiece(0f, 1f, 0f)
			},
			{
				ProjectionDirection.NegativeY,
				new GridPiece(0f, -1f, 0f)
			},
			{
				ProjectionDirection.PositiveX,
				new GridPiece(1f, 0f, 0f)
			},
			{
				ProjectionDirection.NegativeX,
				new GridPiece(-1f, 0f, 0f)
			}
		};
		private IBounds Bounds
		{
			get
			{
				// The service is resolved on every access rather than stored.
				return ServiceLocator.Resolve<IBounds>();
			}
		}
		public int TerrainWidth
		{
			get
			{
				return this.GetWidth(this.Settings);
			}
		}
		public int TerrainHeight
		{
			get
			{
				return this.GetHeight(this.Settings);
			}
		}
		public float TerrainCellSize
		{
			get
			{
				return this.GetScale(this.Settings);
			}
		}
		public ProjectionDirection Direction
		{
			get
			{
				// The connector integer is cast directly to the enum, so its value follows the
				// member order.
				return (ProjectionDirection)this.ReadDirection(this.Settings);
			}
		}
		public float FillingValue
		{
			get
			{
				return this.ReadFillingValue(this.Settings);
			}
		}
		protected ProjectionExportSettings Settings
		{
			get
			{
				return (ProjectionExportSettings)base.Node.NodeData;
			}
		}
		public override int GridColumns
		{
			get
			{
				return this.TerrainWidth;
			}
		}
		public override int GridRows
		{
			get
			{
				return this.TerrainHeight;
			}
		}
		protected int MinCellCount
		{
			get
			{
				return this.minCellCount;
			}
			private set
			{
				this.minCellCount = value;
			}
		}
		protected int MaxCellCount
		{
			get
			{
				return this.maxCellCount;
			}
			private set
			{
				this.maxCellCount = value;
			}
		}
		protected float MinCellSize
		{
			get
			{
				return this.minCellSize;
			}
			private set
			{
				this.minCellSize = value;
			}
		}
		protected float MaxCellSize
		{
			get
			{
				return this.maxCellSize;
			}
			private set
			{
				this.maxCellSize = value;
			}
		}
		protected override bool IsCacheEnabledProperty
		{
			get
			{
				return this.isCacheEnabled;
			}
			set
			{
				this.isCacheEnabled = value;
			}
		}
		protected override float PartCoverageOffset
		{
			get
			{
				return 0f;
			}
		}
		protected override float PartCoverageSize
		{
			get
			{
				return 1f;
			}
		}
		/// <summary>
		/// Subpart columns and rows equal the grid's, and together with coverage offset 0 and size
		/// 1 this ties the subpart size to the terrain size.
		/// </summary>
		public override int SubpartColumns
		{
			get
			{
				return this.GridColumns;
			}
		}
		public override int SubpartRows
		{
			get
			{
				return this.GridRows;
			}
		}
		public MeshImportNode(NodeBase node, NodeCallback callback) : base(node, callback)
		{
			// The bounds are filled before subscribing so the connector ranges are valid right
			// away. Dispose removes a new delegate for the same method, which delegate equality
			// matches.
			this.UpdateBounds();
			this.Bounds.Changed += new Action(this.UpdateBounds);
		}
		public override void Dispose()
		{
			this.Bounds.Changed -= new Action(this.UpdateBounds);
			base.Dispose();
		}
		protected override GridTask CreateLoadTask(IEnumerable<TileCell> cells, bool reload)
		{
			int direction = (int)this.Direction;
			// Only the first cell's text is used as the mesh path; an empty cell sequence makes
			// the [0] index throw.
			string fileName = cells.Select((TileCell cell) => cell.Text).ToArray<string>()[0];
			float fillingValue = this.FillingValue;
			float cellSize = this.CellSize;
			return GridTaskRunner.CreateLoadFromMeshTask(base.PrimaryOutput, cellSize, fileName, direction, fillingValue);
		}
		protected override void RunImport()
		{
			string text = PathUtility.NormalizePath(base.FileName);
			// A valid file marks the node Valid and stops. Any other result marks it Invalid,
			// resets the dimensions and raises the exception that matches the check.
			FileCheckResult result = this.CheckFile(text);
			if (result == FileCheckResult.Valid)
			{
				base.Node.State = NodeState.Valid;
				return;
			}
			base.Node.State = NodeState.Invalid;
			this.ResetDimensions();
			switch (result)
			{
			case FileCheckResult.EmptyPath:
				this.RaiseFailure(new EmptyFileNameException());
				return;
			case FileCheckResult.FileNotFound:
				this.RaiseFailure(new ImportException(text));
				return;
			case FileCheckResult.Unreadable:
				this.RaiseFailure(new FileUnreadableException(text, ""));
				return;
			case FileCheckResult.UnsupportedExtension:
				this.RaiseFailure(new UnsupportedFileTypeException(text));
				return;
			default:
				return;
			}
		}
		public int GetWidth(GridModifierBase modifier)
		{
			// The modifier's Column is the value, and the cached grid-size limits are the range;
			// the float result is truncated to int.
			return (int)base.GetConnectorValue(ConnectorId.TerrainWidth, (float)modifier.Column, (float)this.MinCellCount, (float)this.MaxCellCount);
		}
		public int GetHeight(GridModifierBase modifier)
		{
			return (int)base.GetConnectorValue(ConnectorId.TerrainHeight, (float)modifier.Row, (float)this.MinCellCount, (float)this.MaxCellCount);
		}
		/// <summary>
		/// Reads the cell size from the modifier's Weight, within the cached cell-size limits.
		/// </summary>
		public float GetScale(GridModifierBase modifier)
		{
			return base.GetConnectorValue(ConnectorId.TerrainCellSize, modifier.Weight, this.MinCellSize, this.MaxCellSize);
		}
		public int ReadDirection(ProjectionExportSettings settings)
		{
			return base.method_11(ConnectorId.ProjectionDirectionEnum, settings.Column, 0, 5);
		}
		public float ReadFillingValue(ProjectionExportSettings settings)
		{
			return base.GetConnectorValue(ConnectorId.FillingValue, settings.Weight, -1000f, 1000f);
		}
		protected override string GetFileNameForLoad()
		{
			// For example, mesh.obj with width 512, height 256, cell size 2, direction NegativeY
			// and filling 0 gives "mesh.obj/512/256/2/NegativeY/0", with the direction written as
			// the enum name.
			return string.Concat(new object[]
			{
				base.FileNameResolved,
				"/",
				this.TerrainWidth,
				"/",
				this.TerrainHeight,
				"/",
				this.TerrainCellSize,
				"/",
				this.Direction,
				"/",
				this.FillingValue
			});
		}
		private void UpdateBounds()
		{
			this.MinCellCount = this.Bounds.MinGridSize;
			this.MaxCellCount = this.Bounds.MaxGridSize;
			this.MinCellSize = this.Bounds.MinCellSize;
			this.MaxCellSize = this.Bounds.MaxCellSize;
		}
		private GridPiece GetDirectionVector(ProjectionDirection direction)
		{
			return this.directionVectors[direction];
		}
		private FileCheckResult CheckFile(string path)
		{
			// The checks run in order, so a missing file with an unsupported extension reports
			// FileNotFound rather than UnsupportedExtension.
			if (string.IsNullOrEmpty(path))
			{
				return FileCheckResult.EmptyPath;
			}
			if (!File.Exists(path))
			{
				return FileCheckResult.FileNotFound;
			}
			try
			{
				// Opening the file for read and closing it at once tests readability; any
				// exception here counts as Unreadable.
				File.OpenRead(path).Close();
			}
			catch (Exception)
			{
				return FileCheckResult.Unreadable;
			}
			if (!this.HasExtension(path, ".fbx") && !this.HasExtension(path, ".obj"))
			{
				return FileCheckResult.UnsupportedExtension;
			}
			return FileCheckResult.Valid;
		}
		private bool HasExtension(string path, string extension)
		{
			char[] invalidPathChars = Path.GetInvalidPathChars();
			// A path holding any invalid path character returns false, which CheckFile reports as
			// UnsupportedExtension. The comparison ignores case, so ".OBJ" matches.
			return !path.Any((char c) => invalidPathChars.Contains(c)) && Path.GetExtension(path).Equals(extension, StringComparison.OrdinalIgnoreCase);
		}
	}
}

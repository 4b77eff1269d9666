/*
 * Builds resize tasks for one input grid and converts the node's width, height and cell size
 * between absolute cells and percentages of the linked source. Limits come from an IBounds
 * service: UpdateBounds copies its minimum and maximum grid and cell sizes into the Source*
 * fields, runs once at construction, and runs again on each Changed event until Dispose
 * unsubscribes. When no source is linked, each axis is treated as 1024 cells with a cell size of
 * 1. OutputTileInfo combines these steps: it resolves or converts the size, then keeps the aspect
 * ratio when asked.
 */
using System;
using GridNative;
using Core;
using Graph;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class GridSizeNode : BaseNode
	{
		public NodeAssembly.Data.Nodes.ConnectorId TargetConnector
		{
			get
			{
				return this.targetConnector;
			}
			protected set
			{
				this.targetConnector = value;
			}
		}

		public override TileInfo OutputTileInfo
		{
			get
			{
				TileInfo baseInfo = base.OutputTileInfo;
				GridNode grid = new GridNode(this.node.Instance);
				// Proportional values are percentages and are turned into cells here, but only
				// when no width or height connector drives the size; otherwise the
				// connector-resolved values are used.
				if (grid.Mode == GridNode.GridMode.Proportional && !this.IsSizeConnected)
				{
					this.ScaleToPixels(grid);
				}
				else
				{
					grid.Width = this.ResolvedWidth;
					grid.Height = this.ResolvedHeight;
					grid.CellSize = this.ResolvedCellSize;
				}
				// Aspect locking applies only when KeepAspectRatio is set and neither size
				// connector is linked, and it always derives height from width.
				if (this.NeedsClamp(grid))
				{
					this.ClampHeightFromWidth(grid);
				}
				return new TileInfo(grid.Width, grid.Height, grid.CellSize, baseInfo.ColorRamp, baseInfo.ColorMap);
			}
		}

		public TileInfo SourceTileInfo
		{
			get
			{
				// Returns null when nothing is linked to the target connector or the linked node
				// has no state yet; every percentage conversion then falls back to 1024 cells and
				// a cell size of 1.
				ConnectorLink link = this.node.GetLink(this.TargetConnector);
				if (link == null)
				{
					return null;
				}
				if (!link.Node.HasState)
				{
					return null;
				}
				GridHandle input = this.GetInputGrid(this.TargetConnector);
				int gridWidth = GridOperations.GetGridWidth(input);
				int gridHeight = GridOperations.GetGridHeight(input);
				float gridCellSize = GridOperations.GetGridCellSize(input);
				return new TileInfo(gridWidth, gridHeight, gridCellSize);
			}
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle input = this.GetInputGrid(this.TargetConnector);
			GridHandle output = this.OutputGrid;
			// Heights are scaled only for grid (terrain) data, and only when the node's
			// ScaleHeights option is on.
			bool doScaleMask = base.GridEnabled && this.node.Instance.ScaleHeights;
			bool preserveDetail = false;
			GridTask future = GridTaskRunner.CreateChangeSizeGridTask(output, input, subpart, doScaleMask, preserveDetail);
			return base.WrapTask(kind, future);
		}

		public int ResolveWidth(GridNode grid)
		{
			// The min and max grid sizes from the bounds service (held in SourceWidth and
			// SourceHeight) are passed with the node's width; the float result is truncated to an
			// int.
			return (int)base.ResolveValue(this.WidthConnector, grid.Width, this.SourceWidth, this.SourceHeight);
		}

		public int ResolveHeight(GridNode grid)
		{
			return (int)base.ResolveValue(this.HeightConnector, grid.Height, this.SourceWidth, this.SourceHeight);
		}

		public float ResolveCellSize(GridNode grid)
		{
			// Cell size is resolved with the bounds service's min and max cell sizes, held in
			// SourceCellSize and SourceAspectValue.
			return base.ResolveValue(this.CellSizeConnector, grid.CellSize, this.SourceCellSize, this.SourceAspectValue);
		}

		public void NormalizeToPercent(GridNode grid)
		{
			// Integer division truncates: 1000 cells of a 2048-column source becomes 48, and
			// ScaleToPixels turns 48 back into 983, so a round trip can lose cells.
			grid.Width = ((this.SourceTileInfo != null) ? (grid.Width * 100 / this.SourceTileInfo.Columns) : (grid.Width * 100 / 1024));
			grid.Height = ((this.SourceTileInfo != null) ? (grid.Height * 100 / this.SourceTileInfo.Rows) : (grid.Height * 100 / 1024));
			grid.CellSize = ((this.SourceTileInfo != null) ? (grid.CellSize * 100f / this.SourceTileInfo.CellSize) : (grid.CellSize * 100f / 1f));
			// Width and height are clamped to the percent range allowed by the bounds; the cell
			// size percentage is not clamped.
			grid.Width = MathUtil.Clamp(grid.Width, this.MinWidthPercent, this.MaxWidthPercent);
			grid.Height = MathUtil.Clamp(grid.Height, this.MinHeightPercent, this.MaxHeightPercent);
			grid.Mode = GridNode.GridMode.Proportional;
		}

		public void ScaleToPixels(GridNode grid)
		{
			// Converts percentages back to cells, so 25 on a 2048-column source gives 512, or 256
			// with no source linked.
			grid.Width = ((this.SourceTileInfo != null) ? (grid.Width * this.SourceTileInfo.Columns / 100) : (grid.Width * 1024 / 100));
			grid.Height = ((this.SourceTileInfo != null) ? (grid.Height * this.SourceTileInfo.Rows / 100) : (grid.Height * 1024 / 100));
			grid.CellSize = ((this.SourceTileInfo != null) ? (grid.CellSize * this.SourceTileInfo.CellSize / 100f) : (grid.CellSize * 1f / 100f));
			grid.Mode = GridNode.GridMode.Uniform;
		}

		public void ClampHeightFromWidth(GridNode grid)
		{
			if (grid.Mode == GridNode.GridMode.Proportional)
			{
				// In percent mode the axes are kept equal; when the shared value reaches either
				// percent bound it is clamped and copied back to width.
				grid.Height = grid.Width;
				if (grid.Height <= this.MinHeightPercent || grid.Height >= this.MaxHeightPercent)
				{
					grid.Height = MathUtil.Clamp(grid.Height, this.MinHeightPercent, this.MaxHeightPercent);
					grid.Width = grid.Height;
				}
			}
			else
			{
				float aspectRatio = this.SourceAspectRatio;
				// In cell mode height is width divided by the source's columns-to-rows ratio,
				// truncated: width 1000 with a 2048x1024 source gives height 500.
				grid.Height = (int)(grid.Width / aspectRatio);
				if (grid.Height <= this.SourceWidth || grid.Height >= this.SourceHeight)
				{
					// Clamps height to the bounds' min and max grid sizes, then recomputes width
					// from the clamped height so the ratio holds.
					grid.Height = MathUtil.Clamp(grid.Height, this.SourceWidth, this.SourceHeight);
					grid.Width = (int)(grid.Height * aspectRatio);
				}
			}
		}

		public void ClampWidthFromHeight(GridNode grid)
		{
			if (grid.Mode == GridNode.GridMode.Proportional)
			{
				// The reverse of ClampHeightFromWidth: width follows height, and the clamping uses
				// the width limits.
				grid.Width = grid.Height;
				if (grid.Width <= this.MinWidthPercent || grid.Width >= this.MaxWidthPercent)
				{
					grid.Width = MathUtil.Clamp(grid.Width, this.MinWidthPercent, this.MaxWidthPercent);
					grid.Height = grid.Width;
				}
			}
			else
			{
				float aspectRatio = this.SourceAspectRatio;
				grid.Width = (int)(grid.Height * aspectRatio);
				if (grid.Width <= this.SourceWidth || grid.Width >= this.SourceHeight)
				{
					grid.Width = MathUtil.Clamp(grid.Width, this.SourceWidth, this.SourceHeight);
					grid.Height = (int)(grid.Width / aspectRatio);
				}
			}
		}

		public override void ReapplyConnectors()
		{
			base.ReapplyConnectors();
		}

		public bool NeedsClamp(GridNode grid)
		{
			return grid.KeepAspectRatio && !this.IsSizeConnected;
		}

		public int ResolvedWidth
		{
			get
			{
				return this.ResolveWidth(this.node.Instance);
			}
		}

		public int ResolvedHeight
		{
			get
			{
				return this.ResolveHeight(this.node.Instance);
			}
		}

		public float ResolvedCellSize
		{
			get
			{
				return this.ResolveCellSize(this.node.Instance);
			}
		}

		public int SourceWidth
		{
			get
			{
				return this.sourceWidth;
			}
			private set
			{
				this.sourceWidth = value;
			}
		}

		public int SourceHeight
		{
			get
			{
				return this.sourceHeight;
			}
			private set
			{
				this.sourceHeight = value;
			}
		}

		public int MinWidthPercent
		{
			get
			{
				if (this.SourceTileInfo == null)
				{
					// The lowest percent that still gives at least the min grid size, rounded up:
					// a min of 32 over 1024 columns gives ceil(3.125) = 4.
					return (int)Math.Ceiling((double)(this.SourceWidth * 100) / 1024.0);
				}
				return (int)Math.Ceiling((double)this.SourceWidth * 100.0 / (double)this.SourceTileInfo.Columns);
			}
		}

		public int MaxWidthPercent
		{
			get
			{
				if (this.SourceTileInfo == null)
				{
					// The highest percent that does not exceed the max grid size, rounded down: a
					// max of 4096 over 1024 columns gives 400.
					return (int)Math.Floor((double)(this.SourceHeight * 100) / 1024.0);
				}
				return (int)Math.Floor((double)this.SourceHeight * 100.0 / (double)this.SourceTileInfo.Columns);
			}
		}

		public int MinHeightPercent
		{
			get
			{
				if (this.SourceTileInfo == null)
				{
					return (int)Math.Ceiling((double)(this.SourceWidth * 100) / 1024.0);
				}
				return (int)Math.Ceiling((double)this.SourceWidth * 100.0 / (double)this.SourceTileInfo.Rows);
			}
		}

		public int MaxHeightPercent
		{
			get
			{
				if (this.SourceTileInfo == null)
				{
					return (int)Math.Floor((double)(this.SourceHeight * 100) / 1024.0);
				}
				return (int)Math.Floor((double)this.SourceHeight * 100.0 / (double)this.SourceTileInfo.Rows);
			}
		}

		public float SourceCellSize
		{
			get
			{
				return this.sourceCellSize;
			}
			private set
			{
				this.sourceCellSize = value;
			}
		}

		public float SourceAspectValue
		{
			get
			{
				return this.sourceAspectValue;
			}
			private set
			{
				this.sourceAspectValue = value;
			}
		}

		public float MinCellPercent
		{
			get
			{
				if (this.SourceTileInfo == null)
				{
					// With no source linked, the bounds' min cell size is expressed as a
					// percentage of a cell size of 1.
					return this.SourceCellSize * 100f / 1f;
				}
				return this.SourceCellSize * 100f / this.SourceTileInfo.CellSize;
			}
		}

		public float MaxCellPercent
		{
			get
			{
				if (this.SourceTileInfo == null)
				{
					return this.SourceAspectValue * 100f / 1f;
				}
				// The upper percentage uses the bounds' max cell size, held in SourceAspectValue.
				return this.SourceAspectValue * 100f / this.SourceTileInfo.CellSize;
			}
		}

		public NodeAssembly.Data.Nodes.ConnectorId WidthConnector
		{
			get
			{
				// Terrain and mask nodes read their size from separate connectors; the choice is
				// fixed at construction by isTerrain.
				if (!this.isTerrain)
				{
					return ConnectorId.MaskWidth;
				}
				return ConnectorId.TerrainWidth;
			}
		}

		public NodeAssembly.Data.Nodes.ConnectorId HeightConnector
		{
			get
			{
				if (!this.isTerrain)
				{
					return ConnectorId.MaskHeight;
				}
				return ConnectorId.TerrainHeight;
			}
		}

		public NodeAssembly.Data.Nodes.ConnectorId CellSizeConnector
		{
			get
			{
				if (!this.isTerrain)
				{
					return ConnectorId.MaskCellSize;
				}
				return ConnectorId.TerrainCellSize;
			}
		}

		private void ClampToMaxSize()
		{
			// Width and height are both capped at the bounds' max grid size; the cap runs once, at
			// construction.
			int val = this.SourceHeight;
			this.node.Instance.Width = Math.Min(this.node.Instance.Width, val);
			this.node.Instance.Height = Math.Min(this.node.Instance.Height, val);
		}

		private void UpdateBounds()
		{
			this.SourceWidth = this.Bounds.MinGridSize;
			this.SourceHeight = this.Bounds.MaxGridSize;
			this.SourceCellSize = this.Bounds.MinCellSize;
			this.SourceAspectValue = this.Bounds.MaxCellSize;
		}

		private bool IsSizeConnected
		{
			get
			{
				// Only the width and height connectors count; a linked cell-size connector does
				// not block proportional conversion or aspect locking.
				return this.Node.GetLink(this.WidthConnector) != null || this.Node.GetLink(this.HeightConnector) != null;
			}
		}

		private float SourceAspectRatio
		{
			get
			{
				if (this.SourceTileInfo == null)
				{
					// Without a source the ratio is 1, so locked axes stay equal.
					return 1f;
				}
				return (float)this.SourceTileInfo.Columns / (float)this.SourceTileInfo.Rows;
			}
		}

		private IBounds Bounds
		{
			get
			{
				return ServiceLocator.Resolve<IBounds>();
			}
		}

		public GridSizeNode(ActivatedNode<GridNode> node, NodeCallback callback, NodeAssembly.Data.Nodes.ConnectorId targetConnector) : base(node, callback)
		{
			this.node = node;
			this.RegisterConnector(targetConnector);
			// Only PrimaryInputTerrain counts as terrain; any other target connector uses the mask
			// connectors.
			this.isTerrain = (targetConnector == ConnectorId.PrimaryInputTerrain);
			this.TargetConnector = targetConnector;
			// The bounds are copied before ClampToMaxSize runs, because that cap reads
			// SourceHeight.
			this.UpdateBounds();
			// The subscription keeps the Source* fields current when the bounds change; Dispose
			// must remove it, or the service keeps calling this node after disposal.
			this.Bounds.Changed += this.UpdateBounds;
			this.ClampToMaxSize();
		}

		public override void Dispose()
		{
			this.Bounds.Changed -= this.UpdateBounds;
			base.Dispose();
		}

		private NodeAssembly.Data.Nodes.ConnectorId targetConnector;

		private int sourceWidth;

		private int sourceHeight;

		private float sourceCellSize;

		private float sourceAspectValue;

		private readonly ActivatedNode<GridNode> node;

		private readonly bool isTerrain;

		private const int DefaultGridSize = 1024;

		private const float DefaultCellSize = 1f;
	}
}

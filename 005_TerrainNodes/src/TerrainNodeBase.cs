/*
 * Base for terrain-generating nodes with a terrain input and a terrain output. It caches the
 * grid-size and cell-size bounds from the IBounds service and refreshes them on that service's
 * Changed event. The settings' Column and Row are capped at the maximum size during construction.
 * Width, height and cell size come from connectors or settings clamped to those bounds, and
 * OutputTileInfo combines them anew on each access.
 */
using NodeAssembly.Data.Nodes;
using Core;
using System;
namespace TerrainNodes
{
	public abstract class TerrainNodeBase : ConnectedNodeBase, IColorMapProvider
	{
		private int minGridSize;
		private int maxGridSize;
		private float minCellSize;
		private float maxCellSize;
		public TerrainNodeBase(NodeBase node, NodeCallback callback) : base(node, callback, NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain, NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain)
		{
			this.IsRunning = false;
			this.IsNeighborhoodEnabled = false;
			this.IsActive = false;
			// Bounds must be loaded before MaxGridSize is used a few lines below.
			this.UpdateBounds();
			this.Bounds.Changed += new Action(this.UpdateBounds);
			GridModifierBase settings = (GridModifierBase)node.Settings;
			// Only an upper cap is applied here. Example: Column 4096 with a max of 2048 becomes
			// 2048.
			settings.Column = Math.Min(settings.Column, this.MaxGridSize);
			settings.Row = Math.Min(settings.Row, this.MaxGridSize);
		}
		public override void Dispose()
		{
			// A new delegate for the same method on the same instance compares equal, so this
			// removes the handler added in the constructor.
			this.Bounds.Changed -= new Action(this.UpdateBounds);
			base.Dispose();
		}
		public override void CopyInputSettings(NodeBase source)
		{
			base.CopyInputSettings(source);
			// Copies only when the source's settings are a GridModifierBase; Column, Row and
			// Weight carry width, height and cell size.
			if (source.Settings is GridModifierBase)
			{
				GridModifierBase settings = (GridModifierBase)source.Settings;
				this.GridSettings.Column = settings.Column;
				this.GridSettings.Row = settings.Row;
				this.GridSettings.Weight = settings.Weight;
			}
		}
		public virtual int GetWidth(GridModifierBase settings)
		{
			// The float result is truncated to an int.
			return (int)this.GetSizeValue(ConnectorId.TerrainWidth, ConnectorId.MaskWidth, settings.Column, this.MinGridSize, this.MaxGridSize);
		}
		public virtual int GetHeight(GridModifierBase settings)
		{
			return (int)this.GetSizeValue(ConnectorId.TerrainHeight, ConnectorId.MaskHeight, settings.Row, this.MinGridSize, this.MaxGridSize);
		}
		public virtual float GetScale(GridModifierBase settings)
		{
			return this.GetSizeValue(ConnectorId.TerrainCellSize, ConnectorId.MaskCellSize, settings.Weight, this.MinCellSize, this.MaxCellSize);
		}
		public override TileInfo OutputTileInfo
		{
			get
			{
				return new TileInfo(this.GridWidth, this.GridHeight, this.CellSize);
			}
		}
		public int GridWidth
		{
			get
			{
				return this.GetWidth(this.GridSettings);
			}
		}
		public int GridHeight
		{
			get
			{
				return this.GetHeight(this.GridSettings);
			}
		}
		public float CellSize
		{
			get
			{
				return this.GetScale(this.GridSettings);
			}
		}
		protected GridModifierBase GridSettings
		{
			get
			{
				return (GridModifierBase)this.Node.Settings;
			}
		}
		protected int MinGridSize
		{
			get
			{
				return this.minGridSize;
			}
			private set
			{
				this.minGridSize = value;
			}
		}
		protected int MaxGridSize
		{
			get
			{
				return this.maxGridSize;
			}
			private set
			{
				this.maxGridSize = value;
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
		private void UpdateBounds()
		{
			this.MinGridSize = this.Bounds.MinGridSize;
			this.MaxGridSize = this.Bounds.MaxGridSize;
			this.MinCellSize = this.Bounds.MinCellSize;
			this.MaxCellSize = this.Bounds.MaxCellSize;
		}
		private IBounds Bounds
		{
			get
			{
				// Resolved through ServiceLocator on every access rather than stored.
				return ServiceLocator.Get<IBounds>();
			}
		}
	}
}

/*
 * Grid node that fills its target grid subpart with a single color taken from its ColorSettings
 * node. Its output size comes from GetConnectorValue, fed with the settings' Column or Row and the
 * cached source bounds, and its scale is always 1. The source width, height and cell size range
 * are read from the IBounds service at construction and again on every Bounds.Changed event.
 * Dispose removes that handler.
 */
using GridNative;
using Core;
using NodeAssembly.Data.Nodes;
using System;
namespace TerrainNodes
{
	public sealed class ConstantColorMapNode : SubpartNode, IColorMapProvider
	{
		private int sourceWidth;

		private int sourceHeight;

		private float sourceMinScale;

		private float sourceMaxScale;

		private ActivatedNode<ColorSettings> settingsNode;

		public override TileInfo OutputTileInfo
		{
			get
			{
				return new TileInfo(this.Width, this.Height, this.Scale);
			}
		}

		public int Width
		{
			get
			{
				return this.GetWidth(this.Settings);
			}
		}

		public int Height
		{
			get
			{
				return this.GetHeight(this.Settings);
			}
		}

		public float Scale
		{
			get
			{
				return this.GetScale(this.Settings);
			}
		}

		protected ColorSettings Settings
		{
			get
			{
				// Node.Data must be a ColorSettings, or the cast throws InvalidCastException.
				return (ColorSettings)(object)this.Node.Data;
			}
		}

		protected int SourceWidth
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

		protected int SourceHeight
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

		protected float SourceMinScale
		{
			get
			{
				return this.sourceMinScale;
			}
			private set
			{
				this.sourceMinScale = value;
			}
		}

		protected float SourceMaxScale
		{
			get
			{
				return this.sourceMaxScale;
			}
			private set
			{
				this.sourceMaxScale = value;
			}
		}

		private IBounds Bounds
		{
			get
			{
				// Resolved from the service locator on every access rather than stored.
				return ServiceLocator.Resolve<IBounds>();
			}
		}

		public ConstantColorMapNode(ActivatedNode<ColorSettings> node, NodeCallback callback) : base(node, callback)
		{
			this.settingsNode = node;
			// Bounds are read before the caps below, because they use SourceHeight.
			this.UpdateSourceBounds();
			this.Bounds.Changed += new Action(this.UpdateSourceBounds);
			GridModifierBase modifier = (GridModifierBase)(object)node.Data;
			// Both column and row are capped at the source height, the largest size (the source
			// width is the smallest).
			modifier.Column = Math.Min(modifier.Column, this.SourceHeight);
			modifier.Row = Math.Min(modifier.Row, this.SourceHeight);
		}

		public override void Dispose()
		{
			// A new delegate for the same method on this instance compares equal to the one
			// subscribed, so this removes the constructor's handler.
			this.Bounds.Changed -= new Action(this.UpdateSourceBounds);
			base.Dispose();
		}

		public override ITask CreateTask(TaskKind taskKind, GridSubpart subpart)
		{
			GridTask task = GridTaskRunner.CreateConstantColorMapTask(this.TargetGrid, subpart, this.settingsNode.Instance.Color);
			return this.WrapTask(taskKind, task);
		}

		public int GetWidth(GridModifierBase modifier)
		{
			// The (int) cast drops any fractional part of the connector value; GetHeight does the
			// same with Row.
			return (int)this.GetConnectorValue(ConnectorId.ColorMapWidth, modifier.Column, this.SourceWidth, this.SourceHeight);
		}

		public int GetHeight(GridModifierBase modifier)
		{
			return (int)this.GetConnectorValue(ConnectorId.ColorMapHeight, modifier.Row, this.SourceWidth, this.SourceHeight);
		}

		public float GetScale(GridModifierBase modifier)
		{
			// Scale is fixed at 1 whatever the settings hold.
			return 1f;
		}

		private void UpdateSourceBounds()
		{
			this.SourceWidth = this.Bounds.Width;
			this.SourceHeight = this.Bounds.Height;
			this.SourceMinScale = this.Bounds.MinCellSize;
			this.SourceMaxScale = this.Bounds.MaxCellSize;
		}
	}
}

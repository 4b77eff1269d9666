/*
 * Produces a mask from terrain heights. In Primary mode with AutomaticRange on, the range comes
 * from the refreshed input's MinValue and MaxValue. Otherwise it comes from the min and max height
 * settings, with max kept at least min + 1. IsActive mirrors whether the automatic range is in
 * use. It is set at construction and again on every ApplySettings, before the base applies the
 * settings.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
using System;
namespace TerrainNodes
{
	public sealed class MaskFromHeightNode : ConnectedNodeBase
	{
		public const float HeightLowerBound = -10000f;
		public const float HeightUpperBound = 100000f;
		public const float UnitScale = 1f;
		private ActivatedNode<HeightRangeModifier> node;
		public MaskFromHeightNode(ActivatedNode<HeightRangeModifier> node, NodeCallback callback) : base(node, callback, ConnectorId.PrimaryInputTerrain, ConnectorId.PrimaryOutputMask)
		{
			this.node = node;
			this.UpdateAutomaticRange(this.node.Instance);
		}
		public override void ApplySettings(IGraphNode settings)
		{
			// The incoming settings, not the current instance, decide the flag.
			this.UpdateAutomaticRange((HeightRangeModifier)settings);
			base.ApplySettings(settings);
		}
		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle inputGrid = this.GetInputGrid(ConnectorId.PrimaryInputTerrain);
			GridHandle maskGrid = this.MaskGrid;
			bool primary;
			float min;
			float max;
			// Primary is assigned inside the condition and evaluated first, so it is always set
			// and is passed to the task even when the manual range is used.
			if ((primary = (this.node.Instance.Mode == HeightRangeModifier.HeightRangeMode.Primary)) && this.node.Instance.AutomaticRange)
			{
				min = this.ClampedMinHeight;
				max = this.ClampedMaxHeight;
			}
			else
			{
				min = this.MinHeight;
				max = this.MaxHeight;
				// Example: min 100 and max 50 give max 101, which keeps the band at least one unit
				// wide.
				max = Math.Max(max, min + 1f);
			}
			GridTask task = GridTaskRunner.CreateMaskFromHeightTask(maskGrid, inputGrid, primary, min, max, subpart);
			return base.WrapTask(kind, task);
		}
		public float GetMinHeight(HeightRangeModifier modifier)
		{
			return this.GetConnectorValue(ConnectorId.MinHeight, modifier.MinHeight, -10000f, 100000f);
		}
		public float GetMaxHeight(HeightRangeModifier modifier)
		{
			return this.GetConnectorValue(ConnectorId.MaxHeight, modifier.MaxHeight, -10000f, 100000f);
		}
		public float MinHeight
		{
			get
			{
				return this.GetMinHeight(this.node.Instance);
			}
		}
		public float MaxHeight
		{
			get
			{
				return this.GetMaxHeight(this.node.Instance);
			}
		}
		public float ClampedMinHeight
		{
			get
			{
				// RefreshInput runs before MinValue is read, so the bound reflects the current
				// input.
				this.RefreshInput();
				return this.MinValue;
			}
		}
		public float ClampedMaxHeight
		{
			get
			{
				this.RefreshInput();
				return this.MaxValue;
			}
		}
		public override TileInfo OutputTileInfo
		{
			get
			{
				TileInfo result;
				// The default tile is used when the base reports no tile.
				if ((result = base.OutputTileInfo) == null)
				{
					result = NodeDefaults.DefaultTile;
				}
				return result;
			}
		}
		private void UpdateAutomaticRange(HeightRangeModifier modifier)
		{
			this.IsActive = (modifier.Mode == HeightRangeModifier.HeightRangeMode.Primary) && modifier.AutomaticRange;
		}
	}
}

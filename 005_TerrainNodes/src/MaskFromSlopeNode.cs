/*
 * Produces a mask from terrain slope. The minimum slope is clamped to 0..89 degrees and the
 * maximum to 1..90. Both are converted to radians for the native task, and the Primary mode flag
 * is passed along.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
namespace TerrainNodes
{
	public sealed class MaskFromSlopeNode : NeighborhoodNodeBase
	{
		public const float DefaultMinSlope = 0f;
		public const float DefaultMaxSlope = 90f;
		private ActivatedNode<SlopeRangeModifier> node;
		public MaskFromSlopeNode(ActivatedNode<SlopeRangeModifier> node, NodeCallback callback) : base(node, callback)
		{
			this.node = node;
		}
		public const decimal DecimalOne = 1m;
		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle inputGrid = this.GetInputGrid(ConnectorId.PrimaryInputTerrain);
			GridHandle maskGrid = this.MaskGrid;
			bool primary = this.node.Instance.Mode == SlopeRangeModifier.SlopeMode.Primary;
			float min = AngleConverter.ToRadians(this.MinSlope);
			float max = AngleConverter.ToRadians(this.MaxSlope);
			GridTask task = GridTaskRunner.CreateMaskFromSlopeTask(maskGrid, inputGrid, primary, min, max, subpart);
			return base.WrapTask(kind, task);
		}
		public float GetMinSlope(SlopeRangeModifier modifier)
		{
			// With these ranges min can never reach 90 and max can never be 0, but max may still
			// fall below min.
			return this.GetConnectorValue(ConnectorId.MinSlope, AngleConverter.ToDegrees(modifier.MinSlope), 0f, 89f);
		}
		public float GetMaxSlope(SlopeRangeModifier modifier)
		{
			return this.GetConnectorValue(ConnectorId.MaxSlope, AngleConverter.ToDegrees(modifier.MaxSlope), 1f, 90f);
		}
		public float MinSlope
		{
			get
			{
				return this.GetMinSlope(this.node.Instance);
			}
		}
		public float MaxSlope
		{
			get
			{
				return this.GetMaxSlope(this.node.Instance);
			}
		}
		public override TileInfo OutputTileInfo
		{
			get
			{
				TileInfo result;
				// Falls back to the default tile when the base has none.
				if ((result = base.OutputTileInfo) == null)
				{
					result = NodeDefaults.DefaultTile;
				}
				return result;
			}
		}
	}
}

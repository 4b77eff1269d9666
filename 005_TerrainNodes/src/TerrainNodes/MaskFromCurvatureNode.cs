using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	/// <summary>
	/// Mask of the cells whose curvature lies in a range: negative in hollows, positive on
	/// ridges, 0 on flat or evenly sloping ground.
	/// </summary>
	public sealed class MaskFromCurvatureNode : NeighborhoodNodeBase
	{
		public const float MinCurvature = -1f;
		public const float MaxCurvature = 1f;
		private readonly ActivatedNode<CurvatureRange> node;

		public MaskFromCurvatureNode(ActivatedNode<CurvatureRange> node, NodeCallback callback) : base(node, callback)
		{
			this.node = node;
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle inputGrid = this.GetInputGrid(ConnectorId.PrimaryInputTerrain);
			GridHandle maskGrid = this.MaskGrid;
			bool primary = this.node.Instance.Mode == CurvatureRange.CurvatureMode.Linear;
			GridTask task = GridTaskRunner.CreateMaskFromCurvatureTask(maskGrid, inputGrid, primary, this.GetMinCurvature(this.node.Instance), this.GetMaxCurvature(this.node.Instance), subpart);
			return base.WrapTask(kind, task);
		}

		public float GetMinCurvature(CurvatureRange range)
		{
			return this.GetConnectorValue(ConnectorId.MinCurvature, range.MinimumCurvature, MinCurvature, MaxCurvature);
		}

		public float GetMaxCurvature(CurvatureRange range)
		{
			return this.GetConnectorValue(ConnectorId.MaxCurvature, range.MaximumCurvature, MinCurvature, MaxCurvature);
		}

		public override TileInfo OutputTileInfo => base.OutputTileInfo ?? NodeDefaults.DefaultTile;
	}
}

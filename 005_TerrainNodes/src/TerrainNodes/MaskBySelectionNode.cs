using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	/// <summary>
	/// Mask of the cells where the first terrain is higher than the second. The mask has the first
	/// terrain's size; the second terrain is sampled at its cells.
	/// </summary>
	public sealed class MaskBySelectionNode : BaseNode
	{
		public MaskBySelectionNode(ActivatedNode<EmptyListener> node, NodeCallback callback) : base(node, callback)
		{
			this.RegisterConnector(ConnectorId.SecondaryInputTerrain);
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle first = this.GetInputGrid(ConnectorId.PrimaryInputTerrain);
			GridHandle second = this.GetInputGrid(ConnectorId.SecondaryInputTerrain);
			// The task reads the second terrain through the map from the mask's cells to its own.
			Core.GridTransform secondLayer = this.ComputeGridTransform(kind, kind, ConnectorId.SecondaryInputTerrain).Inverse();
			GridTask task = GridTaskRunner.CreateComposeSelectHigherTask(this.MaskGrid, first, second, subpart, secondLayer);
			return base.WrapTask(kind, task);
		}

		public override TileInfo OutputTileInfo => base.OutputTileInfo ?? NodeDefaults.DefaultTile;
	}
}

using NodeAssembly.Data.Nodes;
using GridNative;

namespace TerrainNodes
{
	/// <summary>
	/// The normal map of a terrain, a vector map of its surface normals. A normal comes from the
	/// slope around a cell, so each subpart reads its neighbourhood, as the slope mask does.
	/// </summary>
	public sealed class NormalMapProcessor : NeighborhoodNodeBase
	{
		public NormalMapProcessor(ActivatedNode<EmptyListener> node, NodeCallback callback) : base(node, callback)
		{
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle terrain = this.GetPrimaryTerrain(ConnectorId.PrimaryInputTerrain);
			GridTask task = GridTaskRunner.CreateNormalMapFromTerrainTask(this.TargetGrid, terrain, subpart);
			return this.WrapTask(kind, task);
		}
	}
}

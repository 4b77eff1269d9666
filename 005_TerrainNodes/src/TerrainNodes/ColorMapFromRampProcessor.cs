using NodeAssembly.Data.Nodes;
using GridNative;
using Core;

namespace TerrainNodes
{
	/// <summary>
	/// The colour map a terrain's colour ramp gives it: each cell takes the ramp's colour at the
	/// terrain's height there. The ramp is the one applied to the terrain.
	/// </summary>
	public sealed class ColorMapFromRampProcessor : ConnectorGridNode
	{
		public ColorMapFromRampProcessor(ActivatedNode<EmptyListener> node, NodeCallback callback) : base(node, callback)
		{
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle terrain = this.GetPrimaryTerrain(ConnectorId.PrimaryInputTerrain);
			// Inverted so the terrain is sampled from the colour map's coordinates.
			GridTransform transform = this.ComputeGridTransform(TaskKind.Default, TaskKind.Default, ConnectorId.PrimaryInputTerrain).Invert();
			GridTask task = GridTaskRunner.CreateColorMapFromColorRampTask(this.TargetGrid, terrain, subpart, transform);
			return this.WrapTask(kind, task);
		}
	}
}

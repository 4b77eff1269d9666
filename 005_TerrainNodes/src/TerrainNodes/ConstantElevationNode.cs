using NodeAssembly.Data.Nodes;
using GridNative;
using Core;

namespace TerrainNodes
{
	/// <summary>
	/// The flat terrain generator: every cell at one elevation, or at the elevation a grid on the
	/// Height input gives it.
	/// </summary>
	public sealed class ConstantElevationNode : TerrainNodeBase
	{
		public const float MinElevation = -10000f;

		public const float MaxElevation = 100000f;

		private readonly ActivatedNode<ElevationModifier> node;

		public ConstantElevationNode(ActivatedNode<ElevationModifier> node, NodeCallback callback) : base(node, callback)
		{
			this.node = node;
			this.RegisterConnector(ConnectorId.Height);
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle targetGrid = this.TargetGrid;
			float value;
			GridHandle elevationGrid;
			GridTransform elevationTransform;
			ConnectorGridNode.GridStatus status = this.ResolveGridTransform(ConnectorId.Height, this.GetElevation(this.node.Instance), out value, out elevationGrid, out elevationTransform);
			value = MathUtil.Clamp(value, MinElevation, MaxElevation);
			GridTask task;
			if (status != ConnectorGridNode.GridStatus.Found)
			{
				task = GridTaskRunner.CreateConstantElevationTask(targetGrid, value, subpart);
			}
			else
			{
				task = GridTaskRunner.CreateConstantElevationWithMaskTask(targetGrid, value, elevationGrid, elevationTransform, subpart);
			}
			return base.WrapTask(kind, task);
		}

		public float GetElevation(ElevationModifier modifier)
		{
			return this.GetConnectorValue(ConnectorId.Height, modifier.Weight, MinElevation, MaxElevation);
		}
	}
}

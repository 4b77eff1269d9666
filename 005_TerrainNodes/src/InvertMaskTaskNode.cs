/*
 * Creates a mask-inversion task for one grid subpart, passing the node's target handle and its
 * primary input mask handle to GridTaskRunner, then hands the task to WrapTask.
 */
using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class InvertMaskTaskNode : SubpartNode
	{
		public InvertMaskTaskNode(NodeBase owner, NodeCallback callback) : base(owner, callback)
		{
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle gstruct = base.TargetHandle;
			GridHandle maskInput = this.GetConnectorHandle(ConnectorId.PrimaryInputMask);
			// The node has no fields, so every call builds a new task.
			GridTask task = GridTaskRunner.CreateInvertMaskTask(gstruct, maskInput, subpart);
			return this.WrapTask(kind, task);
		}
	}
}

/*
 * Builds a task that reduces the primary mask input into the target grid, driven by a threshold
 * that is resolved from the node or its connector.
 */
using GridNative;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class ReduceMaskNode : SubpartNode
	{
		public override ITask CreateTask(TaskKind kind, GridNative.GridSubpart subpart)
		{
			GridNative.GridHandle output = this.TargetGrid;
			GridNative.GridHandle input = this.GetInput(ConnectorId.PrimaryInputMask);
			float threshold = this.ResolveThreshold(this.Node.Instance);
			GridNative.GridTask task = GridTaskRunner.CreateReduceMaskTask(output, input, subpart, threshold);
			return base.WrapTask(kind, task);
		}

		public float ResolveThreshold(ThresholdNode thresholdNode)
		{
			// The limits 0 and 1 are the same values as MinThreshold and MaxThreshold.
			return base.ResolveValue(ConnectorId.Threshold, thresholdNode.Threshold, 0f, 1f);
		}

		private ActivatedNode<ThresholdNode> Node
		{
			get
			{
				return this.node;
			}
			set
			{
				this.node = value;
			}
		}

		public ReduceMaskNode(ActivatedNode<ThresholdNode> node, NodeCallback callback) : base(node, callback)
		{
			this.Node = node;
		}

		public const float MinThreshold = 0f;

		public const float MaxThreshold = 1f;

		private ActivatedNode<ThresholdNode> node;
	}
}

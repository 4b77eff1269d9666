/*
 * Grid node that asks the native color map alpha-blend-using-mask task to combine a primary and a
 * secondary color map under a grayscale mask, and passes the resulting grid task through WrapTask.
 * The constructor hands all three input connectors to the base and registers the secondary color
 * map and the mask. CreateTask reads the three input handles and builds inverse transforms for the
 * secondary map and the mask. It then sends them to the native task together with the target grid
 * and subpart.
 */
using GridNative;
using Core;
using NodeAssembly.Data.Nodes;
namespace TerrainNodes
{
	internal sealed class AlphaBlendMaskNode : OrderedGridInputNode
	{
		public AlphaBlendMaskNode(ActivatedNode<EmptyListener> node, NodeCallback callback) : base(node, callback, ConnectorId.PrimaryInputMask, ConnectorId.SecondaryInputColorMap, ConnectorId.PrimaryInputColorMap)
		{
			this.RegisterConnector(ConnectorId.SecondaryInputColorMap);
			this.RegisterConnector(ConnectorId.PrimaryInputMask);
		}

		public override ITask CreateTask(TaskKind taskKind, GridSubpart subpart)
		{
			GridHandle pPrimaryInputColorMap = this.GetPrimaryColorMap(ConnectorId.PrimaryInputColorMap);
			GridHandle pSecondaryInputColorMap = this.GetPrimaryColorMap(ConnectorId.SecondaryInputColorMap);
			GridHandle pPrimaryInputGrayscaleMask = this.GetPrimaryMask(ConnectorId.PrimaryInputMask);
			GridHandle pDest = this.TargetGrid;
			GridTransform colorMapTransform = this.ComputeGridTransform(TaskKind.Default, TaskKind.Default, ConnectorId.SecondaryInputColorMap).Invert();
			GridTransform maskTransform = this.ComputeGridTransform(TaskKind.Default, TaskKind.Default, ConnectorId.PrimaryInputMask).Invert();
			// The blend weight is fixed at 1. Only the secondary map and the mask get transforms;
			// the primary color map is passed without one.
			float fWeight = 1f;
			GridTask task = GridTaskRunner.CreateColorMapAlphaBlendUsingMaskTask(pDest, pPrimaryInputColorMap, pSecondaryInputColorMap, pPrimaryInputGrayscaleMask, subpart, colorMapTransform, maskTransform, fWeight, false, false);
			return this.WrapTask(taskKind, task);
		}
	}
}

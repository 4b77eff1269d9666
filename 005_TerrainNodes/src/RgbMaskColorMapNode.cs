/*
 * Grid node that builds a color map from three grayscale masks through the native RGB task and
 * passes the result through WrapTask. The constructor registers the secondary and tertiary mask
 * connectors. CreateTask reads all three mask handles and computes inverse transforms for the
 * secondary and tertiary masks only, then passes them with the target grid and subpart.
 */
using GridNative;
using Core;
using NodeAssembly.Data.Nodes;
namespace TerrainNodes
{
	internal sealed class RgbMaskColorMapNode : ConnectorGridNode
	{
		public RgbMaskColorMapNode(NodeBase node, NodeCallback callback) : base(node, callback)
		{
			this.RegisterConnector(ConnectorId.SecondaryInputMask);
			this.RegisterConnector(ConnectorId.TertiaryInputMask);
		}

		public override ITask CreateTask(TaskKind taskKind, GridSubpart subpart)
		{
			GridHandle pPrimaryInputGrayMask = this.GetPrimaryMask(ConnectorId.PrimaryInputMask);
			GridHandle pSecondaryInputGrayMask = this.GetPrimaryMask(ConnectorId.SecondaryInputMask);
			GridHandle pTertiaryInputGrayMask = this.GetPrimaryMask(ConnectorId.TertiaryInputMask);
			GridHandle pDest = this.TargetGrid;
			// Both transforms use TaskKind.Default for both kinds, whatever taskKind was passed
			// in.
			GridTransform secondaryTransform = this.ComputeGridTransform(TaskKind.Default, TaskKind.Default, ConnectorId.SecondaryInputMask).Invert();
			GridTransform tertiaryTransform = this.ComputeGridTransform(TaskKind.Default, TaskKind.Default, ConnectorId.TertiaryInputMask).Invert();
			GridTask task = GridTaskRunner.CreateColorMapFromRGBTask(pDest, pPrimaryInputGrayMask, pSecondaryInputGrayMask, pTertiaryInputGrayMask, secondaryTransform, tertiaryTransform, subpart);
			return this.WrapTask(taskKind, task);
		}
	}
}

/*
 * Applies a scale and an offset to an input grid, and either value may come from settings or a
 * linked connector grid. CreateTask resolves both values and, in relative mode, folds a correction
 * into the offset. It then picks a constant scale-and-offset task when neither connector yields a
 * grid, and a mask-driven task otherwise.
 */
using GridNative;
using Core;
namespace TerrainNodes
{
    public sealed class ScaleOffsetNode : ConnectedNodeBase
    {
        private ActivatedNode<ScaleNode> nodeData;
        public ScaleOffsetNode(ActivatedNode<ScaleNode> nodeData, NodeCallback callback, NodeAssembly.Data.Nodes.ConnectorId inputConnectorId, NodeAssembly.Data.Nodes.ConnectorId outputConnectorId) : base(nodeData, callback, inputConnectorId, outputConnectorId)
        {
            this.nodeData = nodeData;
            base.RegisterConnector(NodeAssembly.Data.Nodes.ConnectorId.Offset);
            base.RegisterConnector(NodeAssembly.Data.Nodes.ConnectorId.Scale);
        }
        public override void RefreshRanges()
        {
            // Active only in relative mode.
            this.IsActive = (this.nodeData.Instance.ScaleOrigin == OffsetMode.Relative);
            base.RefreshRanges();
        }
        public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
        {
            GridHandle srcMap = base.GetInputGrid(this.OutputConnectorId);
            GridHandle mask = base.GetInputGrid(this.InputConnectorId);
            float num = this.ComputeOffset(this.nodeData.Instance);
            float num2 = this.ComputeScale(this.nodeData.Instance);
            float a;
            GridHandle offsetMask;
            Core.GridTransform t;
            // The status reports whether the connector supplied a grid. The mask and transform
            // outputs feed only the mask-driven task.
            ConnectorGridNode.GridStatus offsetStatus = base.ResolveGridTransform(NodeAssembly.Data.Nodes.ConnectorId.Offset, num, out a, out offsetMask, out t);
            float a2;
            GridHandle mask2;
            Core.GridTransform t2;
            ConnectorGridNode.GridStatus scaleStatus = base.ResolveGridTransform(NodeAssembly.Data.Nodes.ConnectorId.Scale, num2, out a2, out mask2, out t2);
            if (this.nodeData.Instance.ScaleOrigin == OffsetMode.Relative)
            {
                // Relative mode keeps MinValue fixed under scaling by adding MinValue·(1 − scale)
                // to the offset. For example, MinValue 2 and scale 3 add −4, and 2·3 − 4 = 2.
                float num3 = this.MinValue - this.MinValue * num2;
                num += num3;
            }
            GridTask task;
            // Both branches take the resolved num2 and num as scale and offset, not a and a2.
            if (offsetStatus == ConnectorGridNode.GridStatus.NotFound && scaleStatus == ConnectorGridNode.GridStatus.NotFound)
            {
                task = GridTaskRunner.CreateApplyScaleAndOffsetGridTask(srcMap, mask, subpart, num2, num);
            }
            else
            {
                task = GridTaskRunner.CreateApplyMaskDrivenScaleAndOffsetGridTask(srcMap, mask, subpart, num2, mask2, t2, num, offsetMask, t);
            }
            return base.WrapTask(kind, task);
        }
        public float ComputeOffset(ScaleNode settings)
        {
            return base.ResolveValue(NodeAssembly.Data.Nodes.ConnectorId.Offset, settings.Offset, this.MinOffset, this.MaxOffset);
        }
        public float ComputeScale(ScaleNode settings)
        {
            return base.ResolveValue(NodeAssembly.Data.Nodes.ConnectorId.Scale, settings.Scale, this.DefaultScale, this.MaxScale);
        }
        public float MinOffset
        {
            get
            {
                // Offsets range over ±2 without GridEnabled and ±2000 with it.
                if (!this.GridEnabled)
                {
                    return -2f;
                }
                return -2000f;
            }
        }
        public float MaxOffset
        {
            get
            {
                if (!this.GridEnabled)
                {
                    return 2f;
                }
                return 2000f;
            }
        }
        public float DefaultScale
        {
            get
            {
                // baseValue serves as the lower bound for the resolved scale.
                return this.baseValue;
            }
        }
        public float MaxScale
        {
            get
            {
                return 100f;
            }
        }
    }
}

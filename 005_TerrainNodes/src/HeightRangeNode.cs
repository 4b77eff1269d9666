/*
 * Remaps the heights of an input grid into a target height range. Linear mode uses a scale and
 * offset derived from the input's current value range, and the other modes use a ramp table from
 * LinearMapping. RefreshRanges marks the node active only in linear mode. The height bounds,
 * resolved from settings or linked connectors, widen from 0..1 to -10000..100000 when GridEnabled
 * is set.
 */
using GridNative;
using Core;
using System;
namespace TerrainNodes
{
    public sealed class HeightRangeNode : ConnectedNodeBase
    {
        public const float LowerBound = -10000f;
        public const float UpperBound = 100000f;
        public const float ZeroValue = 0f;
        public const float OneValue = 1f;
        private ActivatedNode<HeightClampNode> nodeData;
        public HeightRangeNode(ActivatedNode<HeightClampNode> nodeData, NodeCallback callback, NodeAssembly.Data.Nodes.ConnectorId inputConnectorId, NodeAssembly.Data.Nodes.ConnectorId outputConnectorId) : base(nodeData, callback, inputConnectorId, outputConnectorId)
        {
            this.nodeData = nodeData;
            this.UseColorMap = this.SupportsColorMap;
        }
        public override void RefreshRanges()
        {
            // Active only in linear mode; this is set before the base refresh runs.
            this.IsActive = (this.nodeData.Instance.TransformationType == HeightMode.Linear);
            base.RefreshRanges();
        }
        public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
        {
            // srcMap comes from the output connector and the mask from the input connector, and
            // both go to the grid task.
            GridHandle srcMap = base.GetInputGrid(this.OutputConnectorId);
            GridHandle mask = base.GetInputGrid(this.InputConnectorId);
            float minHeight = this.MinHeight;
            float maxHeight = this.MaxHeight;
            GridTask task;
            if (this.nodeData.Instance.TransformationType == HeightMode.Linear)
            {
                float minValue = this.MinValue;
                float num = this.MaxValue - minValue;
                float num2 = maxHeight - minHeight;
                // Maps [MinValue, MaxValue] onto [minHeight, maxHeight]. For example, values 0..2
                // onto heights 10..30 give a = 10 and an offset of 10, so 0 maps to 10 and 2 maps
                // to 30. A value span of 1e-5 or less falls back to a = 1.
                float a = Math.Abs(num) > 1E-05 ? (num2 / num) : 1f;
                float num3 = minHeight - minValue * a;
                task = GridTaskRunner.CreateApplyScaleAndOffsetGridTask(srcMap, mask, subpart, a, num3);
            }
            else
            {
                // Non-linear modes build a ramp over the target range and pass its offset, scale
                // and value table with the table's length.
                LinearMapping mapping = new LinearMapping();
                mapping.SetRange(minHeight, maxHeight);
                float offset = mapping.Offset;
                float scale = mapping.Scale;
                float[] values = mapping.Values;
                task = GridTaskRunner.CreateApplyRampGridTask(srcMap, mask, subpart, offset, scale, values.Length, values);
            }
            return base.WrapTask(kind, task);
        }
        public float ComputeMinHeight(HeightClampNode settings)
        {
            // Resolved from settings or the MinHeight and MinValue connectors, bounded by MinLimit
            // and MaxLimit; ComputeMaxHeight does the same with the Max connectors.
            return base.ResolveRangeValue(NodeAssembly.Data.Nodes.ConnectorId.MinHeight, NodeAssembly.Data.Nodes.ConnectorId.MinValue, settings.MinHeight, this.MinLimit, this.MaxLimit);
        }
        public float ComputeMaxHeight(HeightClampNode settings)
        {
            return base.ResolveRangeValue(NodeAssembly.Data.Nodes.ConnectorId.MaxHeight, NodeAssembly.Data.Nodes.ConnectorId.MaxValue, settings.MaxHeight, this.MinLimit, this.MaxLimit);
        }
        public float MinHeight
        {
            get
            {
                return this.ComputeMinHeight(this.nodeData.Instance);
            }
        }
        public float MaxHeight
        {
            get
            {
                return this.ComputeMaxHeight(this.nodeData.Instance);
            }
        }
        public float MinLimit
        {
            get
            {
                if (!this.GridEnabled)
                {
                    return 0f;
                }
                return -10000f;
            }
        }
        public float MaxLimit
        {
            get
            {
                if (!this.GridEnabled)
                {
                    return 1f;
                }
                return 100000f;
            }
        }
    }
}

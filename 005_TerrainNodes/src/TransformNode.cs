/*
 * Resamples the grid on TargetConnector through a translate, scale and rotate transform whose
 * values come from settings or linked connectors. Grid tasks use the inverted BuildTransformMatrix
 * result along with a default height and a coefficient. Other task kinds transform the input's
 * color map with BuildColorMapTransform and fill with the default color. ComputeGridTransform
 * routes callers to one of the two builders by kind, and the constructor clamps the stored Column
 * and Row to MaxGridSize.
 */
using GridNative;
using Core;
using System;
namespace TerrainNodes
{
    public sealed class TransformNode : TerrainNodeBase, ITransformNode
    {
        private NodeAssembly.Data.Nodes.ConnectorId targetConnector;
        protected readonly ActivatedNode<ValueCurveNode> nodeData;

        public TransformNode(ActivatedNode<ValueCurveNode> nodeData, NodeCallback callback, NodeAssembly.Data.Nodes.ConnectorId targetConnector) : base(nodeData, callback)
        {
            this.nodeData = nodeData;
            this.TargetConnector = targetConnector;
            // The target connector is registered here, so CreateTask and the builders read its
            // grid through GetInputGrid.
            base.RegisterConnector(targetConnector);
            // Color map use follows SupportsColorMap, which is true only when the target connector
            // is a terrain connector.
            this.UseColorMap = this.SupportsColorMap;
            this.ClampGridSize();
        }

        public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
        {
            GridHandle src = base.TargetGrid;
            GridHandle srcMap = base.GetInputGrid(this.TargetConnector);
            ValueCurveNode settings = this.nodeData.Instance;
            GridTask task;
            if (kind == TaskKind.Grid)
            {
                // ComputeScaleX resolves settings.Weight as the default height, and ComputeScaleY
                // resolves settings.Coefficient.
                float defaultHeight = this.ComputeScaleX(settings);
                float coefficient = this.ComputeScaleY(settings);
                Core.GridTransform t = this.ComputeGridTransform(TaskKind.Grid, TaskKind.Grid, this.TargetConnector).Inverse();
                task = GridTaskRunner.CreateTransformGridTask(src, srcMap, subpart, t, defaultHeight, coefficient);
            }
            else
            {
                // gridColorMap is the input's color map and gridColorMap2 is the target's. The
                // transform is built from the input color map's size.
                GridHandle gridColorMap = GridOperations.GetGridColorMap(srcMap);
                GridHandle gridColorMap2 = GridOperations.GetGridColorMap(src);
                Core.GridTransform t2 = this.BuildColorMapTransform(gridColorMap).Inverse();
                ColorRampEntry defaultColor = new ColorRampEntry(settings.DefaultColor);
                task = GridTaskRunner.CreateTransformColorMapTask(gridColorMap2, gridColorMap, subpart, t2, defaultColor);
            }
            return base.WrapTask(kind, task);
        }
        public float ComputeScaleX(ValueCurveNode settings)
        {
            // Connector and bounds depend on GridEnabled through DefaultConnector, with heights
            // bounded to ±10000.
            return base.ResolveValue(this.DefaultConnector, settings.Weight, this.MinHeightValue, this.MaxHeightValue);
        }

        public float ComputeScaleY(ValueCurveNode settings)
        {
            return base.ResolveValue(this.CoefficientConnector, settings.Coefficient, this.MinCoefficient, this.MaxCoefficient);
        }

        public float GetTranslationX(ITransformSource source)
        {
            return base.ResolveValue(NodeAssembly.Data.Nodes.ConnectorId.TranslationX, source.OffsetX, this.MinTranslation, this.MaxTranslation);
        }

        public float GetTranslationY(ITransformSource source)
        {
            return base.ResolveValue(NodeAssembly.Data.Nodes.ConnectorId.TranslationY, source.OffsetY, this.MinTranslation, this.MaxTranslation);
        }

        public float GetScaleX(ITransformSource source)
        {
            return base.ResolveValue(NodeAssembly.Data.Nodes.ConnectorId.ScaleX, source.ScaleX, this.MinScale, this.MaxScale);
        }

        public float GetScaleY(ITransformSource source)
        {
            return base.ResolveValue(NodeAssembly.Data.Nodes.ConnectorId.ScaleY, source.ScaleY, this.MinScale, this.MaxScale);
        }

        public float GetRotationAngle(ITransformSource source)
        {
            // RotationAngle is converted to degrees before clamping to −180..180, and both
            // transform builders convert it back to radians.
            return base.ResolveValue(NodeAssembly.Data.Nodes.ConnectorId.RotationAngle, AngleConverter.ToDegrees(source.RotationAngle), this.MinRotation, this.MaxRotation);
        }

        public NodeAssembly.Data.Nodes.ConnectorId TargetConnector
        {
            get
            {
                return this.targetConnector;
            }
            private set
            {
                this.targetConnector = value;
            }
        }
        /// <summary>
        /// Colour-map support hinges on the kind of the target connector, which the constructor
        /// uses to set UseColorMap.
        /// </summary>
        public override bool SupportsColorMap
        {
            get
            {
                return base.GetConnectorKind(this.TargetConnector) == ConnectorKind.Terrain;
            }
        }
        public float MinTranslation
        {
            get
            {
                return -2f;
            }
        }
        public float MaxTranslation
        {
            get
            {
                return 2f;
            }
        }
        public float MinScale
        {
            get
            {
                return 0.2f;
            }
        }
        public float MaxScale
        {
            get
            {
                return 5f;
            }
        }
        public float MinRotation
        {
            get
            {
                return -180f;
            }
        }
        public float MaxRotation
        {
            get
            {
                return 180f;
            }
        }
        public float MinHeightValue
        {
            get
            {
                return -10000f;
            }
        }
        public float MaxHeightValue
        {
            get
            {
                return 10000f;
            }
        }
        public float MinCoefficient
        {
            get
            {
                return -10f;
            }
        }
        public float MaxCoefficient
        {
            get
            {
                return 10f;
            }
        }
        public NodeAssembly.Data.Nodes.ConnectorId DefaultConnector
        {
            get
            {
                // Without GridEnabled, the mask variants of the default and coefficient connectors
                // are read.
                if (!this.GridEnabled)
                {
                    return NodeAssembly.Data.Nodes.ConnectorId.DefaultValueForMask;
                }
                return NodeAssembly.Data.Nodes.ConnectorId.DefaultHeightForTerrain;
            }
        }
        public NodeAssembly.Data.Nodes.ConnectorId CoefficientConnector
        {
            get
            {
                if (!this.GridEnabled)
                {
                    return NodeAssembly.Data.Nodes.ConnectorId.CoefficientForInputMask;
                }
                return NodeAssembly.Data.Nodes.ConnectorId.CoefficientForInputTerrain;
            }
        }

        protected override Core.GridTransform ComputeGridTransform(TaskKind kind, TaskKind secondaryKind, NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            // The grid case ignores connectorId and the secondary kind.
            if (kind == TaskKind.Grid)
            {
                return this.BuildTransformMatrix();
            }
            GridHandle gridColorMap = GridOperations.GetGridColorMap(base.GetInputGrid(this.TargetConnector));
            return this.BuildColorMapTransform(gridColorMap);
        }

        internal Core.GridTransform BuildTransformMatrix()
        {
            GridHandle targetInput = base.GetInputGrid(this.TargetConnector);
            ValueCurveNode settings = this.nodeData.Instance;
            // The matrix takes this node's target tile info as the source size and the input
            // grid's as the destination size.
            TileInfo sourceSize = base.TargetTileInfo;
            TileInfo dstSize = TileInfoExtensions.ToTileInfo(targetInput);
            GridTransform.TransformParams t = new GridTransform.TransformParams
            {
                TranslationX = this.GetTranslationX(settings),
                TranslationY = this.GetTranslationY(settings),
                ScaleX = this.GetScaleX(settings),
                ScaleY = this.GetScaleY(settings)
            };
            t.Rotation = AngleConverter.ToRadians(this.GetRotationAngle(settings));
            return GridTransform.BuildTransformMatrix(sourceSize, dstSize, t);
        }

        protected override bool AllowsColorMapping()
        {
            return true;
        }

        private Core.GridTransform BuildColorMapTransform(GridHandle colorMap)
        {
            TileInfo inputSize = TileInfoExtensions.ToTileInfo(base.GetInputGrid(this.TargetConnector));
            TileInfo targetSize = base.TargetTileInfo;
            int gridWidth = GridOperations.GetGridWidth(colorMap);
            int gridHeight = GridOperations.GetGridHeight(colorMap);
            TileInfo srcSize = new TileInfo(gridWidth, gridHeight, 1f);
            // num and num2 are the target's extent in world units, (cells − 1) × cell size, and
            // num3 and num4 are the input's. num5 and num6 are target over input; for example, 513
            // columns at 2 against 257 at 2 give 1024 / 512 = 2.
            float num = ((float)targetSize.Columns - 1f) * targetSize.CellSize;
            float num2 = ((float)targetSize.Rows - 1f) * targetSize.CellSize;
            float num3 = ((float)inputSize.Columns - 1f) * inputSize.CellSize;
            float num4 = ((float)inputSize.Rows - 1f) * inputSize.CellSize;
            float num5 = num / num3;
            float num6 = num2 / num4;
            // num7 is the square root of the color map's (rows − 1) / (columns − 1), and num8 is
            // the same for the input grid. A map 513 wide and 257 high gives sqrt(256 / 512) ≈
            // 0.707.
            float num7 = (float)Math.Sqrt((double)((float)gridHeight - 1f) / ((double)gridWidth - 1L));
            float num8 = (float)Math.Sqrt((double)(((float)inputSize.Rows - 1f) / ((float)inputSize.Columns - 1f)));
            ValueCurveNode settings = this.nodeData.Instance;
            // Scales are corrected by num7 / num8 in opposite directions on the two axes, and the
            // aspect terms fold in the inverse extent ratios. srcSize, built from the color map's
            // dimensions with cell size 1, serves as both source and destination.
            GridTransform.TransformParams t = new GridTransform.TransformParams
            {
                TranslationX = this.GetTranslationX(settings),
                TranslationY = this.GetTranslationY(settings),
                ScaleX = this.GetScaleX(settings) * num7 / num8,
                ScaleY = this.GetScaleY(settings) / num7 * num8,
                Rotation = AngleConverter.ToRadians(this.GetRotationAngle(settings)),
                AspectX = 1f / num5 / num7 * num8,
                AspectY = 1f / num6 * num7 / num8
            };
            return GridTransform.BuildTransformMatrix(srcSize, srcSize, t);
        }
        private void ClampGridSize()
        {
            // Clamps the stored Column and Row in place; values at or below MaxGridSize stay
            // unchanged.
            this.nodeData.Instance.Column = Math.Min(this.nodeData.Instance.Column, this.MaxGridSize);
            this.nodeData.Instance.Row = Math.Min(this.nodeData.Instance.Row, this.MaxGridSize);
        }
    }
}

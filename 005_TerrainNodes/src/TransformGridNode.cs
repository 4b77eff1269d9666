/*
 * Extends ComposeGridNode so that the second input is positioned by a user transform of
 * translation, scale and rotation. Each component is read through GetConnectorValue within a fixed
 * range, and the node copies its tiling flags on every settings update. ComputeGridTransform
 * intercepts only the second connector. Grid inputs get BuildTransformTask, and other kinds get
 * the inverted BuildGridColorMap. Both builders gather the same five values, convert rotation from
 * degrees back to radians, and delegate to GridTransform.BuildTransformMatrix or
 * GridTransformHelper.BuildAlignedTransform.
 */
namespace TerrainNodes {
    using NodeAssembly.Data.Nodes;
    using GridNative;
    using Core;

    public sealed class TransformGridNode : ComposeGridNode, ITransformNode {
        public TransformGridNode(
            ActivatedNode<TransformSettings> settings,
            NodeCallback callback,
            ConnectorId firstConnectorId,
            ConnectorId secondConnectorId,
            ConnectorId outputConnectorId)
            : base(settings, callback, firstConnectorId, secondConnectorId, outputConnectorId) {}

        public float GetTranslationX(ITransformSource source) {
            return this.GetConnectorValue(ConnectorId.TranslationX, source.OffsetX, this.MinTranslation,
                this.MaxTranslation);
        }

        public float GetTranslationY(ITransformSource source) {
            return this.GetConnectorValue(ConnectorId.TranslationY, source.OffsetY, this.MinTranslation,
                this.MaxTranslation);
        }

        public float GetScaleX(ITransformSource source) {
            return this.GetConnectorValue(ConnectorId.ScaleX, source.ScaleX, this.MinScale, this.MaxScale);
        }

        public float GetScaleY(ITransformSource source) {
            return this.GetConnectorValue(ConnectorId.ScaleY, source.ScaleY, this.MinScale, this.MaxScale);
        }

        public float GetRotationAngle(ITransformSource source) {
            // The stored angle is converted to degrees so it can be compared with the degree range
            // -180..180. Callers convert the result back to radians.
            return this.GetConnectorValue(ConnectorId.RotationAngle, AngleConverter.ToDegrees(source.RotationAngle),
                this.MinRotation, this.MaxRotation);
        }

        /// <summary>
        /// Tiling flags are refreshed from the settings on each update, ahead of the base class's
        /// own update.
        /// </summary>
        public override void UpdateGridSettings() {
            this.TransformFlagOne = this._node.Instance.TileX;
            this.TransformFlagTwo = this._node.Instance.TileY;

            base.UpdateGridSettings();
        }

        /// <summary>
        /// BuildTransformMatrix scales translation by half the source size, so the range of -2..2
        /// shifts at most one full source width or height either way.
        /// </summary>
        public float MinTranslation => -2f;

        public float MaxTranslation => 2f;

        /// <summary>
        /// The bounds are reciprocals, allowing the same factor of 5 for shrinking and for growing.
        /// </summary>
        public float MinScale => 0.2f;

        public float MaxScale => 5f;

        public float MinRotation => -180f;

        public float MaxRotation => 180f;

        protected override Core.GridTransform ComputeGridTransform(TaskKind taskKind, TaskKind inputKind, ConnectorId connectorId) {
            // Only the second connector is placed by this node's transform; every other connector
            // falls through to the base behaviour.
            if (connectorId ==
                this.SecondConnector) {
                return inputKind == TaskKind.Grid
                    ? this.BuildTransformTask(taskKind, inputKind)
                    : BuildGridColorMap().Inverse();
            }

            return base.ComputeGridTransform(taskKind, inputKind, connectorId);
        }

        /// <summary>
        /// Maps from the layer color map for taskKind to the second connector's color map for
        /// inputKind. AspectX and AspectY keep their default of 1, and the result is returned
        /// without inversion.
        /// </summary>
        internal Core.GridTransform BuildTransformTask(TaskKind taskKind, TaskKind inputKind) {
            var structInSurface = this.GetLayerColorMap(taskKind);
            var structInSurface2 = this.GetConnectorColorMap(inputKind, this.SecondConnector);
            var settings = this._node.Instance;
            var sourceTile = TileInfoExtensions.ToTileInfo(structInSurface);
            var targetTile = TileInfoExtensions.ToTileInfo(structInSurface2);
            var parameters = new GridTransform.TransformParams {
                TranslationX = this.GetTranslationX(settings),
                TranslationY = this.GetTranslationY(settings),
                ScaleX = this.GetScaleX(settings),
                ScaleY = this.GetScaleY(settings),
                Rotation = AngleConverter.ToRadians(this.GetRotationAngle(settings))
            };

            return GridTransform.BuildTransformMatrix(sourceTile, targetTile, parameters);
        }

        /// <summary>
        /// The output surface, the second connector's raw surface, and the color maps of the first
        /// and second connectors fill the outputGrid, inputGrid, firstGrid and secondGrid roles of
        /// BuildAlignedTransform.
        /// </summary>
        protected override Core.GridTransform BuildGridColorMap() {
            var structInSurface = this.imethod_33(this.SecondConnector);
            var structInSurface2 = this.GetColorMapFor(this.FirstConnector);
            var structInSurface3 = this.GetColorMapFor(this.SecondConnector);
            var settings = this._node.Instance;

            var transformSettings =
                new TransformSettings {
                    OffsetX = this.GetTranslationX(settings),
                    OffsetY = this.GetTranslationY(settings),
                    ScaleX = this.GetScaleX(settings),
                    ScaleY = this.GetScaleY(settings),
                    RotationAngle = AngleConverter.ToRadians(this.GetRotationAngle(settings))
                };

            var gridHandle = this.PrimaryOutput;

            return GridTransformHelper.BuildAlignedTransform(transformSettings, gridHandle, structInSurface, structInSurface2, structInSurface3);
        }
    }
}

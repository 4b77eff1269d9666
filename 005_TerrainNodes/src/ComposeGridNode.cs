/*
 * Combines a first and a second input grid into the primary output, weighting them with the node's
 * two coefficients and honouring the TileX and TileY settings. CreateTask sends ColorMap work to
 * CreateComposeColorMapTask. Otherwise it inverts the resolved transforms for the second and
 * source connectors and hands them, the coefficients and the tile flags to the native compose
 * task. The color-map path places the second color map with BuildGridColorMap, which subclasses
 * override, and takes its blend coefficient from the settings.
 */
namespace TerrainNodes {
    using System.Runtime.InteropServices;

    using NodeAssembly.Data.Nodes;
    using GridNative;
    using Core;

    public class ComposeGridNode : CoefficientNode {
        public ComposeGridNode(
            ActivatedNode<TransformSettings> settings,
            NodeCallback callback,
            ConnectorId firstConnectorId,
            ConnectorId secondConnectorId,
            ConnectorId outputConnectorId)
            : base(settings, callback, firstConnectorId, secondConnectorId, outputConnectorId) {}

        public override ITask CreateTask(TaskKind taskKind, GridSubpart subpart) {
            var structInSurface = this.PrimaryOutput;
            var structInSurface2 = this.imethod_33(this.FirstConnector);
            var structInSurface3 = this.imethod_33(this.SecondConnector);
            var structInSurface4 = this.GetConnectorGridOrDefault(this.SourceConnector);
            _ = this._node.Instance;

            if (taskKind == TaskKind.ColorMap) {
                return this.CreateComposeColorMapTask(subpart);
            }

            // Only the second and source connectors get transforms; the first input is passed to
            // the task as is.
            var secondTransform = this.ResolveInputTask(TaskKind.Grid, TaskKind.Grid, this.SecondConnector).Inverse();
            var outputTransform = this.ResolveInputTask(TaskKind.Grid, TaskKind.Grid, this.SourceConnector).Inverse();
            // Coefficients come from the CoefficientNode base; tile flags are read from the
            // current settings instance on every call.
            var task = GridTaskRunner.CreateComposeGridUsingMaskTask(structInSurface, structInSurface2,
                structInSurface3, structInSurface4, subpart, secondTransform, outputTransform, this.FirstCoefficient,
                this.SecondCoefficient, this._node.Instance.TileX, this._node.Instance.TileY);

            return this.CreateHandlerWithStruct(taskKind, task);
        }

        protected override System.Collections.Generic.IEnumerable<ConnectorId> InputConnectorIds {
            get {
                return new ConnectorId[] {
                    this.SourceConnector
                };
            }
        }

        protected override System.Collections.Generic.IEnumerable<ConnectorId> ColorInputConnectorIds {
            get {
                return new ConnectorId[] {
                    this.FirstConnector,
                    this.SecondConnector
                };
            }
        }

        /// <summary>
        /// Mirrors AlphaBlendMaskNode2.CreateColorMapTask, but positions the second color map with
        /// BuildGridColorMap and blends with a coefficient taken from the settings.
        /// </summary>
        protected ITask CreateComposeColorMapTask(GridSubpart subpart) {
            var structInSurface = this.imethod_33(this.FirstConnector);
            var structInSurface2 = this.imethod_33(this.SecondConnector);
            var structInSurface3 = this.imethod_33(this.SourceConnector);
            var structInSurface4 = this.PrimaryOutput;
            var structInSurface5 = GridOperations.GetGridColorMap(structInSurface);
            var structInSurface6 = GridOperations.GetGridColorMap(structInSurface2);
            var structInSurface7 = GridOperations.GetGridColorMap(structInSurface4);
            // BuildGridColorMap is passed without inversion here, unlike the grid path, which
            // inverts its transforms.
            var colorMapTransform = this.BuildGridColorMap();
            // Converts sizes from the output color map to the raw source surface, not to the
            // source's color map.
            var outputTransform = this.CreateSizeConversion(structInSurface7, structInSurface3);
            var blendCoefficient = this._node.Instance.ColorMapBlendCoefficient;

            var task = GridTaskRunner.CreateColorMapAlphaBlendUsingMaskTask(structInSurface7,
                structInSurface5, structInSurface6, structInSurface3, subpart, colorMapTransform, outputTransform, blendCoefficient,
                this._node.Instance.TileX, this._node.Instance.TileY);

            return this.CreateHandlerWithStruct(TaskKind.ColorMap, task);
        }
    }
}

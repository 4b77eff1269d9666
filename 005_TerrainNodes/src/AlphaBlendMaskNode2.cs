/*
 * Blends an image input into the node's output through a mask input, building either a grid task
 * or a color-map task depending on the task kind. CreateTask reads the output, image, mask and
 * primary-mask surfaces. For ColorMap work it hands off to CreateColorMapTask; otherwise it
 * inverts the transforms for the mask and source connectors and passes everything to
 * GridTaskRunner. Color mapping is allowed only when both the image and the mask connectors have
 * links. The source connector is the only plain input, and image and mask are reported as the
 * color inputs.
 */
namespace TerrainNodes {
    using NodeAssembly.Data.Nodes;
    using GridNative;
    using Core;

    public sealed class AlphaBlendMaskNode2 : BaseNode {
        public AlphaBlendMaskNode2(
            ActivatedNode<EmptyListener> activatedNode,
            NodeCallback callback,
            ConnectorId imageConnectorId,
            ConnectorId maskConnectorId,
            ConnectorId outputConnectorId)
            : base(activatedNode, callback, outputConnectorId, maskConnectorId, imageConnectorId) {
            // The mask connector is registered here in addition to being passed to the base
            // constructor.
            this.RegisterConnector(maskConnectorId);
            this.ImageConnector = imageConnectorId;
            this.MaskConnector = maskConnectorId;
            this.activatedNode = activatedNode;
        }

        public override ITask CreateTask(TaskKind taskKind, GridSubpart subpart) {
            var structInSurface = this.PrimaryOutput;
            var structInSurface2 = this.imethod_33(this.ImageConnector);
            var structInSurface3 = this.imethod_33(this.MaskConnector);
            var structInSurface4 = this.GetPrimaryMask(this.SourceConnector);

            // The surfaces read above go unused on this branch; CreateColorMapTask reads its own.
            if (taskKind == TaskKind.ColorMap)
            {
                return this.CreateColorMapTask(subpart);
            }

            // Both transforms are inverted, so the task receives the inverse of what
            // ComputeGridTransform returns for the mask and source connectors.
            var maskTransform = this.ComputeGridTransform(TaskKind.Grid, TaskKind.Grid, this.MaskConnector).Inverse();
            var outputTransform = this.ComputeGridTransform(TaskKind.Grid, TaskKind.Grid, this.SourceConnector).Inverse();

            var task = GridTaskRunner.CreateAlphaBlendUsingMaskTask(structInSurface, structInSurface2,
                structInSurface3, structInSurface4, subpart, maskTransform, outputTransform);

            return this.CreateHandlerWithStruct(taskKind, task);
        }

        protected override bool AllowsColorMapping() {
            var flag = this.Node.ContainsLinks(this.ImageConnector);
            var flag2 = this.Node.ContainsLinks(this.MaskConnector);

            // The non-short-circuit & runs both ContainsLinks checks, and the result is true only
            // when image and mask both have links.
            return flag & flag2;
        }

        protected ITask CreateColorMapTask(GridSubpart subpart) {
            var structInSurface = this.imethod_33(this.ImageConnector);
            var structInSurface2 = this.imethod_33(this.MaskConnector);
            var structInSurface3 = this.imethod_33(this.SourceConnector);
            var structInSurface4 = this.PrimaryOutput;
            var structInSurface5 = GridOperations.GetGridColorMap(structInSurface);
            var structInSurface6 = GridOperations.GetGridColorMap(structInSurface2);
            var structInSurface7 = GridOperations.GetGridColorMap(structInSurface4);
            // The output transform converts sizes from the output's color map to the raw source
            // surface, not to the source's color map.
            var outputTransform = this.CreateSizeConversion(structInSurface7, structInSurface3);
            var maskTransform = this.CreateSizeConversion(structInSurface7, structInSurface6);
            // The blend coefficient is fixed at 1. ComposeGridNode passes its TileX and TileY
            // settings in the last two positions of this call; here both are false.
            var blendCoefficient = 1f;

            var task = GridTaskRunner.CreateColorMapAlphaBlendUsingMaskTask(structInSurface7,
                structInSurface5, structInSurface6, structInSurface3, subpart, maskTransform, outputTransform, blendCoefficient,
                false, false);

            return this.CreateHandlerWithStruct(TaskKind.ColorMap, task);
        }

        protected ConnectorId ImageConnector {
            get {
                return this.imageConnector;
            }
            private set {
                this.imageConnector = value;
            }
        }

        protected ConnectorId MaskConnector {
            get {
                return this.maskConnector;
            }
            private set {
                this.maskConnector = value;
            }
        }

        protected override System.Collections.Generic.IEnumerable<ConnectorId> InputConnectorIds {
            get {
                return new ConnectorId[] {
                    this.SourceConnector
                };
            }
        }

        /// <summary>
        /// These are the same two connectors that AllowsColorMapping requires to be linked.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<ConnectorId> ColorInputConnectorIds {
            get {
                return new ConnectorId[] {
                    this.ImageConnector,
                    this.MaskConnector
                };
            }
        }

        private ConnectorId imageConnector;

        private ConnectorId maskConnector;

        protected ActivatedNode<EmptyListener> activatedNode;
    }
}

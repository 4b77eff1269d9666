/*
 * Forwards grid data from the node's flow-kind forward connector to its output, building update
 * subparts from the layer color map. CombineInputTasks makes one task per flow-kind forward node
 * through CreateInputTask. A connector of the flow connector's kind is copied into the flow
 * connector's grid. Other sources get a constant white color map, a flat normal map or a 0-valued
 * constant grid, depending on their kind. IsConnectorPresent and FlowConnectorId decide which
 * connector, if any, receives subparts and counts for up-to-date checks.
 */
using NodeAssembly.Data.Nodes;
using System.Collections.Generic;
using System.Linq;

namespace TerrainNodes
{
    /// <summary>
    /// Forwards grid data from one flow-kind input to the output; most overrides narrow the inputs
    /// to that single connector while the node is disabled.
    /// </summary>
    public abstract class SubpartNode : SubpartNodeBase
    {
        // constructors
        public SubpartNode(NodeBase node, NodeCallback callback) : base(node, callback)
        {
        }

        public override void UpdateGridSettings()
        {
            // The node's own tile info, which by default follows the first flow-kind input (a node
            // that sizes or colours its output from its input overrides it); falls back to the
            // shared default when it is null.
            TileInfo entry = this.OutputTileInfo;
            if (entry == null)
            {
                entry = NodeDefaults.DefaultTile;
            }
            this.UpdateOutputGrids(entry);
        }

        /// <summary>
        /// The subpart to update comes from the layer color map for this kind and the caller's
        /// request.
        /// </summary>
        public override GridNative.GridSubpart CreateUpdateSubpart(TaskKind kind, GridNative.GridRequest request)
        {
            return GridNative.GridOperations.CreateSubpartToUpdate(this.GetLayerColorMap(kind), request);
        }

        /// <summary>
        /// Only linked, grid-valued inputs are checked. If all will be current at kind for the
        /// accurate subpart, it is kept; otherwise it is deleted and the caller's subpart returned.
        /// With no such inputs All is true, so the accurate subpart is returned.
        /// </summary>
        public override GridNative.GridSubpart TryCreateAccurateSubpart(TaskKind kind, GridNative.GridSubpart subpart)
        {
            IEnumerable<ConnectorDefinition> inputs = this.ConnectorInputs.Where(connector => this.Node.ContainsLinks(connector.Id) && this.Node.IsGridValue(connector.Id));
            GridNative.GridSubpart accurateSubpart = GridNative.GridOperations.CreateAccurateSubpart(subpart);
            if (inputs.All(connector => this.WillConnectorBeUpToDate(kind, kind, ConnectorExtensions.GetConnectorId(connector), accurateSubpart)))
            {
                return accurateSubpart;
            }
            GridNative.GridOperations.DeleteSubpart(accurateSubpart);
            return subpart;
        }

        public override GridNative.GridSubpart GetSubpartForConnector(ref TaskKind kind, GridNative.GridSubpart subpart, NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            GridNative.GridSubpart result = subpart;
            // Only the flow connector, and only when present, gets the caller's subpart; every
            // other connector gets a new empty subpart. Kind is never changed here despite being
            // passed by ref.
            if (this.IsConnectorPresent && connectorId == this.FlowConnectorId.Value)
            {
                return result;
            }
            return GridNative.GridOperations.CreateEmptySubpart();
        }

        public override GridNative.GridSubpart PassThroughSubpart(TaskKind kind, GridNative.GridSubpart subpart, NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            // The subpart is returned untouched; kind and connectorId are ignored.
            return subpart;
        }

        public override bool IsSubpartUpToDate(TaskKind kind, GridNative.GridSubpart subpart)
        {
            // Without a present connector the subpart counts as up to date. With
            // IsConnectorPresent as defined here, true implies FlowConnectorId is not null, so
            // Value is read only after that check.
            return !this.IsConnectorPresent || GridNative.GridOperations.IsSubpartUpToDate(this.GetConnectorColorMap(kind, ConnectorExtensions.GetConnectorId(this.Node.GetNode(this.FlowConnectorId.Value))), subpart);
        }

        public override ITask CombineInputTasks(TaskKind kind, GridNative.GridSubpart subpart)
        {
            List<ITask> list = new List<ITask>(
                from connector in this.Node.ForwardNodesKind2
                where ConnectorExtensions.IsFlowKind(connector)
                select this.CreateInputTask(connector, subpart));
            // A single task is returned as is; zero or several tasks are wrapped in
            // CombinedInputTask.
            if (list.Count == 1)
            {
                return list[0];
            }
            return new CombinedInputTask(list);
        }

        /// <summary>
        /// While the node is disabled, only connectors whose direction equals the enum default are kept.
        /// </summary>
        public override IEnumerable<ConnectorDefinition> FilteredInputs => ((GraphNode)this.Node).IsEnabled ? base.FilteredInputs : base.FilteredInputs.Where(connector => connector.Kind == default(ConnectorDirection));

        protected bool IsSameKindAsConnector(ConnectorDefinition connector)
        {
            bool result;

            // Ids listed in ConnectorList are never treated as the same kind. Without a flow
            // connector the result is also false; otherwise the two connector kinds are compared.
            if (this.ConnectorList.Contains(ConnectorExtensions.GetConnectorId(connector)))
            {
                result = false;
            }
            else if (this.FlowConnectorId != null)
            {
                result = (ConnectorExtensions.GetConnectorKind(connector) == ConnectorExtensions.GetConnectorKind(this.Node.GetNode(this.FlowConnectorId.Value)));
            }
            else
            {
                result = false;
            }

            return result;
        }

        // helper properties and methods
        protected override IEnumerable<ConnectorDefinition> ConnectorInputs
        {
            get
            {
                IEnumerable<ConnectorDefinition> result;

                if (((GraphNode)this.Node).IsEnabled)
                {
                    result = base.ConnectorInputs;
                }
                else if (IsConnectorPresent)
                {
                    // While the node is disabled, the flow connector is the only input, and none at all
                    // when it is absent or of another kind.
                    result = new[] { this.Node.GetNode(this.FlowConnectorId.Value) };
                }
                else
                {
                    result = Enumerable.Empty<ConnectorDefinition>();
                }

                return result;
            }
        }

        protected override IEnumerable<ConnectorLink> MappedOutputs
        {
            get
            {
                // While disabled, the outputs are the first link of each linked connector from
                // ConnectorInputs.
                return ((GraphNode)this.Node).IsEnabled ? base.MappedOutputs : this.ConnectorInputs.Where(this.IsLinked).Select(this.GetLink);
            }
        }

        protected List<NodeAssembly.Data.Nodes.ConnectorId> ConnectorList
        {
            // Starts as an empty list; its setter is private, so subclasses can only change its
            // contents. IsSameKindAsConnector excludes its ids.
            get => connectorList;
            private set => this.connectorList = value;
        }

        /// <summary>
        /// Picks id 2001 when HasPrimaryTerrain, else 4001 when HasPrimaryMask, else 10002 when
        /// HasPrimaryColorMap, else 11002. It then checks that this connector matches the flow
        /// connector's kind.
        /// </summary>
        protected virtual bool IsConnectorPresent => this.IsSameKindAsConnector(this.Node.GetNode(HasPrimaryTerrain ? (NodeAssembly.Data.Nodes.ConnectorId)2001 :
                                                                       (HasPrimaryMask ? (NodeAssembly.Data.Nodes.ConnectorId)4001 :
                                                                            (HasPrimaryColorMap ? (NodeAssembly.Data.Nodes.ConnectorId)10002 : (NodeAssembly.Data.Nodes.ConnectorId)11002))));
        // helpers
        private ITask CreateInputTask(ConnectorDefinition connector, GridNative.GridSubpart subpart)
        {
            GridNative.GridHandle source = this.imethod_33(ConnectorExtensions.GetConnectorId(connector));
            ITask result;
            if (this.IsSameKindAsConnector(connector))
            {
                GridNative.GridHandle target = this.imethod_33(this.FlowConnectorId.Value);
                // A target that is neither terrain nor mask is copied as an RGB grid; terrain and
                // mask targets use the plain grid copy.
                if (!GridNative.GridKinds.IsTerrain(target) && !GridNative.GridKinds.IsMask(target))
                {
                    result = this.CreateHandlerWithStruct(TaskKind.Full, GridNative.GridTaskRunner.CreateCopyRgbGridTask(source, target, subpart));
                    return result;
                }

                result = this.CreateHandlerWithStruct(TaskKind.Full, GridNative.GridTaskRunner.CreateCopyGridTask(source, target, subpart));
            }
            else if (!GridNative.GridKinds.IsTerrain(source) && !GridNative.GridKinds.IsMask(source))
            {
                // A source of another kind that is a color map yields a constant color map of
                // defaultColor on PrimaryOutput; any other such source yields a flat normal map
                // there.
                if (GridNative.GridKinds.IsColorMap(source))
                {
                    result = this.CreateHandlerWithStruct(TaskKind.Full, GridNative.GridTaskRunner.CreateConstantColorMapTask(this.PrimaryOutput, subpart, this.defaultColor));
                    return result;
                }

                result = this.CreateHandlerWithStruct(TaskKind.Full, GridNative.GridTaskRunner.CreateFlatNormalMapTask(this.PrimaryOutput, subpart));
            }
            else
            {
                // Terrain and mask sources of another kind get a constant-grid task with value 0
                // on the source handle.
                result = this.CreateHandlerWithStruct(TaskKind.Full, GridNative.GridTaskRunner.CreateConstantGridTask(source, subpart, 0f));
            }

            return result;
        }
        // private helper properties and methods
        private System.Collections.Generic.List<NodeAssembly.Data.Nodes.ConnectorId> connectorList = new System.Collections.Generic.List<NodeAssembly.Data.Nodes.ConnectorId>();

        /// <summary>
        /// The id of the first flow-kind forward node, or null when there is none; it is recomputed
        /// on every access.
        /// </summary>
        private System.Nullable<NodeAssembly.Data.Nodes.ConnectorId> FlowConnectorId => this.Node.ForwardNodes.Where(connector => ConnectorExtensions.IsFlowKind(connector))
                                                                                          .Select(connector => (System.Nullable<NodeAssembly.Data.Nodes.ConnectorId>)ConnectorExtensions.GetConnectorId(connector))
                                                                                          .FirstOrDefault();

        private bool IsLinked(ConnectorDefinition connector) => this.Node.ContainsLinks(connector.Id);

        private ConnectorLink GetLink(ConnectorDefinition connector) => this.Node.FindFirstLink(connector.Id);

        /// <summary>
        /// White (1, 1, 1), used as the fill color for constant color-map tasks.
        /// </summary>
        private readonly ColorRampEntry defaultColor = new ColorRampEntry(1f, 1f, 1f);
    }
}

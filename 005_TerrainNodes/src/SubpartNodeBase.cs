/*
 * Adapts grid-subpart scheduling to terrain nodes: the IGraphNodeOps members forward to virtual or
 * abstract hooks that size, refine, map and check subparts, with each connector's readiness tested
 * on a temporary subpart that is freed again. Tasks built here are tagged with their kind and
 * wired to handlers that, as work starts and finishes, recompute completion, refresh the node's
 * cost estimate and announce pending values on flow inputs. Node state, cost estimate and messages
 * go through the shared Node and a message bus resolved on each use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Graph;
using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
    public abstract class SubpartNodeBase : NodeDefaults, IDisposable, IGraphNodeOps, IExportExecution
    {
        public SubpartNodeBase(NodeBase argsHolder, NodeCallback createExceptionDelegate) : base(argsHolder, createExceptionDelegate)
        {
        }

        // The scheduler's names (IGraphNodeOps) for the members below: the export ones compute an
        // enabled node, the live ones the pass-through of a disabled node.
        public TaskKind GetExportTaskKind() => GetUpdateKind();

        public GridSubpart CreateExportSubpart(TaskKind kind, GridRequest request) => CreateSubpartToUpdate(kind, request);

        public GridSubpart CreateLiveSubpart(TaskKind kind, GridRequest request) => CreateUpdateSubpart(kind, request);

        public GridSubpart TransformExportSubpart(TaskKind kind, GridSubpart subpart) => UpdateSubpart(kind, subpart);

        public GridSubpart TransformLiveSubpart(TaskKind kind, GridSubpart subpart) => TryCreateAccurateSubpart(kind, subpart);

        public GridSubpart MapExportInput(ref TaskKind kind, GridSubpart subpart, ConnectorId connectorId) => ResolveNeighborhoodSubpart(ref kind, subpart, connectorId);

        public GridSubpart MapLiveInput(ref TaskKind kind, GridSubpart subpart, ConnectorId connectorId) => GetSubpartForConnector(ref kind, subpart, connectorId);

        public GridSubpart ConvertSubpart(TaskKind kind, TaskKind targetKind, GridSubpart subpart, ConnectorId connectorId) => ResolveInputSubpartPair(kind, targetKind, subpart, connectorId);

        public GridSubpart GetOutputSubpart(TaskKind kind, GridSubpart subpart, ConnectorId connectorId) => PassThroughSubpart(kind, subpart, connectorId);

        public bool CanRunExportOn(TaskKind kind, GridSubpart subpart) => CanApplySubpart(kind, subpart);

        public bool CanRunLiveOn(TaskKind kind, GridSubpart subpart) => IsSubpartUpToDate(kind, subpart);

        public ITask CreateExportTaskFor(TaskKind kind, GridSubpart subpart) => CreateTask(kind, subpart);

        public ITask CreateLiveTaskFor(TaskKind kind, GridSubpart subpart) => CombineInputTasks(kind, subpart);

        public override void ClearPendingUpdate()
        {
            // The estimate is reset and announced only when it is not already the default, so
            // repeated clears publish nothing; the base clear runs in every case.
            if (Node.Estimate != new GraphNode.CostEstimate())
            {
                Node.Estimate = new GraphNode.CostEstimate();
                MessageBus.Publish(new NodeCommand(CommandKind.CostEstimateChanged, Node));
            }

            base.ClearPendingUpdate();
        }

        public abstract GridSubpart CreateUpdateSubpart(TaskKind kind, GridRequest request);

        public virtual TaskKind GetUpdateKind()
        {
            return TaskKind.Grid;
        }

        public virtual TaskKind GetLiveTaskKind()
        {
            return TaskKind.Grid;
        }

        public virtual GridSubpart CreateSubpartToUpdate(TaskKind kind, GridRequest request)
        {
            // For TaskKind.Grid the subpart is sized against the output grid; for any other kind
            // it is sized against the primary terrain's color map (see GetLayerColorMap).
            return GridOperations.CreateSubpartToUpdate(GetLayerColorMap(kind), request);
        }

        public abstract GridSubpart TryCreateAccurateSubpart(TaskKind kind, GridSubpart subpart);

        public virtual GridSubpart UpdateSubpart(TaskKind kind, GridSubpart subpart)
        {
            // The refined subpart is kept only if every active connector will be current for it;
            // with no active connectors All is true and it is always kept.
            GridSubpart accurateSubpart = GridOperations.CreateAccurateSubpart(subpart);

            if (GetActiveConnectors(kind).All(connector => WillConnectorBeUpToDate(kind, kind, connector.GetConnectorId(), accurateSubpart)))
            {
                return accurateSubpart;
            }

            // A rejected refined subpart is freed here and the caller gets back the subpart it
            // passed in, so only one of the two stays alive.
            GridOperations.DeleteSubpart(accurateSubpart);

            return subpart;
        }

        public abstract GridSubpart GetSubpartForConnector(ref TaskKind kind, GridSubpart subpart, ConnectorId connectorId);

        public virtual GridSubpart ResolveNeighborhoodSubpart(ref TaskKind kind, GridSubpart subpart, ConnectorId connectorId)
        {
            // The default accepts the subpart unchanged and only records that the connector was
            // used.
            Node.MarkConnectorUsed(connectorId);
            return subpart;
        }

        public abstract GridSubpart PassThroughSubpart(TaskKind kind, GridSubpart subpart, ConnectorId connectorId);

        public virtual GridSubpart ResolveInputSubpartPair(TaskKind kind, TaskKind targetKind, GridSubpart subpart, ConnectorId connectorId)
        {
            Node.MarkConnectorUsed(connectorId);
            return subpart;
        }

        public override bool CanRunExport()
        {
            return true;
        }

        public abstract bool IsSubpartUpToDate(TaskKind kind, GridSubpart subpart);

        public abstract ITask CreateTask(TaskKind kind, GridSubpart subpart);

        public abstract ITask CombineInputTasks(TaskKind kind, GridSubpart subpart);

        /// <summary>
        /// The default ResolveInputSubpartPair marks each checked connector as used, so this check
        /// has that side effect.
        /// </summary>
        public virtual bool CanApplySubpart(TaskKind kind, GridSubpart subpart)
        {
            // All stops at the first connector that is out of date, so later connectors are
            // neither checked nor marked; no active connectors gives true.
            return GetActiveConnectors(kind).All(connector => IsConnectorUpToDate(kind, kind, connector.GetConnectorId(), subpart));
        }

        public override bool CanRunLive()
        {
            return true;
        }

        public override ITask CreateExportTask()
        {
            // Returns null here; the subpart-based CreateTask and CombineInputTasks build the
            // tasks instead.
            return null;
        }

        public override ITask CreateLiveTask()
        {
            return null;
        }

        public virtual void ClearCache()
        {
        }

        public virtual IEnumerable<ConnectorLink> GetOutputLinks(ConnectorId connectorId)
        {
            return null;
        }

        protected FullLoadTask WrapTask(TaskKind kind, GridNative.GridTask gridTask) => CreateHandlerWithStruct(kind, gridTask);

        protected GridHandle GetStageInput(TaskKind kind, ConnectorId connectorId) => GetConnectorColorMap(kind, connectorId);

        protected FullLoadTask CreateHandlerWithStruct(TaskKind kind, GridNative.GridTask gridTask)
        {
            // KindId holds the TaskKind's integer value, and the events are subscribed before the
            // task is returned, so its start, completion and cancellation all reach this node.
            var task = new FullLoadTask(gridTask)
            {
                KindId = (int) kind
            };
            SubscribeHandlerEvents(task);
            return task;
        }

        protected ActionTask CreateHandlerWithAction(TaskKind kind, string name, Action action)
        {
            var task = new ActionTask(name, action)
            {
                KindId = (int) kind
            };
            SubscribeHandlerEvents(task);
            return task;
        }

        protected void SubscribeHandlerEvents(GridTaskBase task)
        {
            task.Started += OnHandlerStarted;
            task.Completed += OnHandlerCompleted;
            task.Cancelled += OnHandlerCancelled;
        }

        protected virtual void OnHandlerStarted(ITask task)
        {
            UpdateCompletionState();
        }

        /// <summary>
        /// Order matters: the completion state is updated before the estimate is refreshed. Then
        /// every input connector of flow kind gets a FutureValueUpdating message naming its grid as
        /// both old and new value.
        /// </summary>
        protected virtual void OnHandlerCompleted(ITask task)
        {
            UpdateCompletionState();
            RefreshStateIfChanged();
            IEnumerable<ConnectorDefinition> valueInputs = Node.AllConnectors.Where(connector => connector.Kind == ConnectorDirection.Input && connector.IsFlowKind());
            foreach (ConnectorDefinition connector in valueInputs)
            {
                var grid = GetConnectorGridOrDefault((ConnectorId) connector.Id);

                MessageBus.Publish(new ConnectorCommand(ConnectionChangeKind.FutureValueUpdating, Node, grid, grid));
            }
        }

        /// <summary>
        /// Runs only for a loaded, active node.
        /// Publishes only when the estimate changed.
        /// </summary>
        protected void RefreshStateIfChanged()
        {
            if (Node.IsLoaded && Node.IsActive)
            {
                GraphNode.CostEstimate estimate = ComputeStateSpan();

                if (estimate != Node.Estimate)
                {
                    Node.Estimate = estimate;
                    MessageBus.Publish(new NodeCommand(CommandKind.CostEstimateChanged, Node));
                }
            }
        }

        protected virtual GraphNode.CostEstimate ComputeStateSpan()
        {
            // GridCost is erosion cost times cell count, and MemoryCost scales that by cell size;
            // e.g. cost 2 on a 512 by 512 grid gives 524288, and cell size 4 gives 2097152.
            var value = (float) ErosionCosts.GetErosionCost(Node);
            var size = (float) GridKinds.GetWidth(OutputGrid) * (float) GridKinds.GetHeight(OutputGrid);
            var size2 = value * size;
            var size3 = size2 * GridKinds.GetCellSize(OutputGrid);

            return new GraphNode.CostEstimate
            {
                GridCost = size2,
                MemoryCost = size3
            };
        }

        protected virtual void OnHandlerCancelled(ITask task)
        {
        }

        protected void UpdateCompletionState()
        {
            // A grid that is absent counts as fully complete (1), so only the grids that exist can
            // hold the state back.
            float colorMapFutureCompletionRate = HasPrimaryTerrain ? GridOperations.GetGridFutureCompletionRate(PrimaryTerrain) : 1;
            float terrainHeightMapFutureCompletionRate = HasPrimaryMask ? GridOperations.GetGridFutureCompletionRate(PrimaryMask) : 1;
            float groundwaterFlowMapFutureCompletionRate = HasPrimaryColorMap ? GridOperations.GetGridFutureCompletionRate(PrimaryColorMap) : 1;
            float groundwaterMapFutureCompletionRate = HasPrimaryVectorMap ? GridOperations.GetGridFutureCompletionRate(PrimaryVectorMap) : 1;

            // State becomes Changed only when the smallest of the four rates is 1; e.g. rates 1,
            // 0.5, 1, 1 give 0.5 and leave the state as it was.
            if (Math.Min(Math.Min(colorMapFutureCompletionRate, terrainHeightMapFutureCompletionRate), Math.Min(groundwaterFlowMapFutureCompletionRate, groundwaterMapFutureCompletionRate)) == 1)
            {
                Node.State = NodeState.Changed;
            }
        }

        protected virtual IEnumerable<ConnectorDefinition> GetActiveConnectors(TaskKind kind)
        {
            // Only connectors that the node reports as grid values take part in the readiness
            // checks above.
            return Node.GridValueConnectors.Where(IsEnabledConnector);
        }

        protected GridHandle GetLayerColorMap(TaskKind kind)
        {
            switch (kind)
            {
                case TaskKind.Grid:
                    return OutputGrid;
                default:
                    return GridOperations.GetGridColorMap(PrimaryTerrain);
            }
        }

        protected GridHandle GetConnectorColorMap(TaskKind kind, ConnectorId connectorId)
        {
            // For TaskKind.Grid the connector's grid is used as is; for other kinds its color map
            // is checked instead.
            GridHandle grid = GetConnectorGrid(connectorId);

            switch (kind)
            {
                case TaskKind.Grid:
                    return grid;
                default:
                    return GridOperations.GetGridColorMap(grid);
            }
        }

        protected bool IsConnectorUpToDate(TaskKind kind, TaskKind targetKind, ConnectorId connectorId, GridSubpart subpart)
        {
            // The prepared subpart may be a new handle; an empty one counts as current. The result
            // is taken before the prepared subpart is freed.
            GridSubpart preparedSubpart = ResolveInputSubpartPair(kind, targetKind, subpart, connectorId);
            GridHandle grid = GetConnectorColorMap(targetKind, connectorId);
            bool result = GridOperations.IsSubpartEmpty(preparedSubpart) || GridOperations.IsSubpartUpToDate(grid, preparedSubpart);

            DeleteSubpartIfChanged(preparedSubpart, subpart);

            return result;
        }

        protected bool WillConnectorBeUpToDate(TaskKind kind, TaskKind targetKind, ConnectorId connectorId, GridSubpart subpart)
        {
            // Same as IsConnectorUpToDate, but asks whether the grid will be current once pending
            // work finishes rather than whether it is current now.
            GridSubpart preparedSubpart = ResolveInputSubpartPair(kind, targetKind, subpart, connectorId);
            GridHandle grid = GetConnectorColorMap(targetKind, connectorId);
            bool result = GridOperations.IsSubpartEmpty(preparedSubpart) || GridOperations.WillSubpartBeUpToDate(grid, preparedSubpart);

            DeleteSubpartIfChanged(preparedSubpart, subpart);

            return result;
        }

        protected void DeleteSubpartIfChanged(GridSubpart preparedSubpart, GridSubpart originalSubpart)
        {
            // Frees the subpart only when it is a different handle, so the caller's original
            // subpart is never deleted here.
            if (!HandleValidity.AreSame(originalSubpart, preparedSubpart))
            {
                GridOperations.DeleteSubpart(preparedSubpart);
            }
        }

        private bool IsEnabledConnector(ConnectorDefinition connector)
        {
            return Node.IsGridValue(connector.Id);
        }

        protected IMessageBus MessageBus
        {
            // Resolved from the service locator on every access; nothing is cached.
            get { return ServiceLocator.Resolve<IMessageBus>(); }
        }
    }
}

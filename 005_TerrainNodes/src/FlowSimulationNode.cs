/*
 * Drives a native flow simulation over the primary input terrain grid. CreateTask builds the
 * simulation lazily from the resolved erosion settings and wraps a flow task for each subpart.
 * Invalidate and Dispose delete the simulation, so the next CreateTask rebuilds it. The needsReset
 * flag, mirrored into the node state as Changed or Pending, is the shared state behind Suspend,
 * Resume and Suspended. RunPendingReset uses that flag to run a blocking whole-grid pass and then
 * re-mark the node. ComputeIterationCount feeds both the simulation's construction and the
 * progress and cost checks against the grid's average future iteration count.
 */
using GridNative;
using Core;
using System;
using System.Collections.Generic;
namespace TerrainNodes
{
    public sealed class FlowSimulationNode : SimulationNodeBase, IFlowSimulationNode
    {
        /// <summary>
        /// Backing field of NeedsReset. Every change to it goes through MarkNeedsReset or
        /// ClearReset, which also set NodeData.State.
        /// </summary>
        private bool needsReset;
        public const int ChannelCount = 4;
        private ActivatedNode<ErosionSettings> nodeData;
        /// <summary>
        /// Native simulation handle. It is invalid until CreateSimulation runs and is reset to
        /// default by DeleteSimulation, so HandleValidity.IsValid tells whether a simulation
        /// exists.
        /// </summary>
        private FlowSimulationHandle flowSimulation;
        /// <summary>
        /// Set by DeferReset. The next CreateTask consumes it and calls MarkNeedsReset after
        /// wrapping its task.
        /// </summary>
        private bool resetDeferred;
        /// <summary>
        /// Upper bound used by ComputeIterationCount; IterationLimit can change it.
        /// </summary>
        private int iterationLimit = 250;
        /// <summary>
        /// minIterations and maxIterations go unchanged to the native simulation as its iteration
        /// bounds. MinIterations does not read minIterations.
        /// </summary>
        protected int minIterations = 1;
        protected int maxIterations = 1;
        /// <summary>
        /// Output-grid pieces picked for the last erosion subpart. Each such CreateTask replaces
        /// the list, and GetSubpartPieces hands it out by reference.
        /// </summary>
        private List<GridPiece> subpartPieces = new List<GridPiece>();

        public FlowSimulationNode(ActivatedNode<ErosionSettings> nodeData, NodeCallback callback) : base(nodeData, callback)
        {
            this.NodeData = nodeData;
            base.RegisterConnector(NodeAssembly.Data.Nodes.ConnectorId.RainFlux);
            base.RegisterConnector(NodeAssembly.Data.Nodes.ConnectorId.EvaporationRate);
            this.CanConvertToAccurate = false;
            // FlowMap is added to ConnectorList directly rather than through RegisterConnector,
            // unlike the rain flux and evaporation inputs.
            this.ConnectorList.Add(NodeAssembly.Data.Nodes.ConnectorId.FlowMap);
        }
        public override void Dispose()
        {
            this.DeleteSimulation();
        }
        public void EnqueueFlowTask(IGraphNode graphNode)
        {
            // Builds a NodeToggle from the owner node, its data and the given graph node, and runs
            // it through CommandQueue instead of applying it here.
            IAction cmd = new NodeToggle(this.OwnerNode, this.OwnerNode.NodeData, graphNode);
            this.CommandQueue.Execute(cmd);
        }

        public override void Invalidate()
        {
            base.Invalidate();
            // A node that must compute again drops its native simulation, so it is rebuilt on the
            // next CreateTask.
            this.DeleteSimulation();
        }

        public override void ApplyColorMapAvailability()
        {
            base.ApplyColorMapAvailability();
            if (this.NeedsReset)
            {
                // A pending reset re-marks the node Changed because preparing the node can reset
                // its state.
                this.NodeData.State = NodeState.Changed;
            }
            // After the base pass, the flow map grid's color map is cleared to GridHandle.None.
            GridOperations.SetGridColorMap(base.GetConnectorGrid(NodeAssembly.Data.Nodes.ConnectorId.FlowMap), GridHandle.None);
        }
        public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind kind, GridSubpart subpart, NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            // Only grid tasks get erosion-specific input subparts; every other kind falls back to
            // the base logic.
            if (kind != TaskKind.Grid)
            {
                return base.ResolveNeighborhoodSubpart(ref kind, subpart, connectorId);
            }
            GridHandle srcMap = base.GetInputGrid(connectorId);
            GridSubpart inputSubpart;
            // The kind test is already true here, so membership in GridConnectors alone picks
            // between the transformed and untransformed erosion input subpart.
            if ((kind == TaskKind.Grid) && this.GridConnectors.Contains(connectorId))
            {
                // As in CanApplySubpart, the connector transform is inverted before it is paired
                // with the target grid and the subpart.
                Core.GridTransform transform = this.ComputeGridTransform(kind, kind, connectorId).Inverse();
                inputSubpart = GridTaskRunner.CreateInputGridWithTransformSubpartForErosion(base.TargetGrid, srcMap, transform, subpart);
            }
            else
            {
                inputSubpart = GridTaskRunner.CreateInputGridSubpartForErosion(srcMap, subpart);
            }
            return inputSubpart;
        }
        public override bool CanApplySubpart(TaskKind kind, GridSubpart subpart)
        {
            GridHandle src = base.TargetGrid;
            // The runner checks the primary input and subpart against the current handle, which is
            // still invalid before the first CreateTask.
            if (!GridTaskRunner.CanCreateFlowSimulationTaskForInput(this.PrimaryInput, subpart, this.flowSimulation))
            {
                return false;
            }
            // Only linked grid connectors are checked. Any one of them that cannot supply the
            // subpart through its inverted transform rejects the whole subpart.
            foreach (NodeAssembly.Data.Nodes.ConnectorId connectorId in this.GridConnectors)
            {
                if (this.IsConnectorLinked(connectorId))
                {
                    GridHandle srcMap = base.GetInputGrid(connectorId);
                    Core.GridTransform t = this.ComputeGridTransform(TaskKind.Grid, TaskKind.Grid, connectorId).Inverse();
                    if (!GridTaskRunner.CanCreateIterativeSimulationTaskForOptionalInput(src, srcMap, t, subpart))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
        {
            GridHandle primaryInput = this.PrimaryInput;
            GridOperations.GetGridWidth(primaryInput);
            GridOperations.GetGridHeight(primaryInput);
            GridHandle outputGrid = ((NodeDefaults)this).OutputGrid;
            GridHandle simulationOutput = this.OutputGrid;
            GridHandle flowMap = this.FlowMap;
            // After Invalidate or Dispose the handle is invalid, so this rebuilds the simulation
            // from the current settings.
            if (!HandleValidity.IsValid(this.flowSimulation))
            {
                this.CreateSimulation();
            }
            // The iteration count is resolved for each task. A changed setting or a linked
            // IterationCount input therefore reaches later tasks even when the simulation is
            // reused.
            int num = this.ComputeIterationCount(this.NodeData.Instance);
            // The literal 4 matches ChannelCount and the size of the pieces array below.
            GridTask task = GridTaskRunner.CreateFlowSimulationTask(this.flowSimulation, subpart, 4, num);
            // Only erosion subparts record picked output pieces; other subparts leave the previous
            // list in place.
            if (GridTaskRunner.IsErosionSubpart(subpart))
            {
                GridPiece[] pieces = new GridPiece[4];
                GridOperations.ComputePickedGridPieces(pieces, outputGrid, subpart);
                this.subpartPieces = new List<GridPiece>(pieces);
            }
            FullLoadTask loadTask = base.WrapTask(kind, task);
            // A deferred reset becomes a real one only after the task is wrapped, so the task is
            // created while NeedsReset is false.
            if (this.resetDeferred)
            {
                this.resetDeferred = false;
                this.MarkNeedsReset();
            }
            return loadTask;
        }
        public override void RefreshSimulation()
        {
            // Without a simulation there is nothing to refresh, so the call is skipped.
            if (HandleValidity.IsValid(this.flowSimulation))
            {
                GridTaskRunner.RefreshFlowSimulationSimulation(this.flowSimulation);
            }
        }
        public bool HasReachedIterationTarget()
        {
            // Returns true while the truncated average future iteration count of the target grid
            // is below the resolved count. For example, an average of 99.7 truncates to 99, which
            // against a count of 100 returns true. NeedsMoreIterations returns this value.
            return (int)GridOperations.GetGridAverageFutureIterationCount(base.TargetGrid) < this.ComputeIterationCount(this.NodeData.Instance);
        }
        public void MarkNeedsReset()
        {
            // MarkNeedsReset and ClearReset keep the two values paired: NeedsReset true goes with
            // Changed, and false goes with Pending.
            this.NeedsReset = true;
            this.NodeData.State = NodeState.Changed;
        }
        public void ClearReset()
        {
            this.NeedsReset = false;
            this.NodeData.State = NodeState.Pending;
        }
        public void DeferReset()
        {
            // The flag is set before ClearReset, so the next CreateTask restores the cleared
            // reset.
            this.resetDeferred = true;
            this.ClearReset();
        }
        public void RunPendingReset()
        {
            // Settings are applied on every call, whether or not a reset is pending.
            this.ApplySettings(this.NodeData.Instance);
            if (this.NeedsReset)
            {
                // The reset is cleared before CreateTask runs, so no deferred or pending mark
                // affects this pass. MarkNeedsReset restores it once the pass finishes.
                this.ClearReset();
                // A coarse subpart covering the entire target grid makes this a whole-grid pass.
                // The subpart is deleted after the task completes.
                GridSubpart subpart = GridOperations.CreateCoarseSubpartCoveringEntireGrid(this.TargetGrid);
                ITask task = this.CreateTask(TaskKind.Grid, subpart);
                task.Start();
                // Spins on the calling thread until the task reports completion, so
                // RunPendingReset blocks for the whole pass.
                while (!task.IsComplete())
                {
                }
                task.Complete();
                GridOperations.DeleteSubpart(subpart);
                task.Dispose();
                this.MarkNeedsReset();
            }
        }
        public override bool NeedsMoreIterations() => this.HasReachedIterationTarget();

        /// <summary>
        /// Suspend, Resume and Suspended are all expressed through the reset flag, and the coarse
        /// pass is RunPendingReset.
        /// </summary>
        public override void Suspend() => this.MarkNeedsReset();

        public override void Resume() => this.ClearReset();

        public override bool Suspended => this.NeedsReset;

        public override void RunCoarsePass() => this.RunPendingReset();

        public List<GridPiece> GetSubpartPieces()
        {
            // Returns the live list; CreateTask replaces it rather than clearing it.
            return this.subpartPieces;
        }
        public GridHandle GetOutputTerrain()
        {
            // The cast selects the NodeDefaults OutputGrid, which CreateTask and CreateSimulation
            // pass alongside this node's own OutputGrid.
            return ((NodeDefaults)this).OutputGrid;
        }
        public int ComputeIterationCount(ErosionSettings settings)
        {
            // Resolved through ResolveIntValue between MinIterations (1) and IterationLimit (250
            // unless changed).
            return base.ResolveIntValue(NodeAssembly.Data.Nodes.ConnectorId.IterationCount, settings.IterationCount, this.MinIterations, this.IterationLimit);
        }
        public float ComputeFlowRatio(ErosionSettings settings)
        {
            // Clamps TimeIncrement with MaxEvaporation (baseValue) and RainFluxLimit (0.125) as
            // bounds. CreateSimulation passes the result as the rain water propagation distance.
            return MathUtil.Clamp(settings.TimeIncrement, this.MaxEvaporation, this.RainFluxLimit);
        }
        public float ComputeRainEvaporationRatio(ErosionSettings settings)
        {
            return base.ResolveValue(NodeAssembly.Data.Nodes.ConnectorId.RainEvaporationRatio, settings.RainProportion, this.MinRainEvaporation, this.MaxRainEvaporation);
        }
        public float ComputeEvaporationRate(ErosionSettings settings)
        {
            return base.ResolveValue(NodeAssembly.Data.Nodes.ConnectorId.EvaporationRate, settings.Evaporation, this.MinEvaporation, this.MaxEvaporationLimit);
        }
        public float ComputeRainFlux(ErosionSettings settings)
        {
            return base.ResolveValue(NodeAssembly.Data.Nodes.ConnectorId.RainFlux, settings.RainFlux, this.MinRainFlux, this.MaxRainFlux);
        }
        public int ComputeOutputType(ErosionSettings settings)
        {
            // Bounded by DefaultOutputType (0) and MaxIterationLimit (3).
            return base.ResolveIntValue(NodeAssembly.Data.Nodes.ConnectorId.OutputType, settings.OutputType, this.DefaultOutputType, this.MaxIterationLimit);
        }
        public bool NeedsReset
        {
            get
            {
                return this.needsReset;
            }
            private set
            {
                this.needsReset = value;
            }
        }
        public int MinIterations
        {
            get
            {
                // Fixed at 1 whatever minIterations holds.
                return 1;
            }
        }
        public int IterationLimit
        {
            get
            {
                return this.iterationLimit;
            }
            set
            {
                this.iterationLimit = value;
            }
        }
        public float MaxEvaporation
        {
            get
            {
                return this.baseValue;
            }
        }
        public float RainFluxLimit
        {
            get
            {
                return 0.125f;
            }
        }
        public float MinEvaporation
        {
            get
            {
                return 0f;
            }
        }
        public float MaxEvaporationLimit
        {
            get
            {
                return 1f;
            }
        }
        public float MinRainFlux
        {
            get
            {
                return 0.1f;
            }
        }
        public float MaxRainFlux
        {
            get
            {
                return 2.5f;
            }
        }
        public float MinRainEvaporation
        {
            get
            {
                return 0f;
            }
        }
        public float MaxRainEvaporation
        {
            get
            {
                return 1f;
            }
        }
        public int DefaultOutputType
        {
            get
            {
                return 0;
            }
        }
        public int MaxIterationLimit
        {
            get
            {
                return 3;
            }
        }
        public GridHandle FlowMap
        {
            get
            {
                // Reads and writes the FlowMap connector grid directly, without a backing field.
                return base.GetConnectorGrid(NodeAssembly.Data.Nodes.ConnectorId.FlowMap);
            }
            protected set
            {
                base.SetConnectorGrid(NodeAssembly.Data.Nodes.ConnectorId.FlowMap, value);
            }
        }
        protected override GraphNode.CostEstimate ComputeStateSpan()
        {
            // The base cost is the per-cell erosion cost times the cell count; for example, 0.5 on
            // a 1024 by 1024 grid gives 524288. AdjustedCost weights that by the grid's truncated
            // average future iteration count against the resolved iteration target. Layer opacity
            // and the 0.1 and 0.9 factors are further WeightedScaler arguments.
            float sQT_Cell = ErosionCosts.GetErosionCost(this.OwnerNode);
            float num = GridKinds.GetWidth(base.TargetGrid) * GridKinds.GetHeight(base.TargetGrid);
            float totalCost = sQT_Cell * num;
            float pxLayerOpacity = GridKinds.GetLayerOpacity(base.TargetGrid);
            int val = (int)GridOperations.GetGridAverageFutureIterationCount(base.TargetGrid);
            int iterationCount = this.ComputeIterationCount(this.NodeData.Instance);
            float num2 = WeightedScaler.Scale(totalCost, val, iterationCount, pxLayerOpacity, 0.1f, 0.9f);
            return new GraphNode.CostEstimate
            {
                Cost = sQT_Cell * num,
                AdjustedCost = num2
            };
        }
        private void CreateSimulation()
        {
            GridHandle primaryInput = this.PrimaryInput;
            GridHandle outputGrid = ((NodeDefaults)this).OutputGrid;
            GridHandle simulationOutput = this.OutputGrid;
            GridHandle flowMap = base.GetConnectorGrid(NodeAssembly.Data.Nodes.ConnectorId.FlowMap);
            GridOperations.GetGridWidth(primaryInput);
            GridOperations.GetGridHeight(primaryInput);
            float gridCellSize = GridOperations.GetGridCellSize(primaryInput);
            float rainFlux;
            GridHandle rainFluxMask;
            Core.GridTransform t;
            // ResolveGridTransform yields the scalar rain flux plus a mask grid and a transform
            // for the connector, and all three go to the native simulation.
            this.ResolveGridTransform(NodeAssembly.Data.Nodes.ConnectorId.RainFlux, this.ComputeRainFlux(this.NodeData.Instance), out rainFlux, out rainFluxMask, out t);
            float num;
            GridHandle evaporationMask;
            Core.GridTransform t2;
            this.ResolveGridTransform(NodeAssembly.Data.Nodes.ConnectorId.EvaporationRate, this.ComputeEvaporationRate(this.NodeData.Instance), out num, out evaporationMask, out t2);
            // Evaporation below 1 is divided by 10 and other values pass unchanged: 0.5 becomes
            // 0.05, while 1 stays 1.
            num = ((num < 1f) ? (num / 10f) : num);
            float rainEvaporationRatio = this.ComputeRainEvaporationRatio(this.NodeData.Instance);
            int iterationCount = this.ComputeIterationCount(this.NodeData.Instance);
            float rainWaterPropagationDistance = this.ComputeFlowRatio(this.NodeData.Instance);
            int outputType = this.ComputeOutputType(this.NodeData.Instance);
            // The node owns the returned handle until DeleteSimulation releases it.
            this.flowSimulation = GridTaskRunner.CreateFlowSimulationSimulation(primaryInput, outputGrid, simulationOutput, flowMap, rainFlux, rainFluxMask, t, num, evaporationMask, t2, rainEvaporationRatio, outputType, gridCellSize, rainWaterPropagationDistance, this.minIterations, this.maxIterations, iterationCount);
        }
        private void DeleteSimulation()
        {
            if (HandleValidity.IsValid(this.flowSimulation))
            {
                GridTaskRunner.DeleteFlowSimulationSimulation(this.flowSimulation);
                // Resetting to default makes later IsValid checks see no simulation.
                this.flowSimulation = default;
            }
        }
        private ActivatedNode<ErosionSettings> NodeData
        {
            get
            {
                return this.nodeData;
            }
            set
            {
                this.nodeData = value;
            }
        }
        private GridHandle PrimaryInput
        {
            get
            {
                // Read from the PrimaryInputTerrain connector on each access.
                return base.GetConnectorGrid(NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain);
            }
        }
    }
}

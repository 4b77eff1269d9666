/*
 * Adds color-map handling to the grid pipeline of OrderedGridInputNode, so that the primary output
 * terrain carries a color map that is scheduled, updated and propagated as its own ColorMap task
 * kind next to Full work. UpdateGridSettings attaches a color map to the output grid. It reuses
 * the previous map, kept alive by a ColorMapLease, when that map fits the input's map, and
 * otherwise creates a new one. GetUpdateKind, UpdateSubpart, ResolveNeighborhoodSubpart and
 * CanApplySubpart choose between ColorMap and Full work. For ColorMap work they need plain inputs
 * current at Full and color inputs current at ColorMap. PropagateChange, GetOutputLinks and the
 * handler callbacks move the node state between Changed and Pending according to the color map's
 * future completion rate. UseColorMap, set in both constructors from HasPrimaryTerrain, gates most
 * of these overrides.
 */
using NodeAssembly.Data.Nodes;
using TerrainNodes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TerrainNodes
{
    /// <summary>
    /// Subclasses turn on the color-map path by overriding AllowsColorMapping, which is false here.
    /// They can also redirect the primary connectors and the InputConnectorIds and
    /// ColorInputConnectorIds sets. With the defaults there are no plain inputs and the primary
    /// input is the only color input.
    /// </summary>
    public abstract class ColorMapNode : OrderedGridInputNode
    {
        // constructors
        public ColorMapNode(NodeBase node, NodeCallback callback) : base(node, callback)
        {
            // UseColorMap starts true only when the node has a primary terrain; its public setter
            // lets it change after construction.
            this.UseColorMap = this.HasPrimaryTerrain;
        }

        public ColorMapNode(NodeBase node, NodeCallback callback, NodeAssembly.Data.Nodes.ConnectorId firstConnector, NodeAssembly.Data.Nodes.ConnectorId secondConnector, NodeAssembly.Data.Nodes.ConnectorId thirdConnector) : base(node, callback, firstConnector, secondConnector, thirdConnector)
        {
            this.UseColorMap = this.HasPrimaryTerrain;
        }

        /// <summary>
        /// Runs the base first, then returns early unless color maps are in use and both the
        /// primary output and its color map are valid. If the primary input no longer carries a
        /// color map, the output's map is detached by setting a default handle. Otherwise, when
        /// smethod_0 returns false for the output's map and the input's map, the output map is
        /// marked as neither available now nor going to be available.
        /// </summary>
        public override void ApplyColorMapAvailability()
        {
            base.ApplyColorMapAvailability();
            if (!this.UseColorMap)
            {
                return;
            }
            GridNative.GridHandle grid = this.PrimaryOutput;
            if (!grid.IsValid)
            {
                return;
            }
            GridNative.GridHandle colorMap = GridNative.GridOperations.GetGridColorMap(grid);
            if (!colorMap.IsValid)
            {
                return;
            }
            if (!this.HasColorMapValue(this.PrimaryInputConnector))
            {
                GridNative.GridOperations.SetGridColorMap(grid, default(GridNative.GridHandle));
                return;
            }
            if (!GridNative.GridHandle.smethod_0(colorMap, this.GetColorMapFor(this.PrimaryInputConnector)))
            {
                GridNative.GridOperations.SetColorMapIsAvailable(colorMap, false);
                GridNative.GridOperations.SetColorMapWillBeAvailable(colorMap, false);
            }
        }

        public override void UpdateGridSettings()
        {
            // The color-map path needs all three conditions; in any other case only the base call
            // at the end runs.
            if (this.UseColorMap && this.Node.ContainsNode(this.PrimaryOutputConnector) && this.AllowsColorMapping())
            {
                GridNative.GridHandle output = this.GStruct0_0;
                GridNative.GridHandle previousColorMap;
                if (!output.IsValid)
                {
                    previousColorMap = default(GridNative.GridHandle);
                }
                else
                {
                    previousColorMap = GridNative.GridOperations.GetGridColorMap(output);
                }
                // The lease adds a reference to the output's previous color map so it stays held
                // while base.UpdateGridSettings runs and can be reattached afterwards. Leaving the
                // using block releases that extra reference.
                using (ColorMapNode.ColorMapLease lease = new ColorMapNode.ColorMapLease(previousColorMap))
                {
                    base.UpdateGridSettings();
                    // The new color map takes its size from the primary input's color map. If the
                    // input has none, no color map is attached here.
                    GridNative.GridHandle inputColorMap = GridNative.GridOperations.GetGridColorMap(this.imethod_33(this.PrimaryInputConnector));
                    if (inputColorMap.IsValid)
                    {
                        GridNative.GridHandle target = this.GStruct0_0;
                        int width = GridNative.GridOperations.GetGridWidth(inputColorMap);
                        int height = GridNative.GridOperations.GetGridHeight(inputColorMap);
                        bool sameSize;
                        if (lease.HasGrid)
                        {
                            sameSize = (GridNative.GridOperations.GetGridWidth(lease.Grid) == width && GridNative.GridOperations.GetGridHeight(lease.Grid) == height);
                        }
                        else
                        {
                            sameSize = false;
                        }
                        bool sameMap = GridNative.GridHandle.smethod_1(inputColorMap, lease.Grid);
                        // The previous map is reattached only when it exists, has the input map's
                        // width and height, and smethod_1 holds for the pair. For example, a
                        // 512x512 previous map and a 1024x1024 input map give a freshly created
                        // 1024x1024 map instead.
                        if (sameSize && sameMap)
                        {
                            GridNative.GridOperations.SetGridColorMap(target, lease.Grid);
                        }
                        else
                        {
                            GridNative.GridHandle newColorMap = GridNative.GridOperations.CreateColorMap(width, height);
                            GridNative.GridOperations.SetGridColorMap(target, newColorMap);
                        }
                    }
                    // Returning here skips the base call below, which already ran inside the lease
                    // block.
                    return;
                }
            }
            base.UpdateGridSettings();
        }

        public override TaskKind GetUpdateKind()
        {
            // Only with color maps in use and a primary terrain; an output without a valid color
            // map falls back to the base kind.
            if (this.UseColorMap && HasPrimaryTerrain)
            {
                GridNative.GridHandle grid = this.GStruct0_0;
                GridNative.GridHandle colorMap = GridNative.GridOperations.GetGridColorMap(grid);
                if (!colorMap.IsValid)
                {
                    return base.GetUpdateKind();
                }
                // A nonzero result from ComputeGridToUpdate selects the color-map task kind
                // ColorMap; zero selects Full.
                if (GridNative.GridOperations.ComputeGridToUpdate(grid, colorMap, this.Node.Request) != 0)
                {
                    return TaskKind.ColorMap;
                }
                return TaskKind.Full;
            }
            return base.GetUpdateKind();

        }

        /// <summary>
        /// A default kind or disabled color maps defer to the base. With color mapping allowed, an
        /// accurate subpart is tried and kept only if every plain input will be current at Full and
        /// every color input at ColorMap for it. Otherwise it is deleted and the caller's subpart
        /// is returned. Both All checks always run because &amp; does not short-circuit.
        /// </summary>
        public override GridNative.GridSubpart UpdateSubpart(TaskKind kind, GridNative.GridSubpart subpart)
        {
            if (kind == default(TaskKind) || !this.UseColorMap)
            {
                return base.UpdateSubpart(kind, subpart);
            }
            GridNative.GridSubpart result;
            if (this.AllowsColorMapping())
            {
                GridNative.GridSubpart accurateSubpart = GridNative.GridOperations.CreateAccurateSubpart(subpart);
                if (this.InputConnectorIds.All(connectorId => this.WillConnectorBeUpToDate(TaskKind.ColorMap, TaskKind.Full, connectorId, accurateSubpart)) & this.ColorInputConnectorIds.All(connectorId => this.WillConnectorBeUpToDate(TaskKind.ColorMap, TaskKind.ColorMap, connectorId, accurateSubpart)))
                {
                    result = accurateSubpart;
                }
                else
                {
                    GridNative.GridOperations.DeleteSubpart(accurateSubpart);
                    result = subpart;
                }
            }
            else
            {
                result = subpart;
            }
            return result;
        }

        /// <summary>
        /// Decides what part of a connector's data is needed and may change kind for the caller. A
        /// connector in both sets whose plain-input subpart is not needed continues to the
        /// color-input branch. A connector in neither set gets a new empty subpart.
        /// </summary>
        public override GridNative.GridSubpart ResolveNeighborhoodSubpart(ref TaskKind kind, GridNative.GridSubpart subpart, NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            if (UseColorMap && kind != default(TaskKind))
            {
                bool isInput = this.InputConnectorIds.Contains(connectorId);
                bool isColorInput = this.ColorInputConnectorIds.Contains(connectorId);
                if (isInput)
                {

                    TaskKind inputKind = TaskKind.Full;
                    TaskKind outputKind = TaskKind.ColorMap;
                    // A plain input contributes data only if its subpart is non-empty and will not
                    // otherwise be up to date; that case switches kind to Full for the caller.
                    GridNative.GridSubpart inputSubpart = this.CreateGridSubpart(outputKind, inputKind, connectorId, subpart);
                    if (!GridNative.GridOperations.IsSubpartEmpty(inputSubpart) && !GridNative.GridOperations.WillSubpartBeUpToDate(this.GetConnectorColorMap(inputKind, connectorId), inputSubpart))
                    {
                        kind = TaskKind.Full;
                        return inputSubpart;
                    }
                    else
                    {
                        // The unused input subpart is deleted unless HandleValidity.smethod_1
                        // holds for it and the caller's subpart.
                        if (!GridNative.HandleValidity.smethod_1(inputSubpart, subpart))
                        {
                            GridNative.GridOperations.DeleteSubpart(inputSubpart);
                        }
                    }
                }
                if (isColorInput)
                {
                    return this.CreateGridSubpart(TaskKind.ColorMap, TaskKind.ColorMap, connectorId, subpart);
                }
                return GridNative.GridOperations.CreateEmptySubpart();
            }
            return base.ResolveNeighborhoodSubpart(ref kind, subpart, connectorId);
        }

        /// <summary>
        /// Same input rule as UpdateSubpart, but it checks whether inputs are current now
        /// (IsConnectorUpToDate) rather than whether they will be.
        /// </summary>
        public override bool CanApplySubpart(TaskKind kind, GridNative.GridSubpart subpart)
        {
            if (kind == default(TaskKind) || !this.UseColorMap)
            {
                return base.CanApplySubpart(kind, subpart);
            }
            return Enumerable.All(this.InputConnectorIds, (ConnectorId connectorId) => this.IsConnectorUpToDate(TaskKind.ColorMap, TaskKind.Full, connectorId, subpart)) & Enumerable.All(this.ColorInputConnectorIds, (ConnectorId connectorId) => this.IsConnectorUpToDate(TaskKind.ColorMap, TaskKind.ColorMap, connectorId, subpart));
        }

        /// <summary>
        /// With a valid output and color map, the state becomes Changed only when both expect full
        /// completion (rate exactly 1). Either way the primary output's links are returned instead
        /// of the base result, whatever connectorId is passed.
        /// </summary>
        public override IEnumerable<ConnectorLink> PropagateChange(NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            if (this.UseColorMap)
            {
                GridNative.GridHandle grid = this.GStruct0_0;
                if (grid.IsValid)
                {
                    GridNative.GridHandle colorMap = GridNative.GridOperations.GetGridColorMap(grid);
                    if (colorMap.IsValid)
                    {
                        float gridRate = GridNative.GridOperations.GetGridFutureCompletionRate(grid);
                        float colorMapRate = GridNative.GridOperations.GetGridFutureCompletionRate(colorMap);
                        if (gridRate == 1f && colorMapRate == 1f)
                        {
                            this.Node.GEnum125_0 = NodeState.Changed;
                        }
                        return this.Node.FindLinks(this.PrimaryOutputConnector);
                    }
                }
            }
            return base.PropagateChange(connectorId);
        }

        public override IEnumerable<ConnectorLink> GetOutputLinks(NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            if (this.UseColorMap)
            {
                // A Changed node whose color map is still expected to be incomplete (rate below 1)
                // is downgraded to Pending. With color maps in use, the primary output's links are
                // returned in every case.
                if (this.Node.GEnum125_0 == NodeState.Changed)
                {
                    GridNative.GridHandle colorMap = GridNative.GridOperations.GetGridColorMap(this.GStruct0_0);
                    if (colorMap.IsValid && GridNative.GridOperations.GetGridFutureCompletionRate(colorMap) < 1f)
                    {
                        this.Node.GEnum125_0 = NodeState.Pending;
                    }
                }
                return this.Node.FindLinks(this.PrimaryOutputConnector);
            }
            return base.GetOutputLinks(connectorId);
        }

        // virtual properties and methods
        public bool UseColorMap { get; set; }

        public virtual bool SupportsColorMap => false;

        /// <summary>
        /// When false, UpdateGridSettings skips the color-map path and UpdateSubpart returns the
        /// caller's subpart unchanged.
        /// </summary>
        protected virtual bool AllowsColorMapping() => false;

        protected override void OnHandlerStarted(ITask task)
        {
            base.OnHandlerStarted(task);
            if (UseColorMap)
            {
                // Rechecks the Changed state against the color map's expected completion when a
                // handler starts.
                RefreshCompletionState();
            }
        }

        protected override void OnHandlerCompleted(ITask task)
        {
            base.OnHandlerCompleted(task);
            if (this.UseColorMap)
            {
                RefreshCompletionState();
                // After a task whose KindId equals 1 completes, the layer's ColorMap grid is
                // published on the message bus in a Connected ConnectorCommand, passed as both
                // grid arguments.
                if (task.KindId == 1)
                {
                    GridNative.GridHandle grid = this.GetLayerColorMap(TaskKind.ColorMap);
                    Core.ServiceLocator.Resolve<Core.IMessageBus>().imethod_0(new ConnectorCommand(ConnectionChangeKind.Connected, this.Node, grid, grid));
                }
            }
        }

        protected override IEnumerable<ConnectorDefinition> GetActiveConnectors(TaskKind kind)
        {
            // For ColorMap work only connectors in ColorInputConnectorIds stay active; this filter
            // does not check UseColorMap.
            if (kind == TaskKind.ColorMap)
            {
                return base.GetActiveConnectors(kind).Where(IsColorInput);
            }
            return base.GetActiveConnectors(kind);
        }
        // helper properties and methods

        protected void RefreshCompletionState()
        {
            // Downgrades Changed to Pending while the primary output's color map is valid and its
            // future completion rate is anything other than 1, for example 0.5.
            if (this.Node.GEnum125_0 == NodeState.Changed)
            {
                GridNative.GridHandle colorMap = GridNative.GridOperations.GetGridColorMap(this.PrimaryOutput);
                if (colorMap.IsValid && GridNative.GridOperations.GetGridFutureCompletionRate(colorMap) != 1f)
                {
                    this.Node.GEnum125_0 = NodeState.Pending;
                }
            }
        }

        protected bool HasColorMapValue(NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            // Returns false for a null value, an invalid grid or a grid without a valid color map.
            // A non-null value of another type makes the cast throw InvalidCastException.
            object value = this.Node.GetValue(connectorId);
            if (value == null)
            {
                return false;
            }
            GridNative.GridHandle grid = (GridNative.GridHandle)value;
            if (!grid.IsValid)
            {
                return false;
            }
            return GridNative.GridOperations.GetGridColorMap(grid).IsValid;
        }

        protected GridNative.GridHandle GetColorMapFor(NodeAssembly.Data.Nodes.ConnectorId connectorId) => GridNative.GridOperations.GetGridColorMap(this.imethod_33(connectorId));

        /// <summary>
        /// Source sizes go first and target sizes second. For example, a 256x256 source and a
        /// 512x512 target call BuildGridTransform(256, 256, 512, 512).
        /// </summary>
        protected Core.GridTransform CreateSizeConversion(GridNative.GridHandle source, GridNative.GridHandle target)
        {
            int gridWidth = GridNative.GridOperations.GetGridWidth(target);
            int gridHeight = GridNative.GridOperations.GetGridHeight(target);
            int gridWidth2 = GridNative.GridOperations.GetGridWidth(source);
            int gridHeight2 = GridNative.GridOperations.GetGridHeight(source);
            return this.BuildGridTransform(gridWidth2, gridHeight2, gridWidth, gridHeight);
        }

        protected virtual NodeAssembly.Data.Nodes.ConnectorId PrimaryInputConnector => NodeAssembly.Data.Nodes.ConnectorId.PrimaryInputTerrain;

        protected virtual NodeAssembly.Data.Nodes.ConnectorId PrimaryOutputConnector => NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain;

        protected virtual IEnumerable<NodeAssembly.Data.Nodes.ConnectorId> InputConnectorIds => Enumerable.Empty<NodeAssembly.Data.Nodes.ConnectorId>();

        /// <summary>
        /// The iterator yields only PrimaryInputConnector and is evaluated again on each
        /// enumeration, so an override of PrimaryInputConnector is picked up.
        /// </summary>
        protected virtual IEnumerable<NodeAssembly.Data.Nodes.ConnectorId> ColorInputConnectorIds
        {
            get
            {
                yield return this.PrimaryInputConnector;
            }
        }

        // private helper properties and methods

        private bool IsColorInput(ConnectorDefinition connector) => this.ColorInputConnectorIds.Contains(ConnectorExtensions.GetConnectorId(connector));

        /// <summary>
        /// Holds one extra reference on an RGB grid for the life of a using block. An invalid
        /// handle is stored but neither counted nor released.
        /// </summary>
        protected sealed class ColorMapLease : IDisposable
        {
            public ColorMapLease(GridNative.GridHandle grid)
            {
                this.Grid = grid;
                if (grid.IsValid)
                {
                    GridNative.GridOperations.IncreaseRgbGridRefCount(grid);
                }
            }

            public void Dispose()
            {
                if (this.Grid.IsValid)
                {
                    GridNative.GridOperations.ReleaseRgbGrid(this.Grid);
                }
            }

            public bool HasGrid
            {
                get
                {
                    return this.Grid.IsValid;
                }
            }

            public GridNative.GridHandle Grid
            {
                get
                {
                    return this.grid;
                }
                private set
                {
                    this.grid = value;
                }
            }

            private GridNative.GridHandle grid;
        }
    }
}

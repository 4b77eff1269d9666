/*
 * Base for graph nodes that produce grids: it maps the node's output connectors to native grid
 * handles, creates or reuses those grids at the size of the input tile, and keeps the node's time
 * cost estimate in step with the output size. UpdateGridSettings reads the tile through
 * OutputTileInfo, which by default comes from the first flow input, passes it to
 * UpdateOutputGrids, then recomputes cost. Every grid swap goes through SetConnectorGrid, which
 * releases or deletes the replaced grid and publishes a connector message. DeleteAllGridContent
 * empties output grids in place when results are cleared or the node falls back to NotComputed.
 * Most of the one-line members are aliases over these same accessors.
 */
using System;
using System.Linq;
using System.Text;
using Core;
using Graph;
using GridNative;

namespace TerrainNodes
{
    /// <summary>
    /// Overrides ClearGridContent, OnModeChanged, UpdateGridSettings and BuildDescription of
    /// JobBase to add grid cleanup, output allocation and cost tracking for derived nodes.
    /// </summary>
    public abstract class NodeDefaults : JobBase
    {
        public NodeDefaults(NodeBase node, NodeCallback callback) : base(node, callback)
        {

        }

        /// <summary>
        /// Shared tile of 1024 by 1024 cells with cell size 1f, built once for the type.
        /// </summary>
        public static readonly TileInfo DefaultTile = new TileInfo(1024, 1024, 1f);

        /// <summary>
        /// The four GetPrimary* readers share one body, so the connector id passed in decides which
        /// grid comes back, not the method name; TerrainWithoutLayers-style properties reuse them
        /// this way for other connectors.
        /// </summary>
        public GridHandle GetPrimaryTerrain(NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            return GetConnectorGrid(connectorId);
        }

        public GridHandle GetPrimaryMask(NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            return GetConnectorGrid(connectorId);
        }

        public GridHandle GetPrimaryColorMap(NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            return GetConnectorGrid(connectorId);
        }

        public GridHandle GetPrimaryVectorMap(NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            return GetConnectorGrid(connectorId);
        }

        public GridHandle GetConnectorGrid(NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            // Casts whatever the node stores for the connector; GetConnectorGridOrDefault is the
            // variant that maps a null stored value to GridHandle.None.
            return (GridHandle)Node.GetValue(connectorId);
        }

        public GridHandle GetConnectorGridOrDefault(NodeAssembly.Data.Nodes.ConnectorId connectorId)
        {
            object obj = Node.GetValue(connectorId);
            bool condition = obj != null;
            if (condition)
            {
                return (GridHandle)obj;
            }
            return GridHandle.None;
        }

        public override void ClearGridContent()
        {
            // Passes no callback, so content is emptied without per-grid Removed messages, unlike
            // OnModeChanged; the handles stay stored on their connectors.
            this.DeleteAllGridContent(null);
            base.ClearGridContent();
        }

        public override void OnModeChanged()
        {
            // State is captured before the base call because that call may change it; comparing
            // the two lets cleanup run only on the transition into NotComputed, not on every mode
            // change while already there.
            NodeState previousState = Node.State;
            base.OnModeChanged();
            if (Node.State == NodeState.NotComputed && previousState != NodeState.NotComputed)
            {
                // Empties every valid flow output and publishes one Removed connector message per
                // grid through NotifyGridRemoved.
                this.DeleteAllGridContent(new Action<GridHandle>(this.NotifyGridRemoved));
            }
        }

        public override void UpdateGridSettings()
        {
            // Outputs are sized to this tile first, so the cost read from PrimaryOutput below sees
            // the new dimensions.
            TileInfo tileInfo = this.OutputTileInfo;
            this.UpdateOutputGrids(tileInfo);
            bool condition;
            // Cost is tracked only when the node declares at least one primary output connector.
            if (HasPrimaryTerrain || HasPrimaryMask || HasPrimaryColorMap || HasPrimaryVectorMap)
            {
                condition = true;
            }
            else
            {
                condition = false;
            }
            if (condition)
            {
                // Time cost is output width times height times the node's erosion cost factor; for
                // example 1024 by 1024 with a factor of 0.5 gives 524288.
                float num = GridKinds.GetWidth(PrimaryOutput) * GridKinds.GetHeight(PrimaryOutput) * ErosionCosts.GetErosionCost(Node);
                GraphNode.CostEstimate estimate = Node.Cost;
                bool condition2 = estimate.Time != num;
                if (condition2)
                {
                    // A fresh estimate carries the new time and keeps the current memory value, so
                    // only the time part changes.
                    estimate = default(GraphNode.CostEstimate);
                    estimate.Time = num;
                    estimate.Memory = Node.Cost.Memory;
                    GraphNode.CostEstimate newEstimate = estimate;
                    bool condition3 = GraphNode.CostEstimate.NotEqual(newEstimate, Node.Cost);
                    if (condition3)
                    {
                        Node.Cost = newEstimate;
                        // Node.Cost is assigned and CostChanged is published only when the
                        // estimate really differs, so an unchanged size sends no message.
                        ServiceLocator.Get<IMessageBus>().Publish(new NodeCommand(CommandKind.CostChanged, Node));
                    }
                }
            }
        }

        // The names sibling files give the members below.
        public GridHandle GStruct0_0 => PrimaryTerrain;

        /// <summary>
        /// OutputGrid, TargetGrid and TargetHandle all read PrimaryOutput, so they follow its
        /// terrain, mask, color map, vector map priority.
        /// </summary>
        public GridHandle OutputGrid => PrimaryOutput;

        /// <summary>
        /// Whether the output grid holds a result (ITransformNode).
        /// </summary>
        public bool HasOutput => HasAnyPrimaryOutput && PrimaryOutput.IsValid;

        public GridHandle TargetGrid => PrimaryOutput;


        /// <summary>
        /// Same cleanup ClearGridContent does, but without the base call and without notifications.
        /// </summary>
        protected void ClearOutputs() => DeleteAllGridContent(null);

        protected void SetGrid(NodeAssembly.Data.Nodes.ConnectorId connectorId, GridHandle grid) => SetConnectorGrid(connectorId, grid);

        /// <summary>
        /// The tile of the first grid input, or null where it holds none.
        /// </summary>
        protected TileInfo GetInputTile() => CreateGridSettings();

        /// <summary>
        /// imethod_33, GetInputGrid, GetGrid, GetInput and GetConnectorHandle all return
        /// GetConnectorGrid's result for the given connector.
        /// </summary>
        public GridHandle imethod_33(NodeAssembly.Data.Nodes.ConnectorId connectorId) => GetConnectorGrid(connectorId);

        public GridHandle GetInputGrid(NodeAssembly.Data.Nodes.ConnectorId connectorId) => GetConnectorGrid(connectorId);

        public GridHandle OutputTerrain => PrimaryTerrain;

        public GridHandle GetGrid(NodeAssembly.Data.Nodes.ConnectorId connectorId) => GetConnectorGrid(connectorId);

        public GridHandle GetInput(NodeAssembly.Data.Nodes.ConnectorId connectorId) => GetConnectorGrid(connectorId);

        public GridHandle GetConnectorHandle(NodeAssembly.Data.Nodes.ConnectorId connectorId) => GetConnectorGrid(connectorId);

        public GridHandle TargetHandle => PrimaryOutput;

        public GridHandle MaskGrid => PrimaryMask;

        public bool IsTerrain => HasPrimaryTerrain;

        public TileInfo TargetTileInfo => OutputTileInfo;

        /// <summary>
        /// ResolveValue and ResolveRangeValue pass their arguments unchanged to GetConnectorValue
        /// and GetSizeValue.
        /// </summary>
        public float ResolveValue(NodeAssembly.Data.Nodes.ConnectorId connectorId, float value, float min, float max) => GetConnectorValue(connectorId, value, min, max);

        public float ResolveRangeValue(NodeAssembly.Data.Nodes.ConnectorId connectorId, NodeAssembly.Data.Nodes.ConnectorId otherConnectorId, float value, float min, float max) => GetSizeValue(connectorId, otherConnectorId, value, min, max);

        /// <summary>
        /// Whether a link enters the connector.
        /// </summary>
        public bool IsConnected(NodeAssembly.Data.Nodes.ConnectorId connectorId) => Node.ContainsLinks(connectorId);

        /// <summary>
        /// Each Has* property tests only whether the node declares that output connector, not
        /// whether a grid has been assigned to it; derived nodes may override them.
        /// </summary>
        public virtual bool HasPrimaryTerrain
        {
            get
            {
                return Node.HasConnector(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain);
            }
        }

        public virtual bool HasPrimaryMask
        {
            get
            {
                return Node.HasConnector(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputMask);
            }
        }

        public virtual bool HasPrimaryColorMap
        {
            get
            {
                return Node.HasConnector(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputColorMap);
            }
        }

        public virtual bool HasPrimaryVectorMap
        {
            get
            {
                return Node.HasConnector(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputVectorMap);
            }
        }

        /// <summary>
        /// Getter and protected setter both target the fixed primary connector id; setting goes
        /// through SetConnectorGrid, so the old grid is disposed of and a message is published.
        /// </summary>
        public virtual GridHandle PrimaryTerrain
        {
            get
            {
                return this.GetPrimaryTerrain(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain);
            }
            protected set
            {
                this.SetPrimaryTerrain(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputTerrain, value);
            }
        }

        public virtual GridHandle PrimaryMask
        {
            get
            {
                return this.GetPrimaryMask(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputMask);
            }
            protected set
            {
                this.SetPrimaryMask(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputMask, value);
            }
        }

        public virtual GridHandle PrimaryColorMap
        {
            get
            {
                return this.GetPrimaryColorMap(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputColorMap);
            }
            protected set
            {
                this.SetPrimaryColorMap(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputColorMap, value);
            }
        }

        public virtual GridHandle PrimaryVectorMap
        {
            get
            {
                return this.GetPrimaryVectorMap(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputVectorMap);
            }
            protected set
            {
                this.SetPrimaryVectorMap(NodeAssembly.Data.Nodes.ConnectorId.PrimaryOutputVectorMap, value);
            }
        }

        /// <summary>
        /// True when the node declares at least one of the four primary output connectors;
        /// HasOutput and BuildDescription check it before reading PrimaryOutput.
        /// </summary>
        protected bool HasAnyPrimaryOutput
        {
            get
            {
                return (HasPrimaryTerrain || HasPrimaryMask || HasPrimaryColorMap) || HasPrimaryVectorMap;
            }
        }

        /// <summary>
        /// Picks terrain, then mask, then color map, and otherwise the vector map connector, even
        /// when that connector is not declared either. Getter and setter use the same order, so a
        /// value set here is read back from the same connector; for example a node with mask and
        /// color map outputs reads and writes the mask.
        /// </summary>
        public GridHandle PrimaryOutput
        {
            get
            {
                if (HasPrimaryTerrain)
                {
                    return this.PrimaryTerrain;
                }
                if (HasPrimaryMask)
                {
                    return this.PrimaryMask;
                }
                if (HasPrimaryColorMap)
                {
                    return this.PrimaryColorMap;
                }
                return this.PrimaryVectorMap;
            }
            protected set
            {
                if (HasPrimaryTerrain)
                {
                    this.PrimaryTerrain = value;
                    return;
                }
                if (HasPrimaryMask)
                {
                    this.PrimaryMask = value;
                    return;
                }
                if (HasPrimaryColorMap)
                {
                    this.PrimaryColorMap = value;
                    return;
                }
                this.PrimaryVectorMap = value;
            }
        }

        public virtual TileInfo OutputTileInfo
        {
            get
            {
                return this.CreateGridSettings();
            }
        }

        public override String BuildDescription()
        {
            // Uncomputed nodes get only the base text, with no grid summary.
            if (Node.State == NodeState.NotComputed)
                return base.BuildDescription();

            var stringBuilder = new StringBuilder(base.BuildDescription());

            bool condition;
            var flag = HasAnyPrimaryOutput;
            if (flag)
            {
                // The summary is appended only when a primary connector exists and its grid handle
                // is valid.
                condition = PrimaryOutput.IsValid;
                if (condition)
                {
                    stringBuilder.Append(DescriptionBuilder.BuildGridSummary(this.PrimaryOutput));
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// For each flow output connector, keeps the current grid when it is valid, matches
        /// tileInfo's Columns and Rows, and is of the connector's channel kind; otherwise makes a
        /// new grid and stores it through SetConnectorGrid, which disposes of the old one. For
        /// example a 512 by 512 grid against a 512 by 256 tile is replaced. tileInfo is read for
        /// each such connector, so it must be non-null whenever one exists.
        /// </summary>
        protected void UpdateOutputGrids(TileInfo tileInfo)
        {
            foreach (
                ConnectorDefinition connector in
                    from candidate in Node.OutputConnectors
                    where ConnectorExtensions.IsFlowKind(candidate)
                    select candidate)
            {
                var connectorId = (NodeAssembly.Data.Nodes.ConnectorId) connector.Id;
                var flag = ConnectorExtensions.IsPrimaryKind(connector);
                var flag2 = ConnectorExtensions.IsSecondaryKind(connector);
                var flag3 = ConnectorExtensions.IsTertiaryKind(connector);
                ConnectorExtensions.IsQuaternaryKind(connector);
                var grid = GetConnectorGrid(connectorId);
                if (!(grid.IsValid && (GridOperations.GetGridWidth(grid) == tileInfo.Columns) &&
                      (GridOperations.GetGridHeight(grid) == tileInfo.Rows) &&
                      IsGridOfType(grid, (ConnectorKind)connector.Channel)))
                {
                    // The new grid's type follows the connector's primary, secondary and tertiary
                    // flags as terrain, mask and color map, and every other connector gets a
                    // vector map.
                    if (flag)
                    {
                        grid = GridOperations.CreateTerrain(tileInfo.Columns, tileInfo.Rows);
                    }
                    else if (flag2)
                    {
                        grid = GridOperations.CreateMask(tileInfo.Columns, tileInfo.Rows);
                    }
                    else if (flag3)
                    {
                        grid = GridOperations.CreateColorMap(tileInfo.Columns, tileInfo.Rows);
                    }
                    else
                    {
                        grid = GridOperations.CreateVectorMap(tileInfo.Columns, tileInfo.Rows);
                    }

                    SetConnectorGrid(connectorId, grid);
                }

                // Cell size, and for terrain the color ramp and color map, are applied even to a
                // reused grid, so changed input settings still reach outputs that kept their size.
                if (flag || flag2)
                {
                    GridOperations.SetGridCellSize(grid, tileInfo.CellSize);
                }

                if (flag)
                {
                    GridOperations.SetGridColorRamp(grid, tileInfo.ColorRamp);
                    GridOperations.SetGridColorMap(grid, tileInfo.ColorMap);
                }
            }
        }

        /// <summary>
        /// Uses the first flow input connector, and LINQ's First throws InvalidOperationException
        /// when the node has none. A terrain input gives size, cell size, color ramp and color map;
        /// a mask gives size and cell size; any other valid grid gives its size with cell size 1f.
        /// </summary>
        protected TileInfo CreateGridSettings()
        {
            var connectorId =
                ConnectorExtensions.GetConnectorId(Node.InputConnectors.First(connector => ConnectorExtensions.IsFlowKind(connector)));
            // An empty input slot and an invalid handle both yield null, meaning there is no input
            // tile yet.
            if (Node.GetValue(connectorId) == null)
            {
                return null;
            }

            var grid = GetConnectorGrid(connectorId);
            bool flag2 = grid.IsValid;
            if (!flag2)
            {
                return null;
            }

            int width = GridOperations.GetGridWidth(grid);
            int height = GridOperations.GetGridHeight(grid);
            bool flag3 = GridKinds.IsTerrain(grid);
            bool flag4;
            if (flag3)
            {
                flag4 = true;
            }
            else
            {
                flag4 = GridKinds.IsMask(grid);
            }

            if (flag4)
            {
                var cellSize = GridOperations.GetGridCellSize(grid);
                bool flag5 = GridKinds.IsTerrain(grid);
                if (flag5)
                {
                    var colorRamp = GridOperations.GetGridColorRamp(grid);
                    var colorMap = GridOperations.GetGridColorMap(grid);
                    return new TileInfo(width, height, cellSize, colorRamp, colorMap);
                }

                return new TileInfo(width, height, cellSize);
            }

            return new TileInfo(width, height, 1f);
        }

        /// <summary>
        /// Like the GetPrimary* readers, the four setters share one body and differ only in name.
        /// </summary>
        protected void SetPrimaryTerrain(NodeAssembly.Data.Nodes.ConnectorId connectorId, GridHandle grid)
        {
            SetConnectorGrid(connectorId, grid);
        }

        protected void SetPrimaryMask(NodeAssembly.Data.Nodes.ConnectorId connectorId, GridHandle grid)
        {
            SetConnectorGrid(connectorId, grid);
        }

        protected void SetPrimaryColorMap(NodeAssembly.Data.Nodes.ConnectorId connectorId, GridHandle grid)
        {
            SetConnectorGrid(connectorId, grid);
        }

        protected void SetPrimaryVectorMap(NodeAssembly.Data.Nodes.ConnectorId connectorId, GridHandle grid)
        {
            SetConnectorGrid(connectorId, grid);
        }

        protected void SetConnectorGrid(NodeAssembly.Data.Nodes.ConnectorId connectorId, GridHandle grid)
        {
            // The new RGB grid's reference count is raised before the old grid is released, then
            // the new handle is stored. A previous RGB grid is released by reference, and any
            // other previous grid is deleted outright.
            var previous = GetConnectorGrid(connectorId);
            if (GridHandle.NotEqual(grid, previous))
            {
                bool flag = grid.IsValid && GridKinds.IsRgb(grid);
                if (flag)
                {
                    GridOperations.IncreaseRgbGridRefCount(grid);
                }

                bool flag2 = previous.IsValid;
                if (flag2)
                {
                    bool flag3 = GridKinds.IsRgb(previous);
                    if (flag3)
                    {
                        GridOperations.ReleaseRgbGrid(previous);
                    }
                    else
                    {
                        GridOperations.DeleteGrid(previous);
                    }
                }

                Node.SetValue(connectorId, grid);
            }

            // This block sits outside the inequality check, so a message is published whenever the
            // previous handle was valid: Replaced when the new one is valid, even if it equals the
            // previous one, and Removed when it is not.
            bool flag4 = previous.IsValid;
            if (flag4)
            {
                var messageBus = ServiceLocator.Get<IMessageBus>();
                bool flag5 = grid.IsValid;
                if (flag5)
                {
                    messageBus.Publish(new ConnectorCommand(ConnectionChangeKind.Replaced, Node, previous, grid));
                }
                else
                {
                    messageBus.Publish(new ConnectorCommand(ConnectionChangeKind.Removed, Node, previous));
                }
            }
        }

        protected void DeleteAllGridContent(Action<GridHandle> onDeleted = null)
        {
            // Only flow output connectors are visited; each valid grid has its content deleted
            // while its handle stays on the connector, and onDeleted, when given, runs once per
            // such grid after the deletion.
            foreach (var grid in
                from connector in Node.OutputConnectors
                where ConnectorExtensions.IsFlowKind(connector)
                select GetGridForConnector(connector))
            {
                if (grid.IsValid)
                {
                    GridOperations.DeleteGridContent(grid);
                    if (onDeleted != null)
                    {
                        onDeleted(grid);
                    }
                }
            }
        }

        protected bool IsGridOfType(GridHandle grid, ConnectorKind kind)
        {
            // Any kind outside the four listed returns false, which makes UpdateOutputGrids treat
            // the grid as mismatched and create a new one.
            switch (kind)
            {
                case ConnectorKind.Terrain:
                    return GridOperations.IsATerrain(grid);
                case ConnectorKind.Mask:
                    return GridOperations.IsAMask(grid);
                case ConnectorKind.ColorMap:
                    return GridOperations.IsAColorMap(grid);
                case ConnectorKind.VectorMap:
                    return GridOperations.IsAVectorMap(grid);
                default:
                    return false;
            }
        }

        private void NotifyGridRemoved(GridHandle grid)
        {
            // Serves as the OnModeChanged callback; the message names only the removed grid and
            // carries no replacement.
            ServiceLocator.Get<IMessageBus>().Publish(new ConnectorCommand(ConnectionChangeKind.Removed, Node, grid));
        }

        private GridHandle GetGridForConnector(ConnectorDefinition connector)
        {
            return GetConnectorGrid(ConnectorExtensions.GetConnectorId(connector));
        }
    }
}

/*
 * Measures the grid on the first generic input and publishes five float outputs: width and height
 * in vertices, cell size, and width and height in meters. UpdateState reads the previous outputs,
 * computes new values from the input grid or, for a disabled node, from the default tile, and
 * writes them. It then marks the node changed and sends one change message for each output that
 * differs from before or was unset. Export and live tasks both run UpdateState as an action task.
 */
using System.Diagnostics.CodeAnalysis;
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using TerrainNodes;

namespace TerrainNodes
{
    public sealed class GridDimensionsNode : JobBase
    {
        public GridDimensionsNode(NodeBase node, NodeCallback callback)
            : base(node, callback)
        {
        }

        public override void UpdateState()
        {
            base.UpdateState();
            // If the base step left the node invalid, the outputs keep their old values and no
            // messages are sent.
            if (Node.State == NodeState.Invalid)
            {
                return;
            }
            // All five old values are captured before any SetOutput call, so each comparison below
            // is made against the previous value.
            float? previousWidth = GridWidthVertices;
            float? previousHeight = GridHeightVertices;
            float? previousCellSize = GridCellSizeValue;
            float? previousWidthMeters = GridWidthMeters;
            float? previousHeightMeters = GridHeightMeters;
            int width;
            int height;
            float cellSize;
            if (Node.IsEnabled)
            {
                if (!Node.IsGridValue<ConnectorId>(ConnectorId.GenericFirstInput))
                {
                    // An enabled node with no grid on its input becomes invalid and its outputs
                    // stay as they were.
                    Node.State = NodeState.Invalid;
                    return;
                }
                GridHandle inputGrid = (GridHandle)Node.GetValue<ConnectorId>(ConnectorId.GenericFirstInput);
                width = GridOperations.GetGridWidth(inputGrid);
                height = GridOperations.GetGridHeight(inputGrid);
                // Only heightmaps and scalar maps supply a cell size; any other grid kind uses 1,
                // so its meter sizes equal the vertex counts minus one.
                cellSize = ((GridKinds.IsHeightmap(inputGrid) || GridKinds.IsScalarMap(inputGrid)) ? GridOperations.GetGridCellSize(inputGrid) : 1f);
            }
            else
            {
                TileInfo info = NodeDefaults.DefaultTile;
                width = info.Columns;
                height = info.Rows;
                cellSize = info.CellSize;
            }
            // Meter sizes count the gaps between vertices: 513 vertices with a cell size of 2 give
            // 512 × 2 = 1024 meters.
            float widthMeters = (float)(width - 1) * cellSize;
            float heightMeters = (float)(height - 1) * cellSize;
            SetOutput(ConnectorId.GridWidthInVertices, width);
            SetOutput(ConnectorId.GridHeightInVertices, height);
            SetOutput(ConnectorId.GridCellSize, cellSize);
            SetOutput(ConnectorId.GridWidthInMeters, widthMeters);
            SetOutput(ConnectorId.GridHeightInMeters, heightMeters);
            Node.State = NodeState.Changed;
            // The integer counts are widened to float so they match the float values stored by
            // SetOutput.
            if (!previousWidth.HasValue || (float)width != previousWidth.Value)
            {
                ServiceLocator.Resolve<IMessageBus>().Send(new ConnectorBounds(FloatSyncKind.Changed, Node, ConnectorId.GridWidthInVertices, previousWidth, width));
            }
            if (!previousHeight.HasValue || (float)height != previousHeight.Value)
            {
                ServiceLocator.Resolve<IMessageBus>().Send(new ConnectorBounds(FloatSyncKind.Changed, Node, ConnectorId.GridHeightInVertices, previousHeight, height));
            }
            if (!previousCellSize.HasValue || cellSize != previousCellSize.Value)
            {
                ServiceLocator.Resolve<IMessageBus>().Send(new ConnectorBounds(FloatSyncKind.Changed, Node, ConnectorId.GridCellSize, previousCellSize, cellSize));
            }
            if (!previousWidthMeters.HasValue || widthMeters != previousWidthMeters.Value)
            {
                ServiceLocator.Resolve<IMessageBus>().Send(new ConnectorBounds(FloatSyncKind.Changed, Node, ConnectorId.GridWidthInMeters, previousWidthMeters, widthMeters));
            }
            if (!previousHeightMeters.HasValue || heightMeters != previousHeightMeters.Value)
            {
                ServiceLocator.Resolve<IMessageBus>().Send(new ConnectorBounds(FloatSyncKind.Changed, Node, ConnectorId.GridHeightInMeters, previousHeightMeters, heightMeters));
            }
        }

        /// <summary>
        /// The scheduler starts the task it is given, so the node measures its input in it (a
        /// disabled node gives the default tile), as the operator and formula nodes compute theirs.
        /// </summary>
        public override ITask CreateExportTask()
        {
            return new ActionTask("Grid size", UpdateState);
        }

        public override ITask CreateLiveTask()
        {
            return new ActionTask("Grid size", UpdateState);
        }

        protected float? GridWidthVertices
        {
            get
            {
                // Values are read back as float? because SetOutput stores every output, the
                // integer counts included, as a float.
                return (float?)Node.GetValue<ConnectorId>(ConnectorId.GridWidthInVertices);
            }
        }

        protected float? GridHeightVertices
        {
            get
            {
                return (float?)Node.GetValue<ConnectorId>(ConnectorId.GridHeightInVertices);
            }
        }

        protected float? GridCellSizeValue
        {
            get
            {
                return (float?)Node.GetValue<ConnectorId>(ConnectorId.GridCellSize);
            }
        }

        protected float? GridWidthMeters
		{
			get 
			{ 
				return (float?)Node.GetValue<ConnectorId>(ConnectorId.GridWidthInMeters);
			}
		}

        protected float? GridHeightMeters
		{
			get
			{
                return (float?)Node.GetValue<ConnectorId>(ConnectorId.GridHeightInMeters);
			}
        }

        private void SetOutput(ConnectorId connector, float value)
        {
            // Integer widths and heights become floats at this call.
            Node.SetValue(connector, value);
        }
    }
}

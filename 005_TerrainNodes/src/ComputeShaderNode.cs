/*
 * Runs a user script as a GPU compute shader over terrain grids inside a node graph. The script is
 * parsed into shader source, compiled into a shared registry keyed by ShaderName, and the handle
 * is held in computeShader while ShaderState is Loaded. PrepareExport loads or compiles the shader
 * once the node's inputs are all linked, and CreateTask then builds the GPU task from the sorted
 * input and output grids and the linked parameter values. Any change of ranges or connectors, and
 * a reset command, release the shader and mark it Unloaded so that the next export loads or
 * recompiles it. When an unlimited neighborhood is requested but the tile exceeds MaxGpuCells, the
 * node skips the GPU and falls back to base behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using Graph;

namespace TerrainNodes
{
    public sealed class ComputeShaderNode : TerrainNodeBase, IComputeNode, IColorMapProvider
    {
        public ComputeShaderNode(NodeBase node, NodeCallback callback) : base(node, callback)
        {
            // The node must be a script node; any other node type makes this cast throw
            // InvalidCastException.
            scriptNode = (ActivatedNode<NeighborhoodScriptNode>)node;

            // Each connector id from GenericFirstInput up to 9100 inclusive is both registered and
            // added.
            for (var connectorId = ConnectorId.GenericFirstInput; (int)connectorId <= 9100; connectorId++)
            {
                RegisterConnector(connectorId);
                AddConnector(connectorId);
            }
        }

        public override void Dispose()
        {
            // The shader is released before the base disposal, giving back this node's reference
            // in the shared registry.
            ReleaseShader();

            base.Dispose();
        }

        #region *** Changes ***
        //---------------------------------------------------------------------------
        // Changes
        //---------------------------------------------------------------------------
        public override void RefreshRanges()
        {
            base.RefreshRanges();

            // Range changes drop the compiled shader and mark it Unloaded, so the next
            // PrepareExport loads or recompiles it.
            ResetShader();
        }

        //---------------------------------------------------------------------------
        // Changes
        //---------------------------------------------------------------------------
        public override void ReapplyConnectors()
        {
            base.ReapplyConnectors();

            // Connector changes can alter the shader's inputs, parameters and textures, so the
            // shader is reset the same way as for range changes.
            ResetShader();
        }

        public void SetColumn(Int32 column)
        {
            // Writes the column directly on the script settings, without a command, unlike
            // UpdateScript.
            scriptNode.Instance.Column = column;
        }

        public void UpdateScript(String script, Int32 column)
        {
            var oldScript = scriptNode.Instance.Script;
            var oldColumn = scriptNode.Instance.Column;
            // The command holds both the old and the new script and column, so undoing it can
            // restore the earlier pair.
            ExecuteCommand(new ScriptUpdateCommand(scriptNode, oldScript, script, oldColumn, column));
        }
        #endregion
        #region *** Overrides ***
        //---------------------------------------------------------------------------
        // Overrides
        //---------------------------------------------------------------------------
        public override void Refresh()
        {
            ApplyLayout();
        }

        //---------------------------------------------------------------------------
        // Overrides
        //---------------------------------------------------------------------------
        public override IDescribedCommand CreateParameterCommand(IGraphNode previous, Boolean isInitial = true)
        {
            // Only a non-initial command gets log entries: undo logs the previous script and redo
            // logs the current one, both under this node's ShaderName.
            var flag = !isInitial;
            var command = base.CreateParameterCommand(previous, isInitial);
            if (flag)
            {
                var previousSettings = (NeighborhoodScriptNode)previous;
                ICommand undoEntry = new NodeLogEntry(NodeLogEvent.ScriptChanged, ShaderName, previousSettings.Script);
                ICommand redoEntry = new NodeLogEntry(NodeLogEvent.ScriptChanged, ShaderName, scriptNode.Instance.Script);

                return new CommandPair(command, undoEntry, redoEntry);
            }
            return command;
        }

        #endregion
        #region *** IComputeNode ***
        /// <summary>
        /// Wraps CompileShader with log events: a start event, then exactly one of succeeded or
        /// failed, depending on the result.
        /// </summary>
        public CompileResult Compile(NeighborhoodScriptNode settings, out FormulaException error)
        {
            Dispatcher.Dispatch(new NodeLogEntry(NodeLogEvent.CompileStarted, ShaderName));

            var result = CompileShader(settings, out error);
            if (result == CompileResult.Success)
            {
                Dispatcher.Dispatch(new NodeLogEntry(NodeLogEvent.CompileSucceeded, ShaderName));
                return result;
            }

            Dispatcher.Dispatch(new NodeLogEntry(NodeLogEvent.CompileFailed, ShaderName));
            return result;
        }

        //---------------------------------------------------------------------------
        // IComputeNode
        //---------------------------------------------------------------------------
        public NodeResult SetScript(String shaderName, String script)
        {
            // Commands carry a shader name, and only the one matching this node's ShaderName is
            // acted on.
            if (shaderName == ShaderName)
            {
                // The new script is set on a new settings object built from the instance; the
                // instance's own Script is not assigned here.
                NeighborhoodScriptNode settings = new NeighborhoodScriptNode(scriptNode.Instance);
                settings.Script = script;
                // The compile error is discarded; Handled is returned whether the compile
                // succeeded or not.
                Compile(settings, out var _);
                return NodeResult.Handled;
            }

            return NodeResult.Ignored;
        }

        //---------------------------------------------------------------------------
        // IComputeNode
        //---------------------------------------------------------------------------
        public NodeResult ResetOnCommand(String shaderName)
        {
            if (shaderName == ShaderName)
            {
                ReleaseShader();
                // Unloaded makes the next PrepareExport look the shader up again or recompile it.
                ShaderState = ShaderLoadState.Unloaded;
            }

            return NodeResult.Ignored;
        }

        //---------------------------------------------------------------------------
        // IComputeNode
        //---------------------------------------------------------------------------
        public NodeResult StartRunCommand(String shaderName)
        {
            if (shaderName == ShaderName)
            {
                Dispatcher.Dispatch(new NodeCommand(CommandKind.RefreshNode, (GraphNode)Node));
                // Pending is neither Unloaded nor Loaded, so PrepareExport will not load or
                // compile while the run is pending.
                ShaderState = ShaderLoadState.Pending;
            }

            return NodeResult.Ignored;
        }

        //---------------------------------------------------------------------------
        // IComputeNode
        //---------------------------------------------------------------------------
        public NodeResult CancelRunCommand(String shaderName)
        {
            if (shaderName == ShaderName)
            {
                Dispatcher.Dispatch(new NodeCommand(CommandKind.RefreshNode, (GraphNode)Node));
                // The existing shader is taken again by name, and the reference count is raised to
                // match the reference this node now holds.
                computeShader = ComputeShaders.GetComputeShader(ShaderName);
                ComputeShaders.IncreaseComputeShaderRefCount(ShaderName);
                ShaderState = ShaderLoadState.Loaded;
            }

            return NodeResult.Ignored;
        }
        #endregion

        #region *** Execution ***
        //---------------------------------------------------------------------------
        // Execution
        //---------------------------------------------------------------------------
        public override void PrepareExport()
        {
            IsNeighborhoodEnabled = scriptNode.Instance.UseNeighborhood;
            // An unlimited neighborhood is used only when the output tile fits within MaxGpuCells;
            // otherwise CanApplySubpart and CreateTask take their fallback paths.
            UseUnlimitedNeighborhood = scriptNode.Instance.UnlimitedNeighborhood && FitsOnGpu;
            IsActive = scriptNode.Instance.UseMinMax;
            UseColorMap = HasPrimaryTerrain;

            base.PrepareExport();

            // The shader is needed only when there is at least one input and every input connector
            // is linked.
            if (Node.InputConnectors.Any() && !Node.InputConnectors.Any(IsDisconnected))
            {
                if (ShaderState == ShaderLoadState.Unloaded)
                {
                    // A shader already in the registry, for example one compiled by another run
                    // under the same name, is shared, and this node adds its own reference.
                    if (ComputeShaders.DoesComputeShaderExist(ShaderName))
                    {
                        computeShader = ComputeShaders.GetComputeShader(ShaderName);
                        ComputeShaders.IncreaseComputeShaderRefCount(ShaderName);
                        ShaderState = ShaderLoadState.Loaded;
                    }
                    else if (Compile(scriptNode.Instance, out var _) == CompileResult.Success)
                    {
                        // A fresh shader is taken with the reference its compile made.
                        computeShader = ComputeShaders.GetComputeShader(ShaderName);
                        ShaderState = ShaderLoadState.Loaded;
                    }
                }

                // A missing or failed shader leaves the node waiting (for its script to change)
                // rather than running a task with an invalid handle.
                if (!HandleValidity.IsValid((IGridSubpart)computeShader))
                {
                    Node.State = NodeState.Invalid;
                }
            }
            else
            {
                // With no inputs or with any input unlinked, RefreshRanges also resets the shader,
                // so no handle is kept while the node sits Idle.
                RefreshRanges();

                Node.State = NodeState.Idle;
            }

        }
        
        //---------------------------------------------------------------------------
        // Execution
        //---------------------------------------------------------------------------
        public override Boolean CanApplySubpart(TaskKind kind, GridSubpart subpart)
        {
            // An unlimited neighborhood that does not fit on the GPU is not run as a shader, so
            // readiness only checks whether the subpart is already up to date.
            if (scriptNode.Instance.UnlimitedNeighborhood && !FitsOnGpu)
            {
                return base.IsSubpartUpToDate(kind, subpart);
            }
            else
            {
                return base.CanApplySubpart(kind, subpart);
            }
        }

        //---------------------------------------------------------------------------
        // Execution
        //---------------------------------------------------------------------------
        public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
        {
            if (scriptNode.Instance.UnlimitedNeighborhood && !FitsOnGpu)
            {
                // The same oversized case as in CanApplySubpart combines the input tasks instead
                // of building a GPU task.
                return base.CombineInputTasks(kind, subpart);
            }
            else
            {
                // Ranges and grids are built from the same ascending id lists, so index i in
                // outputRanges and in outputGrids refers to the same connector.
                var outputRanges = OutputIds.Select(GetOutputRange).ToArray();
                var inputGrids = InputIds.Select(GetInputGrid).ToArray();
                var outputGrids = OutputIds.Select(GetOutputGrid).ToArray();
                // Each parameter is read from the connector of its parameter node and passed to
                // the shader as a float, in the same order that CompileShader uses for parameter
                // names.
                var parameters = ParameterNodes.Select(parameterNode => (Single)parameterNode.GetValue<int>(parameterNode.OutputConnectors.First().Id)).ToArray();
                var cellSize = OutputTileInfo.CellSize;
                var useNeighborhood = scriptNode.Instance.UseNeighborhood;
                var unlimitedNeighborhood = scriptNode.Instance.UnlimitedNeighborhood;

                outputGrids.ForEach(grid => GridOperations.GetGridMinValue(grid));
                // Every array is passed with its length, so the shader runner gets the counts of
                // input grids, output grids and parameters directly.
                var task = GridTaskRunner.CreateCustomGpuTask(computeShader, inputGrids, inputGrids.Length, outputGrids, outputRanges, outputGrids.Length, parameters, parameters.Length, subpart, cellSize, useNeighborhood, unlimitedNeighborhood);


                return WrapTask(kind, task);
            }
        }
        #endregion

        #region *** IColorMapProvider ***
        //---------------------------------------------------------------------------
        // IColorMapProvider
        //---------------------------------------------------------------------------
        public override Int32 GetWidth(GridModifierBase modifier)
        {
            // Without a flow output, the width is read from the owner node's GridWidth connector
            // at the modifier's column and clamped to the allowed grid sizes; with a flow output,
            // the default tile's column count is used.
            if (!HasFlowOutput)
            {
                return (Int32)GetClampedValue(OwnerNode, ConnectorId.GridWidth, modifier.Column, MinGridSize, MaxGridSize);
            }
            else
            {
                return NodeDefaults.DefaultTile.Columns;
            }
        }

        //---------------------------------------------------------------------------
        // IColorMapProvider
        //---------------------------------------------------------------------------
        public override Int32 GetHeight(GridModifierBase modifier)
        {
            if (!HasFlowOutput)
            {
                // Mirrors GetWidth: without a flow output, GridHeight is read at the modifier's
                // row and clamped; otherwise the default tile's row count is used.
                return (Int32)GetClampedValue(OwnerNode, ConnectorId.GridHeight, modifier.Row, MinGridSize, MaxGridSize);
            }
            else
            {
                return NodeDefaults.DefaultTile.Rows;
            }
        }

        //---------------------------------------------------------------------------
        // IColorMapProvider
        //---------------------------------------------------------------------------
        public override Single GetScale(GridModifierBase modifier)
        {
            if (!HasFlowOutput)
            {
                // The cell size is read from GridCellSize at the modifier's weight and clamped
                // between MinCellSize and MaxCellSize, unless a flow output forces the default
                // tile's cell size.
                return GetClampedValue(OwnerNode, ConnectorId.GridCellSize, modifier.Weight, MinCellSize, MaxCellSize);
            }
            else
            {
                return NodeDefaults.DefaultTile.CellSize;
            }
        }
        #endregion

        #region *** Properties ***
        //---------------------------------------------------------------------------
        // Properties
        //---------------------------------------------------------------------------
        public ShaderLoadState ShaderState { get; private set; }

        //---------------------------------------------------------------------------
        // Properties
        //---------------------------------------------------------------------------
        public Boolean FitsOnGpu
        {
            get
            {
                var tile = OutputTileInfo;
                // Compares the output tile's cell count with MaxGpuCells; for example, a 4096 by
                // 4096 tile has 16,777,216 cells and fits, while a 10000 by 10000 tile has
                // 100,000,000 and does not.
                return tile.Columns * tile.Rows <= MaxGpuCells;
            }
        }

        //---------------------------------------------------------------------------
        // Properties
        //---------------------------------------------------------------------------
        public Boolean HasFlowOutput
        {
            get
            {
                // True as soon as any output connector is of a flow kind; this choice decides
                // whether the tile comes from the input or from the node's own width, height and
                // cell size.
                return Node.OutputConnectors.Any(connector => ConnectorExtensions.IsFlowKind(connector));
            }
        }
        #endregion
        #region *** Overridden properties ***
        //---------------------------------------------------------------------------
        // Overridden properties
        //---------------------------------------------------------------------------
        public override Boolean HasPrimaryTerrain { get { return HasInputs && FirstInput.KindValue == 0; } }

        //---------------------------------------------------------------------------
        // Overridden properties
        //---------------------------------------------------------------------------
        public override Boolean HasPrimaryMask { get { return HasInputs && FirstInput.KindValue == 1; } }

        //---------------------------------------------------------------------------
        // Overridden properties
        //---------------------------------------------------------------------------
        public override Boolean HasPrimaryColorMap { get { return HasInputs && FirstInput.KindValue == 3; } }

        //---------------------------------------------------------------------------
        // Overridden properties
        //---------------------------------------------------------------------------
        public override Boolean HasPrimaryVectorMap { get { return HasInputs && FirstInput.KindValue == 5; } }

        //---------------------------------------------------------------------------
        // Overridden properties
        //---------------------------------------------------------------------------
        public override GridHandle PrimaryTerrain { get { return GetGrid(ConnectorExtensions.GetConnectorId(FirstInput)); } protected set { SetGrid(ConnectorExtensions.GetConnectorId(FirstInput), value); } }

        //---------------------------------------------------------------------------
        // Overridden properties
        //---------------------------------------------------------------------------
        public override GridHandle PrimaryMask { get { return GetGrid(ConnectorExtensions.GetConnectorId(FirstInput)); } protected set { SetGrid(ConnectorExtensions.GetConnectorId(FirstInput), value); } }

        //---------------------------------------------------------------------------
        // Overridden properties
        //---------------------------------------------------------------------------
        public override GridHandle PrimaryColorMap { get { return GetGrid(ConnectorExtensions.GetConnectorId(FirstInput)); } protected set { SetGrid(ConnectorExtensions.GetConnectorId(FirstInput), value); } }

        //---------------------------------------------------------------------------
        // Overridden properties
        //---------------------------------------------------------------------------
        public override GridHandle PrimaryVectorMap { get { return GetGrid(ConnectorExtensions.GetConnectorId(FirstInput)); } protected set { SetGrid(ConnectorExtensions.GetConnectorId(FirstInput), value); } }

        //---------------------------------------------------------------------------
        // Overridden properties
        //---------------------------------------------------------------------------
        protected override ConnectorId PrimaryOutputConnector { get { return ConnectorExtensions.GetConnectorId(Node.OutputDefinitions.First(connector => ConnectorExtensions.IsFlowKind(connector))); } }

        //---------------------------------------------------------------------------
        // Overridden properties
        //---------------------------------------------------------------------------
        protected override ConnectorId PrimaryInputConnector { get { return ConnectorExtensions.GetConnectorId(FirstInput); } }
        #endregion
        #region *** Tile ***
        //---------------------------------------------------------------------------
        // Tile
        //---------------------------------------------------------------------------
        public override TileInfo OutputTileInfo
        {
            // With a flow output, the tile is taken from the input; when there is no flow output,
            // or the input gives none, a tile is built from the node's own GridWidth, GridHeight
            // and CellSize.
            get
            {
                var tile = HasFlowOutput ? GetInputTile() : null;
                if (tile == null)
                {
                    tile = new TileInfo(GridWidth, GridHeight, CellSize);
                }

                return tile;
            }
        }
        #endregion
        #region *** Readiness ***
        //---------------------------------------------------------------------------
        // Readiness
        //---------------------------------------------------------------------------
        protected override Boolean IsConnectorPresent { get { return HasInputs && IsConnectorLinked(FirstInput); } }
        #endregion

        /// <summary>
        /// Releases the handle and marks the shader Unloaded, so the next PrepareExport decides
        /// again between reusing and compiling.
        /// </summary>
        private void ResetShader()
        {
            ReleaseShader();

            ShaderState = ShaderLoadState.Unloaded;
        }

        /// <summary>
        /// Builds the parser from the names of the linked deposition and parameter nodes and from
        /// one texture per scatter node, all in connector id order, and turns the settings' flags
        /// into parser options.
        /// </summary>
        private CompileResult CompileShader(NeighborhoodScriptNode settings, out FormulaException error)
        {
            var depositionNames = DepositionNodes.Select(depositionNode => ((Shape) depositionNode).Name).ToArray();
            var parameterNames = ParameterNodes.Select(parameterNode => ((Shape) parameterNode).Name).ToArray();
            var textures = ScatterNodes.Select(CreateOutputTexture).ToArray();
            var options = new ParserOptions
            {
                UseDerivedInputs = settings.UseNeighborhood,
                AllowUnusedInputs = settings.UnlimitedNeighborhood,
                EnableRanges = settings.UseMinMax,
            };
            var parser = new NodeScriptParser(depositionNames, parameterNames, textures, options);

            error = null;
            String source;
            try
            {
                // A script error is returned through error as the parser's FormulaException, and
                // no shader is created.
                source = parser.Parse(settings.Script);
            }
            catch (FormulaException formulaException)
            {
                error = formulaException;
                return CompileResult.Failure;
            }

            // Success requires a valid handle from CreateComputeShader under ShaderName with entry
            // point main; otherwise error becomes a ComputeShaderCompileException.
            if (HandleValidity.IsValid((IGridSubpart)ComputeShaders.CreateComputeShader(ShaderName, source, "main")))
            {
                return CompileResult.Success;
            }

            error = new ComputeShaderCompileException();
            return CompileResult.Failure;
        }

        private BoundsKind GetBoundsKind(ActivatedNode<ScatterNode> scatterNode)
        {
            // The bounds kind comes from the kind of the scatter node's first connector; a kind
            // missing from boundsKinds makes the lookup throw KeyNotFoundException.
            var kind = ConnectorExtensions.GetConnectorKind(scatterNode.AllConnectors.First());

            return boundsKinds[kind];
        }

        private void ReleaseShader()
        {
            // A release happens only for a valid handle, so this node gives back at most the one
            // reference it holds, and the field is then reset to the default handle.
            if (HandleValidity.IsValid(computeShader))
            {
                ComputeShaders.ReleaseComputeShader(ShaderName);
                computeShader = default(ComputeShaderHandle);
            }
        }

        private void ApplyLayout()
        {
            var layout = Node.Entry.Layout;
            // Connectors are arranged first so that layout.Size and the regions are current when
            // they are copied onto the shape and the header.
            layout.Arrange(Node.Connectors);
            ((Shape)Node).Size = layout.Size;

            if (Node.Entry.Header != null)
            {
                // The header's top, middle and bottom anchors follow the layout's top, bottom and
                // preview regions, in that order.
                Node.Entry.Header.TopAnchor = layout.TopRegion;
                Node.Entry.Header.MiddleAnchor = layout.BottomRegion;
                Node.Entry.Header.BottomAnchor = layout.PreviewRegion;
            }
        }

        private Boolean HasInputs
        {
            get
            {
                return Node.InputConnectors.Any();
            }
        }
        private ConnectorDefinition FirstInput
        {
            get
            {
                // InputIds is sorted ascending, so this is the flow input with the lowest id; if
                // there is no flow input, First throws.
                return Node.GetConnector<int>((int)InputIds.First());
            }
        }
        private IEnumerable<ConnectorId> InputIds
        {
            get
            {
                // Only grid inputs are the shader's input grids; the parameters come apart.
                return Node.InputConnectors.Where(ConnectorExtensions.IsFlowKind).Select(connector => (ConnectorId)connector.Id).OrderBy(x => x);
            }
        }

        private IEnumerable<ConnectorId> OutputIds
        {
            get
            {
                // Sorted ascending like InputIds, so output grids and output ranges keep a stable
                // order across calls.
                return Node.OutputConnectors.Where(connector => ConnectorExtensions.IsFlowKind(connector)).Select(connector => (ConnectorId)connector.Id).OrderBy(x => x);
            }
        }
        private IEnumerable<ActivatedNode<DepositionNode>> DepositionNodes
        {
            get
            {
                // Only links whose source is an activated deposition node are kept, so the list
                // can be shorter than the number of parameter connectors.
                return Node.ParameterConnectors.OrderBy(connector => connector.Id).Select(GetLinkedNode).OfType<ActivatedNode<DepositionNode>>();
            }
        }
        private IEnumerable<NodeBase> ParameterNodes
        {
            get
            {
                // Only linked nodes whose data is IPreviewable are kept, and CompileShader's names
                // and CreateTask's values both come from this filtered, id-ordered list.
                return Node.ParameterConnectors.OrderBy(connector => connector.Id).Select(GetParameterNode).Where(parameterNode => parameterNode.NodeData is IPreviewable);
            }
        }
        private IEnumerable<ActivatedNode<ScatterNode>> ScatterNodes
        {
            get
            {
                // Each texture connector yields the source of its first link, cast to a scatter
                // node; a connector with no link makes First throw.
                return Node.TextureConnectors.OrderBy(connector => connector.Id).Select(GetScatterNode);
            }
        }

        private String ShaderName
        {
            get
            {
                // The id of the owner node's entry is the key under which the shader is created,
                // looked up, reference-counted and released, and also the name matched against
                // incoming commands.
                return ((ComponentEntryModel) OwnerNode.Entry).Id.ToString();
            }
        }

        private NodeBase OwnerNode
        {
            get
            {
                // The graph node that owns the script settings supplies both the shader name and
                // the grid size connectors.
                return (NodeBase)scriptNode.Instance.GraphNode;
            }
        }

        private Boolean IsDisconnected(ConnectorDefinition connector)
        {
            return !Node.IsConnected<int>(connector.Id);
        }

        private ValueRange GetOutputRange(ConnectorId connectorId)
        {
            // The range is the grid's current minimum and maximum, with 0 as the third value.
            return new ValueRange(GridOperations.GetGridMinValue(GetGrid(connectorId)), GridOperations.GetGridMaxValue(GetGrid(connectorId)), 0f);
        }

        private GridHandle GetInputGrid(ConnectorId connectorId)
        {
            return GetGrid(connectorId);
        }

        private GridHandle GetOutputGrid(ConnectorId connectorId)
        {
            return GetGrid(connectorId);
        }

        private OutputTexture CreateOutputTexture(ActivatedNode<ScatterNode> scatterNode)
        {
            return new OutputTexture(GetBoundsKind(scatterNode), ((Shape) scatterNode).Name);
        }

        private GraphNode GetLinkedNode(ConnectorDefinition connector)
        {
            // Takes the source node of the link on this connector.
            return Node.GetLink<int>(connector.Id).SourceNode;
        }

        private NodeBase GetParameterNode(ConnectorDefinition connector)
        {
            return ConnectorExtensions2.ToNode(Node.GetLink<Int32>(connector.Id));
        }

        private ActivatedNode<ScatterNode> GetScatterNode(ConnectorDefinition connector)
        {
            // Only the first link counts when a texture connector has more than one.
            return (ActivatedNode<ScatterNode>)Node.GetLinks<int>(connector.Id).First().SourceNode;
        }

        private readonly ActivatedNode<NeighborhoodScriptNode> scriptNode;
        /// <summary>
        /// Upper limit on a tile's columns times rows for running an unlimited neighborhood on the
        /// GPU.
        /// </summary>
        private const Int32 MaxGpuCells = 67108864;
        /// <summary>
        /// Holds a registry reference only while ShaderState is Loaded; ReleaseShader gives that
        /// reference back.
        /// </summary>
        private ComputeShaderHandle computeShader;

        /// <summary>
        /// Maps the four connector kinds a scatter node can expose to the bounds kind given to its
        /// output texture.
        /// </summary>
        private Dictionary<ConnectorKind, BoundsKind> boundsKinds = new Dictionary<ConnectorKind, BoundsKind>
        {
            {
                ConnectorKind.Height,
                BoundsKind.Height
            },
            {
                ConnectorKind.Mask,
                BoundsKind.Mask
            },
            {
                ConnectorKind.Color,
                BoundsKind.Color
            },
            {
                ConnectorKind.Vector,
                BoundsKind.Vector
            }
        };
    }
}

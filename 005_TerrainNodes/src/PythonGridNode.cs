/*
 * Wraps a script-driven graph node so the graph can compile and run a Python script over terrain
 * grids. Compilation goes through GridTaskRunner and reports start, success or failure on the
 * message bus. Run commands keyed by node id move CurrentRunState between Idle, Running and
 * Cancelled, and UpdateGridSettings reads that state to decide whether to recompile or mark the
 * node pending. Export builds one native task from the script plus the grids, numbers and file
 * names gathered from linked nodes, while the live path only copies an input grid, or a zero
 * constant, into each grid output. Task callbacks write the script's float and file name outputs
 * back onto the node and then notify downstream listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Graph;
using GridNative;
using Core;
using NodeAssembly.Data.Nodes;
using MoreLinq;

namespace TerrainNodes
{
	public sealed class PythonGridNode : NodeDefaults, IComputeNode, IColorMapProvider
	{
		/// <summary>
		/// Throws InvalidCastException if the node data is not a GridModifierBase; GridWidth,
		/// GridHeight and CellSize all read through this cast.
		/// </summary>
		protected GridModifierBase GridModifier
		{
			get
			{
				return (GridModifierBase)this.Node.NodeData;
			}
		}

		/// <summary>
		/// These four limits are refreshed by UpdateBounds at construction and on each
		/// Bounds.Changed event, and are passed as the range arguments to ResolveConnectorValue in
		/// GetWidth, GetHeight and GetScale.
		/// </summary>
		protected int MinGridWidth { get; private set; }

		protected int MinGridHeight { get; private set; }

		protected float MinCellSize { get; private set; }

		protected float MaxCellSize { get; private set; }

		public PythonGridNode(NodeBase node, NodeCallback callback) : base(node, callback)
		{
			// The cast throws if the node is not an ActivatedNode<ScriptNode>, so construction
			// fails for any other node type.
			this.scriptNode = (ActivatedNode<ScriptNode>)node;
			this.UpdateBounds();
			// Dispose removes this handler; without that, the service's event would keep this node
			// reachable after disposal.
			this.Bounds.Changed += this.UpdateBounds;
			this.CachesResult = false;
		}

		public override void Dispose()
		{
			// Unsubscribe before base disposal so no bounds change can reach a half-disposed node.
			this.Bounds.Changed -= this.UpdateBounds;
			base.Dispose();
		}

		public override void ResetResults()
		{
			base.ResetResults();
			// Returning to Idle makes the next UpdateGridSettings recompile the script instead of
			// only marking the node pending.
			this.CurrentRunState = RunState.Idle;
		}

		public override void ClearGridContent()
		{
			base.ClearGridContent();
			this.CurrentRunState = RunState.Idle;
		}

		private string NodeId
		{
			get
			{
				// This id is what SetScript and the run commands compare their nodeId argument
				// against.
				return ((ComponentEntryModel)this.ScriptHostNode.Entry).Id.ToString();
			}
		}

		private NodeBase ScriptHostNode
		{
			get
			{
				return (NodeBase)this.scriptNode.Instance.HostNode;
			}
		}

		private bool HasGridInput
		{
			get
			{
				// Only connected inputs count here, while HasGridOutput looks at every output
				// connector, linked or not.
				return this.Node.ConnectedInputs.Any((ConnectorDefinition connector) => ConnectorExtensions.IsFlowKind(connector));
			}
		}

		private bool HasGridOutput
		{
			get
			{
				return this.Node.OutputConnectors.Any((ConnectorDefinition connector) => ConnectorExtensions.IsFlowKind(connector));
			}
		}

		private IEnumerable<NodeBase> GridInputNodes
		{
			get
			{
				// Only the first output connector of each input node is inspected; First throws if
				// that node has no output connectors.
				return this.InputNodes.Where((NodeBase inputNode) => ConnectorExtensions.IsFlowKind(inputNode.OutputConnectors.First<ConnectorDefinition>()));
			}
		}

		private IEnumerable<NodeBase> ConstantInputNodes
		{
			get
			{
				return this.InputNodes.Where((NodeBase inputNode) => ConnectorExtensions.GetConnectorKind(inputNode.OutputConnectors.First<ConnectorDefinition>()) == ConnectorKind.FileName);
			}
		}

		private IEnumerable<NodeBase> InputNodes
		{
			get
			{
				// Linked nodes of any other type are dropped here, so GridInputNodes and
				// ConstantInputNodes never see them.
				return this.Node.IncomingLinks.Select((ConnectorLink link) => link.OtherNode).OfType<ActivatedNode<DepositionNode>>();
			}
		}

		private IEnumerable<NodeBase> CustomInputNodes
		{
			get
			{
				// Unlike InputNodes, this takes every incoming link regardless of node type and
				// keeps those whose model implements IPreviewable.
				return from inputNode in this.Node.IncomingLinks.Select((ConnectorLink link) => ConnectorExtensions2.ToNode(link))
				where inputNode.Model is IPreviewable
				select inputNode;
			}
		}

		private IEnumerable<NodeBase> CopyOutputNodes
		{
			get
			{
				return this.OutputNodes.Where((NodeBase outputNode) => ConnectorExtensions.IsFlowKind(outputNode.InputConnectors.First<ConnectorDefinition>()));
			}
		}

		private IEnumerable<NodeBase> FloatOutputNodes
		{
			get
			{
				return from outputNode in this.OutputNodes
				where ConnectorExtensions.GetConnectorKind(outputNode.InputConnectors.First<ConnectorDefinition>()) == ConnectorKind.Float
				select outputNode;
			}
		}

		private IEnumerable<NodeBase> FileNameOutputNodes
		{
			get
			{
				return from outputNode in this.OutputNodes
				where ConnectorExtensions.GetConnectorKind(outputNode.InputConnectors.First<ConnectorDefinition>()) == ConnectorKind.FileName
				select outputNode;
			}
		}

		private IEnumerable<NodeBase> OutputNodes
		{
			get
			{
				return this.Node.OutgoingLinks.Select((ConnectorLink link) => link.OtherNode).OfType<ActivatedNode<ScatterNode>>();
			}
		}

		private IMessageBus MessageBus
		{
			get
			{
				// Services are looked up on every access rather than cached, so each call sees
				// whatever the locator currently returns.
				return ServiceLocator.Get<IMessageBus>();
			}
		}

		private IBounds Bounds
		{
			get
			{
				return ServiceLocator.Get<IBounds>();
			}
		}

		private PythonTaskService PythonService
		{
			get
			{
				return ServiceLocator.Get<PythonTaskService>();
			}
		}

		public RunState CurrentRunState
		{
			get
			{
				return this.runState;
			}
			private set
			{
				this.runState = value;
			}
		}

		public event Action<LabelInfo> ErrorRaised;

		public void SetGridWidth(int width)
		{
			this.scriptNode.Instance.Column = width;
		}

		public override IDescribedCommand CreateParameterCommand(IGraphNode node, bool allowToggle = true)
		{
			// With toggling disallowed, the base command is paired with two ScriptChanged log
			// entries, the first carrying the incoming script and the second the current one.
			if (!allowToggle)
			{
				IDescribedCommand command = base.CreateParameterCommand(node, allowToggle);
				ICommand newScriptMessage = new NodeLogEntry(NodeLogEvent.ScriptChanged, this.NodeId, ((ScriptNode)node).Script);
				ICommand oldScriptMessage = new NodeLogEntry(NodeLogEvent.ScriptChanged, this.NodeId, this.scriptNode.Instance.Script);
				return new CommandPair(command, newScriptMessage, oldScriptMessage);
			}
			ScriptNode target = (ScriptNode)node;
			// When column, row and weight all match the current instance, a toggle command is
			// returned instead of the base parameter command.
			if (target.Column == this.scriptNode.Instance.Column && target.Row == this.scriptNode.Instance.Row && target.Weight == this.scriptNode.Instance.Weight)
			{
				return new NodeToggle(this.scriptNode, this.scriptNode.Instance, node);
			}
			return base.CreateParameterCommand(node, allowToggle);
		}

		public NodeResult SetScript(string nodeId, string script)
		{
			// A copy is compiled so the live instance's script is untouched; the compile result
			// and label are discarded and Handled is returned even when compilation fails.
			if (nodeId == this.NodeId)
			{
				ScriptNode copy = new ScriptNode(this.scriptNode.Instance);
				copy.Script = script;
				LabelInfo label;
				this.CompileScript(copy, out label);
				return NodeResult.Handled;
			}
			return NodeResult.NotHandled;
		}

		public override void Refresh()
		{
			this.SyncLayout();
		}

		public override void UpdateGridSettings()
		{
			base.UpdateGridSettings();
			// If any output connector lacks a value, outputs are cleared and the node waits as
			// pending; compilation and output resets are skipped.
			if (this.Node.OutputConnectors.Any(this.IsOutputMissing))
			{
				this.ClearOutputs();
				this.Node.State = NodeState.Pending;
				return;
			}
			// Idle recompiles, Running only marks the node pending, and Cancelled does neither.
			switch (this.CurrentRunState)
			{
			case RunState.Idle:
			{
				LabelInfo label;
				this.CompileScript(this.scriptNode.Instance, out label);
				break;
			}
			case RunState.Running:
				this.Node.State = NodeState.Pending;
				break;
			}
			// MoreLinq's ForEach passes an index as well; both reset methods ignore it.
			this.FloatOutputNodes.ForEach(new Action<NodeBase, int>(this.ResetFloatOutput));
			this.FileNameOutputNodes.ForEach(new Action<NodeBase, int>(this.ResetFileNameOutput));
		}

		public CompileResult CompileScript(ScriptNode script, out LabelInfo label)
		{
			// The Python service is initialized lazily on the first compile.
			if (!this.PythonService.IsInitialized)
			{
				this.PythonService.Initialize();
			}
			this.MessageBus.Publish(new NodeLogEntry(NodeLogEvent.CompileStarted, this.NodeId));
			string text = GridTaskRunner.CompilePythonScript(script.Script);
			// An empty error string means success; any other text becomes the label, anchored at
			// position 0, 0.
			if (text == "")
			{
				this.MessageBus.Publish(new NodeLogEntry(NodeLogEvent.CompileSucceeded, this.NodeId));
				label = null;
				return CompileResult.Success;
			}
			this.MessageBus.Publish(new NodeLogEntry(NodeLogEvent.CompileFailed, this.NodeId));
			label = new LabelInfo(text, 0, 0);
			return CompileResult.Failed;
		}

		public NodeResult ResetOnCommand(string nodeId)
		{
			if (nodeId == this.NodeId)
			{
				this.CurrentRunState = RunState.Idle;
			}
			return NodeResult.NotHandled;
		}

		/// <summary>
		/// Order matters: the node is marked pending and invalidated before the state becomes
		/// Running. NotHandled is returned in every case.
		/// </summary>
		public NodeResult StartRunCommand(string nodeId)
		{
			if (nodeId == this.NodeId)
			{
				this.Node.State = NodeState.Pending;
				this.MessageBus.Publish(new NodeCommand(CommandKind.Invalidate, (GraphNode)this.Node));
				this.CurrentRunState = RunState.Running;
			}
			return NodeResult.NotHandled;
		}

		public NodeResult CancelRunCommand(string nodeId)
		{
			if (nodeId == this.NodeId)
			{
				this.MessageBus.Publish(new NodeCommand(CommandKind.Invalidate, (GraphNode)this.Node));
				this.CurrentRunState = RunState.Cancelled;
				// Cancelled, the node waits (its running task is given up) until it is run again.
				this.Node.State = NodeState.Invalid;
			}
			return NodeResult.NotHandled;
		}

		public override bool CanRunExport()
		{
			// Export is refused outright when the Python service is unavailable, before any input
			// grid is read.
			if (!this.PythonService.IsAvailable)
			{
				return false;
			}
			GridHandle[] array = (from inputNode in this.GridInputNodes
			select (GridHandle)inputNode.GetValue<int>(inputNode.OutputConnectors.First<ConnectorDefinition>().Id)).ToArray<GridHandle>();
			return GridTaskRunner.CanStartPythonTask(array, array.Length);
		}

		public override ITask CreateExportTask()
		{
			// Each values array and its names array come from separate enumerations of the same
			// query, so they line up by index only while the link order stays the same between
			// them.
			string script = this.scriptNode.Instance.Script;
			GridHandle[] copyGrids = (from outputNode in this.CopyOutputNodes
			select (GridHandle)outputNode.GetValue<int>(outputNode.InputConnectors.First<ConnectorDefinition>().Id)).ToArray<GridHandle>();
			string[] copyNames = (from outputNode in this.CopyOutputNodes
			select ((Shape)outputNode).Name).ToArray<string>();
			GridHandle[] inputGrids = (from inputNode in this.GridInputNodes
			select (GridHandle)inputNode.GetValue<int>(inputNode.OutputConnectors.First<ConnectorDefinition>().Id)).ToArray<GridHandle>();
			string[] inputNames = (from inputNode in this.GridInputNodes
			select ((Shape)inputNode).Name).ToArray<string>();
			string[] floatOutputNames = (from outputNode in this.FloatOutputNodes
			select ((Shape)outputNode).Name).ToArray<string>();
			float[] customValues = (from inputNode in this.CustomInputNodes
			select (float)inputNode.GetValue<int>(inputNode.OutputConnectors.First<ConnectorDefinition>().Id)).ToArray<float>();
			string[] customNames = (from inputNode in this.CustomInputNodes
			select ((Shape)inputNode).Name).ToArray<string>();
			string[] fileOutputNames = (from outputNode in this.FileNameOutputNodes
			select ((Shape)outputNode).Name).ToArray<string>();
			string[] constantValues = (from inputNode in this.ConstantInputNodes
			select (string)inputNode.GetValue<int>(inputNode.OutputConnectors.First<ConnectorDefinition>().Id)).ToArray<string>();
			string[] constantNames = (from inputNode in this.ConstantInputNodes
			select ((Shape)inputNode).Name).ToArray<string>();
			// Every array is passed with its own length, so an empty query yields an empty array
			// and a count of zero.
			FullLoadTask task = new FullLoadTask(GridTaskRunner.CreateCustomPythonTask(script, copyGrids, copyNames, copyGrids.Length, inputGrids, inputNames, inputGrids.Length, floatOutputNames, floatOutputNames.Length, customValues, customNames, customValues.Length, fileOutputNames, fileOutputNames.Length, constantValues, constantNames, constantValues.Length));
			// These handlers track the run with the Python service, apply outputs on completion
			// and report failures through ErrorRaised.
			task.Started += this.OnTaskStarted;
			task.Completed += this.OnTaskCompleted;
			task.Cancelled += this.OnTaskAborted;
			return task;
		}

		public override bool CanRunLive()
		{
			List<GridHandle> list = new List<GridHandle>();
			// Each grid output is matched to an input of the same connector kind; outputs with no
			// matching input add nothing to the checked list.
			foreach (NodeBase outputNode in this.CopyOutputNodes)
			{
				ConnectorKind kind = ConnectorExtensions.GetConnectorKind(outputNode.InputConnectors.First<ConnectorDefinition>());
				GridHandle grid;
				if (this.TryGetInputGrid(kind, out grid))
				{
					list.Add(grid);
				}
			}
			return GridTaskRunner.CanStartPythonTask(list.ToArray(), list.Count);
		}

		public override ITask CreateLiveTask()
		{
			List<ITask> list = new List<ITask>();
			foreach (NodeBase outputNode in this.CopyOutputNodes)
			{
				GridHandle target = (GridHandle)outputNode.GetValue<int>(outputNode.InputConnectors.First<ConnectorDefinition>().Id);
				ConnectorKind kind = ConnectorExtensions.GetConnectorKind(outputNode.InputConnectors.First<ConnectorDefinition>());
				GridTask item;
				GridHandle source;
				// A matching input grid is copied into the output; otherwise the output is filled
				// with the constant 0.
				if (this.TryGetInputGrid(kind, out source))
				{
					item = GridTaskRunner.CreateCopyGridTaskForPython(target, source);
				}
				else
				{
					item = GridTaskRunner.CreateConstantGridTaskForPython(target, 0f);
				}
				list.Add(new FullLoadTask(item));
			}
			// All per-output copies run as one batch, whose completion marks the node changed
			// once.
			CombinedInputTask batch = new CombinedInputTask(list);
			batch.Started += this.OnBatchStarted;
			batch.Completed += this.OnBatchCompleted;
			batch.Cancelled += this.OnBatchAborted;
			return batch;
		}

		public override void ReportProgress(ITask task, TimeSpan elapsed)
		{
			base.ReportProgress(task, elapsed);
			// Only FullLoadTask progress is reported; a CombinedInputTask gets just the base
			// behaviour.
			FullLoadTask loadTask = task as FullLoadTask;
			if (loadTask != null)
			{
				float progress = GridTaskRunner.GetPythonTaskProgress(loadTask.Task);
				TimeSpan delay = TimeSpan.FromMilliseconds(50.0);
				// A script still at 0 after 50 ms shows an indeterminate 0 of 100 estimate rather
				// than a frozen bar.
				if (progress == 0f && elapsed >= delay)
				{
					this.Node.Estimate = new GraphNode.CostEstimate
					{
						Progress = 0f,
						Total = 100f,
						IsIndeterminate = true
					};
					this.MessageBus.Publish(new NodeCommand(CommandKind.ProgressChanged, (GraphNode)this.Node));
					return;
				}
				bool wasIndeterminate = this.Node.Estimate.IsIndeterminate;
				float current = progress;
				// Updates are throttled to moves of at least one point: with the estimate at 12.0,
				// a reading of 12.6 is skipped and 13.0 is published. Leaving the indeterminate
				// state always publishes.
				if (Math.Abs(current - this.Node.Estimate.Progress) >= 1f || wasIndeterminate)
				{
					this.Node.Estimate = new GraphNode.CostEstimate
					{
						Progress = progress,
						Total = 100f,
						IsIndeterminate = false
					};
					this.MessageBus.Publish(new NodeCommand(CommandKind.ProgressChanged, (GraphNode)this.Node));
				}
			}
		}

		public int GetWidth(GridModifierBase modifier)
		{
			// Without a custom grid the default tile size is used and the modifier is ignored.
			if (!this.UsesCustomGrid)
			{
				return PythonGridNode.DefaultTile.Columns;
			}
			return (int)this.ResolveConnectorValue(this.ScriptHostNode, ConnectorId.GridWidth, modifier.Column, this.MinGridWidth, this.MinGridHeight);
		}

		public int GetHeight(GridModifierBase modifier)
		{
			if (!this.UsesCustomGrid)
			{
				return PythonGridNode.DefaultTile.Rows;
			}
			return (int)this.ResolveConnectorValue(this.ScriptHostNode, ConnectorId.GridHeight, modifier.Row, this.MinGridWidth, this.MinGridHeight);
		}

		public float GetScale(GridModifierBase modifier)
		{
			if (!this.UsesCustomGrid)
			{
				return PythonGridNode.DefaultTile.CellSize;
			}
			return this.ResolveConnectorValue(this.ScriptHostNode, ConnectorId.GridCellSize, modifier.Weight, this.MinCellSize, this.MaxCellSize);
		}

		public bool UsesCustomGrid
		{
			get
			{
				// A custom grid applies only when the node has a grid output and no connected grid
				// input to inherit a tile from.
				return this.HasGridOutput && !this.HasGridInput;
			}
		}

		public override TileInfo OutputTileInfo
		{
			get
			{
				// The input tile is preferred; if there is no grid input or it yields null, a tile
				// is built from the modifier-derived size.
				TileInfo tile = this.HasGridInput ? this.GetInputTile() : null;
				if (tile == null)
				{
					tile = new TileInfo(this.GridWidth, this.GridHeight, this.CellSize);
				}
				return tile;
			}
		}

		public int GridWidth
		{
			get
			{
				return this.GetWidth(this.GridModifier);
			}
		}

		public int GridHeight
		{
			get
			{
				return this.GetHeight(this.GridModifier);
			}
		}

		public float CellSize
		{
			get
			{
				return this.GetScale(this.GridModifier);
			}
		}

		private void OnTaskStarted(ITask task)
		{
			FullLoadTask loadTask = (FullLoadTask)task;
			this.PythonService.TaskStarted(loadTask, this.Node);
			// The error flag is cleared at each start so it reflects only the latest run.
			this.hasError = false;
		}

		private void OnTaskCompleted(ITask task)
		{
			FullLoadTask loadTask = (FullLoadTask)task;
			// The service is told the task finished before success is checked, so failed runs are
			// released too.
			this.PythonService.TaskFinished(loadTask, this.Node);
			this.hasError = !GridTaskRunner.IsPythonTaskSuccessful(loadTask.Task);
			// On failure the node is invalidated, the state is set to Running and the script's
			// error text is raised; outputs are left unchanged.
			if (this.hasError)
			{
				this.MessageBus.Publish(new NodeCommand(CommandKind.Invalidate, (GraphNode)this.Node));
				this.CurrentRunState = RunState.Running;
				string pythonTaskError = GridTaskRunner.GetPythonTaskError(loadTask.Task);
				Action<LabelInfo> handler = this.ErrorRaised;
				if (handler != null)
				{
					handler(new LabelInfo(pythonTaskError, 0, 0));
				}
				return;
			}
			// Float and file name outputs are applied before NotifyOutputsChanged so listeners see
			// the new values.
			this.Node.State = NodeState.Changed;
			this.ApplyFloatOutputs(loadTask.Task);
			this.ApplyFileNameOutputs(loadTask.Task);
			this.NotifyOutputsChanged();
		}

		private void ApplyFloatOutputs(GridTask task)
		{
			// The array is sized to the current count of float outputs, and ForEach's index maps
			// each output node to its slot in the same query order.
			float[] values = new float[this.FloatOutputNodes.Count<NodeBase>()];
			GridTaskRunner.GetPythonTaskOutputFloatValues(task, values, values.Length);
			this.FloatOutputNodes.ForEach(delegate (NodeBase outputNode, int index)
			{
				// The value is stored on this node under the connector id of the output node's
				// first incoming link.
				int key = outputNode.IncomingLinks.First<ConnectorLink>().ConnectorId;
				this.Node.SetValue<int>(key, values[index]);
			});
		}

		private void ApplyFileNameOutputs(GridTask task)
		{
			// Same scheme as ApplyFloatOutputs, with strings filled by the native task.
			string[] values = new string[this.FileNameOutputNodes.Count<NodeBase>()];
			GridTaskRunner.GetPythonTaskOutputFileNameValues(task, values, values.Length);
			this.FileNameOutputNodes.ForEach(delegate (NodeBase outputNode, int index)
			{
				int key = outputNode.IncomingLinks.First<ConnectorLink>().ConnectorId;
				this.Node.SetValue<int>(key, values[index]);
			});
		}

		private void OnTaskAborted(ITask task)
		{
			FullLoadTask loadTask = (FullLoadTask)task;
			// An aborted task only releases its service slot; run state and node state are left as
			// they are.
			this.PythonService.TaskFinished(loadTask, this.Node);
		}

		private void OnBatchStarted(ITask task)
		{
		}

		private void OnBatchCompleted(ITask task)
		{
			// A finished live batch marks the node changed and notifies listeners, with no success
			// check.
			this.Node.State = NodeState.Changed;
			this.NotifyOutputsChanged();
		}

		private void OnBatchAborted(ITask task)
		{
		}

		private void NotifyOutputsChanged()
		{
			foreach (ConnectorDefinition connector in this.Node.OutputConnectors)
			{
				// Grid outputs publish an update with the same handle as old and new value; other
				// outputs invalidate each directly linked downstream node.
				if (ConnectorExtensions.IsFlowKind(connector))
				{
					GridHandle grid = (GridHandle)this.Node.GetValue<int>(connector.Id);
					this.MessageBus.Publish(new ConnectorCommand(ConnectionChangeKind.Updated, this.Node, grid, grid));
				}
				else
				{
					foreach (GraphNode downstreamNode in from link in this.Node.GetLinks<int>(connector.Id)
					select link.OtherNode)
					{
						this.MessageBus.Publish(new NodeCommand(CommandKind.Invalidate, downstreamNode));
					}
				}
			}
		}

		private bool TryGetInputGrid(ConnectorKind kind, out GridHandle grid)
		{
			// The lowest-id input connector of the requested kind is chosen: with flow inputs 3
			// and 1, connector 1 is used. It succeeds whenever such a connector exists, whatever
			// value it holds.
			ConnectorDefinition connector = this.Node.InputConnectors.OrderBy((ConnectorDefinition input) => input.Id).FirstOrDefault((ConnectorDefinition input) => ConnectorExtensions.GetConnectorKind(input) == kind);
			if (connector != null)
			{
				grid = (GridHandle)this.Node.GetValue<int>(connector.Id);
				return true;
			}
			grid = default(GridHandle);
			return false;
		}

		private void UpdateBounds()
		{
			// MinGridHeight receives Bounds.MaxGridSize, and GetWidth and GetHeight pass
			// MinGridWidth and MinGridHeight as their two limits.
			this.MinGridWidth = this.Bounds.MinGridSize;
			this.MinGridHeight = this.Bounds.MaxGridSize;
			this.MinCellSize = this.Bounds.MinCellSize;
			this.MaxCellSize = this.Bounds.MaxCellSize;
		}

		private void SyncLayout()
		{
			// Connectors are arranged first, because the node size and header anchors are read
			// from the layout that arrangement produces.
			IConnectorLayout layout = this.Node.Entry.Layout;
			layout.Arrange(this.Node.Connectors);
			((Shape)this.Node).Size = layout.Size;
			// Header anchors are only set when a header exists, so nodes without one keep just the
			// size update.
			if (this.Node.Entry.Header != null)
			{
				this.Node.Entry.Header.TopAnchor = layout.TopRegion;
				this.Node.Entry.Header.MiddleAnchor = layout.BottomRegion;
				this.Node.Entry.Header.BottomAnchor = layout.PreviewRegion;
			}
		}

		private bool IsOutputMissing(ConnectorDefinition connector)
		{
			// An output counts as missing when the node holds no value under its connector id.
			return !this.Node.HasValue<int>(connector.Id);
		}

		private void ResetFloatOutput(NodeBase outputNode, int index)
		{
			int key = outputNode.IncomingLinks.First<ConnectorLink>().ConnectorId;
			// A float output resets to 0 when it has no value or when the node does not preserve
			// outputs; otherwise the last run's value is kept.
			if (this.Node.GetValue<int>(key) == null || !this.Node.PreserveOutputs)
			{
				this.Node.SetValue<int>(key, 0f);
			}
		}

		private void ResetFileNameOutput(NodeBase outputNode, int index)
		{
			int key = outputNode.IncomingLinks.First<ConnectorLink>().ConnectorId;
			if (this.Node.GetValue<int>(key) == null || !this.Node.PreserveOutputs)
			{
				// File name outputs follow the same rule, resetting to an empty string.
				this.Node.SetValue<int>(key, "");
			}
		}

		private RunState runState;

		private readonly ActivatedNode<ScriptNode> scriptNode;

		/// <summary>
		/// Set false when a task starts and true when a completed task reports failure.
		/// </summary>
		private bool hasError;
	}
}

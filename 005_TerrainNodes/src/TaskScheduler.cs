/*
 * Drives background computation of graph nodes through the expiry registry. HasExpiredEntries maps
 * to HasWorkToDo and RemoveExpired maps to DoWork. When a command marks node states stale,
 * HasWorkToDo refreshes them once before anything else. Each DoWork call finalizes at most one
 * finished task and starts at most one new one, and only while fewer than four tasks run. The node
 * to run is picked by priority: selected, then required, then paused. ResolveTarget then walks
 * upstream, so the task that starts may belong to an input node that must be computed first. When
 * no work remains, grid memory is reclaimed at most once per second.
 */
using NodeAssembly.Data.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using GridNative;
using Core;
using Graph;
using MoreLinq;
namespace TerrainNodes
{
	public sealed class TaskScheduler : IDisposable, IExpiring
	{
		/// <summary>
		/// Raised just before a task starts. Kind and subpart are default values when the task has
		/// no subpart target.
		/// </summary>
		public Action<ITask, NodeBase, TaskKind, GridSubpart> TaskStarted;

		/// <summary>
		/// Raised once the task is started and already listed in runningTasks.
		/// </summary>
		public Action<ITask> TaskAdded;

		private readonly GraphContainer graph;

		private readonly IGraphEditor editor;

		private readonly GeometryReclaimer reclaimer;

		private bool enabled = true;

		/// <summary>
		/// Set to false by any invalidating command and back to true after RefreshNodeStates. While
		/// it is false, DoWork starts nothing and RunNewTask defers.
		/// </summary>
		private bool statesRefreshed;

		/// <summary>
		/// idle and idleSince throttle reclaiming while there is nothing to do. The first idle call
		/// only records the time. Later idle calls reclaim once reclaimInterval has passed and then
		/// restart the clock.
		/// </summary>
		private bool idle;

		private DateTime idleSince;

		private const int MaxRunningTasks = 4;

		/// <summary>
		/// Every entry owns its task and, when present, its subpart. Both are released through
		/// RunningTask.Dispose.
		/// </summary>
		protected List<RunningTask> runningTasks = new List<RunningTask>();

		private readonly TimeSpan reclaimInterval = new TimeSpan(0, 0, 1);

		/// <summary>
		/// Nodes whose finished task left them without a result (a file name node without a name, a
		/// formula with an error) and the nodes that would take theirs: they wait for the next refresh
		/// of the node states instead of being computed again at once, so the other nodes go on.
		/// </summary>
		private readonly HashSet<GraphNode> stalled = new HashSet<GraphNode>();

		/// <summary>
		/// Both counters serve only BusyWait, which needs finer timing than DateTime gives.
		/// </summary>
		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceCounter(out long counter);

		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(out long frequency);

		public TaskScheduler(GraphContainer graphContainer, IGraphEditor graphEditor)
		{
			this.graph = graphContainer;
			this.editor = graphEditor;
			this.statesRefreshed = false;
			// Dispose removes this handler and the registry entry again and cancels all tasks.
			ServiceLocator.Get<IMessageBus>().CommandPublished += this.OnCommand;
			ServiceLocator.Get<IExpiryRegistry>().Register(this);
			this.reclaimer = new GeometryReclaimer(graphContainer, graphEditor);
			this.idle = false;
		}

		public void Dispose()
		{
			ServiceLocator.Get<IMessageBus>().CommandPublished -= this.OnCommand;
			this.CancelAll();
			ServiceLocator.Get<IExpiryRegistry>().Unregister(this);
		}

		/// <summary>
		/// Returns true while tasks run or a candidate node exists. Otherwise it updates the idle
		/// state and returns false. For example: the first idle call at 0 s sets idleSince to 0. A
		/// call at 0.4 s does nothing. A call at 1.2 s reclaims memory and sets idleSince to 1.2.
		/// </summary>
		public bool HasWorkToDo()
		{
			if (!this.Enabled)
			{
				return false;
			}
			using (new OperationScope("IsThereWorkToDo"))
			{
				if (!this.statesRefreshed)
				{
					// Cancelling before the refresh drops tasks whose nodes already read Outdated
					// or UpToDate. Only then are states recomputed.
					this.CancelStaleTasks();
					this.RefreshNodeStates();
					this.statesRefreshed = true;
				}
				if (this.runningTasks.Count > 0)
				{
					this.idle = false;
					return true;
				}
				if (this.FindNextNode() != null)
				{
					this.idle = false;
					return true;
				}
				if (this.idle)
				{
					if (DateTime.Now - this.idleSince >= this.reclaimInterval)
					{
						this.reclaimer.ReclaimAll();
						this.idleSince = DateTime.Now;
					}
				}
				else
				{
					this.idle = true;
					this.idleSince = DateTime.Now;
				}
				return false;
			}
		}

		bool IExpiring.HasExpiredEntries() => this.HasWorkToDo();

		void IExpiring.RemoveExpired() => this.DoWork();

		/// <summary>
		/// A call does nothing new until HasWorkToDo has refreshed the states.
		/// </summary>
		public void DoWork()
		{
			using (new OperationScope("DoWork"))
			{
				this.ManageRunningTasks();
				if (this.statesRefreshed)
				{
					if (this.runningTasks.Count < MaxRunningTasks)
					{
						TaskResult result;
						using (new OperationScope("RunNewTask"))
						{
							result = this.RunNewTask();
						}
						// Deferred means a node was found but could not run yet. The spin waits
						// 2E-05 s, that is 20 microseconds, before the next call.
						if (result == TaskResult.Deferred)
						{
							using (new OperationScope("Wait"))
							{
								this.BusyWait(2E-05f);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Disposing each entry also deletes the subpart it owns.
		/// </summary>
		public void CancelAll()
		{
			foreach (RunningTask runningTask in this.runningTasks)
			{
				runningTask.Task.Cancel();
				runningTask.Dispose();
			}
			this.runningTasks.Clear();
		}

		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = value;
			}
		}

		protected void ManageRunningTasks()
		{
			using (new OperationScope("ManageRunningTasks"))
			{
				this.CancelStaleTasks();
				this.runningTasks.ForEach(new Action<RunningTask>(this.ReportProgress));
				// Only the first completed task is handled here. Any others wait for later calls.
				int index = this.runningTasks.FindIndex((RunningTask runningTask) => runningTask.Task.IsComplete());
				if (index != -1)
				{
					RunningTask finishedTask = this.runningTasks[index];
					using (new OperationScope("Finalize"))
					{
						this.FinalizeTask(finishedTask);
					}
					// Finish may leave the node in any state. If it is neither Pending nor
					// Changed, the node is parked in stalled until the next refresh clears that
					// set.
					if (finishedTask.Node.State != NodeState.Pending && finishedTask.Node.State != NodeState.Changed)
					{
						this.stalled.Add(finishedTask.Node);
					}
					// Every output link of the finished node is followed so that downstream nodes
					// learn of the new result.
					finishedTask.Node.OutputLinks.ForEach(new Action<ConnectorLink>(this.InvalidateDownstream));
					using (new OperationScope("DisposeTask"))
					{
						finishedTask.Dispose();
					}
					this.runningTasks.RemoveAt(index);
				}
			}
		}

		private void InvalidateDownstream(ConnectorLink link)
		{
			// PropagateChange returns the further links that the change reaches, or null to stop.
			// The recursion follows these links depth-first.
			IEnumerable<ConnectorLink> input = this.GetExecution(link.Node).PropagateChange(ConnectorExtensions2.ToConnectorId(link));
			if (input != null)
			{
				input.ForEach(new Action<ConnectorLink>(this.InvalidateDownstream));
			}
		}

		private void OnCommand(ICommand command)
		{
			// Any invalidating command forces a state refresh. Removing one or more nodes also
			// cancels the tasks running for them.
			if (command is NodeCommand)
			{
				if (this.IsInvalidatingCommand((NodeCommand)command))
				{
					this.statesRefreshed = false;
				}
				NodeCommand nodeCommand = (NodeCommand)command;
				switch (nodeCommand.Kind)
				{
				case CommandKind.NodeRemoved:
					this.CancelTasksOf(nodeCommand.Node);
					return;
				case CommandKind.NodesRemoved:
					nodeCommand.Nodes.ForEach(new Action<GraphNode>(this.OnNodeRemoved));
					break;
				default:
					return;
				}
			}
		}

		private bool IsInvalidatingCommand(NodeCommand nodeCommand)
		{
			return nodeCommand.Kind == CommandKind.UndoPerformed || nodeCommand.Kind == CommandKind.RedoPerformed || nodeCommand.Kind == CommandKind.GraphLoaded || nodeCommand.Kind == CommandKind.GraphCleared || nodeCommand.Kind == CommandKind.SettingsChanged || nodeCommand.Kind == CommandKind.ResolutionChanged || nodeCommand.Kind == CommandKind.NodeToggled || nodeCommand.Kind == CommandKind.Refresh || nodeCommand.Kind == CommandKind.RefreshMany || nodeCommand.Kind == CommandKind.ParameterChanged || nodeCommand.Kind == CommandKind.SettingsChanged || nodeCommand.Kind == CommandKind.ResolutionChanged || nodeCommand.Kind == CommandKind.NodeAdded || nodeCommand.Kind == CommandKind.NodeRenamed || nodeCommand.Kind == CommandKind.NodeRemoved || nodeCommand.Kind == CommandKind.LinksChanged || nodeCommand.Kind == CommandKind.NodeReplaced || nodeCommand.Kind == CommandKind.NodesRemoved || nodeCommand.Kind == CommandKind.NodesReplaced || nodeCommand.Kind == CommandKind.NodesAdded || nodeCommand.Kind == CommandKind.NodesPasted || nodeCommand.Kind == CommandKind.NodesStateChanged || nodeCommand.Kind == CommandKind.LinkRemoved || nodeCommand.Kind == CommandKind.LinkAdded || nodeCommand.Kind == CommandKind.ClearCache;
		}

		private void CancelTasksOf(GraphNode node)
		{
			this.CancelTasks(from runningTask in this.runningTasks
			where runningTask.Node == node
			select runningTask);
		}

		private void CancelStaleTasks()
		{
			IEnumerable<RunningTask> staleTasks = from runningTask in this.runningTasks
			where runningTask.Node.State == NodeState.Outdated || runningTask.Node.State == NodeState.UpToDate
			select runningTask;
			this.CancelTasks(staleTasks);
		}

		private void CancelTasks(IEnumerable<RunningTask> tasks)
		{
			// The query is copied to a list first because removing entries from runningTasks while
			// enumerating a query over it would throw.
			foreach (RunningTask runningTask in new List<RunningTask>(tasks))
			{
				runningTask.Task.Cancel();
				runningTask.Dispose();
				this.runningTasks.Remove(runningTask);
			}
		}

		/// <summary>
		/// stalled is emptied first, so every node becomes a candidate again. Nodes that are not
		/// UpToDate are then prepared in their live or export mode. Changed nodes are announced
		/// only when at least one state differs.
		/// </summary>
		private void RefreshNodeStates()
		{
			this.stalled.Clear();
			List<GraphNode> list = new List<GraphNode>();
			foreach (NodeBase node in NodeSequenceExtensions.ToNodesFromSecondEnumerable(this.graph))
			{
				NodeState previousState = node.State;
				IExportExecution execution = this.GetExecution(node);
				execution.UpdateState();
				if (node.State != previousState)
				{
					list.Add(node);
				}
				if (node.State != NodeState.UpToDate)
				{
					this.Prepare(execution, node);
				}
			}
			if (list.Count > 0)
			{
				this.PublishStateChanges(list);
			}
		}

		private void PublishStateChanges(List<GraphNode> changedNodes)
		{
			// Each container starts with a null list. Only containers that gain a changed node get
			// one NodesStateChanged command. First throws if a changed node is in no container.
			Dictionary<GraphContainer, List<GraphNode>> dictionary = new Dictionary<GraphContainer, List<GraphNode>>();
			this.graph.Graphs.ForEach(delegate(GraphContainer container)
			{
				dictionary.Add(container, null);
			});
			foreach (GraphNode changedNode in changedNodes)
			{
				GraphContainer key = (from container in dictionary.Keys
				where container.Contains(changedNode)
				select container).First<GraphContainer>();
				List<GraphNode> list;
				if ((list = dictionary[key]) == null)
				{
					list = new List<GraphNode>();
					dictionary[key] = list;
				}
				list.Add(changedNode);
			}
			IMessageBus messageBus = ServiceLocator.Get<IMessageBus>();
			foreach (KeyValuePair<GraphContainer, List<GraphNode>> pair in from keyValuePair in dictionary
			where keyValuePair.Value != null
			select keyValuePair)
			{
				messageBus.Publish(new NodeCommand(CommandKind.NodesStateChanged, pair.Value));
			}
		}

		/// <summary>
		/// Returns None when no candidate exists and Deferred when the resolved node cannot run
		/// yet. Returns Started once a task runs and is listed.
		/// </summary>
		private TaskResult RunNewTask()
		{
			NodeBase node;
			SubpartTarget target;
			ITask task;
			using (new OperationScope("Find & create task"))
			{
				node = this.FindNextNode();
				if (node == null)
				{
					return TaskResult.None;
				}
				// The returned node may be an upstream input rather than the node that was found.
				Tuple<NodeBase, SubpartTarget> tuple = this.ResolveTarget(node, null, node.Request, ConnectorId.None);
				// A node that waits for a stalled or waiting one (a custom node's script with an
				// unlinked input) waits with it.
				bool waits = this.stalled.Contains(tuple.Item1) || tuple.Item1.State == NodeState.Invalid;
				// The node found is stalled rather than the resolved one. FindNextNode then skips
				// it until the next refresh, so other nodes get their turn.
				if (waits)
				{
					this.stalled.Add(node);
				}
				node = tuple.Item1;
				target = tuple.Item2;
				IExportExecution execution = this.GetExecution(node);
				bool canRun = !waits && this.CanRun(execution, node, target);
				if (!this.statesRefreshed)
				{
					canRun = false;
				}
				if (!canRun)
				{
					// No task will own the resolved subpart, so it is deleted here.
					TaskScheduler.DeleteSubpart((target != null) ? new GridSubpart?(target.Subpart) : null);
					return TaskResult.Deferred;
				}
				node.State = NodeState.Pending;
				task = this.CreateTask(execution, node, target);
			}
			Action<ITask, NodeBase, TaskKind, GridSubpart> taskStarted = this.TaskStarted;
			if (taskStarted != null)
			{
				taskStarted(task, node, (target != null) ? target.Kind : default(TaskKind), (target != null) ? target.Subpart : default(GridSubpart));
			}
			task.Start();
			// From here on the RunningTask owns the subpart and deletes it when disposed.
			this.runningTasks.Add(new RunningTask(task, node, (target != null) ? new GridSubpart?(target.Subpart) : null));
			Action<ITask> taskAdded = this.TaskAdded;
			if (taskAdded != null)
			{
				taskAdded(task);
			}
			return TaskResult.Started;
		}

		/// <summary>
		/// Selected nodes win over required ones, and required ones over paused ones. Within each
		/// group the first candidate in graph order is chosen.
		/// </summary>
		private NodeBase FindNextNode()
		{
			NodeBase result;
			if ((result = NodeSequenceExtensions.ToNodesFromEnumerable(this.graph).Where((NodeBase node) => node.IsSelected).FirstOrDefault(new Func<NodeBase, bool>(this.IsSelectedCandidate))) == null)
			{
				if ((result = NodeSequenceExtensions.ToNodesFromEnumerable(this.graph).Where((NodeBase node) => node.IsRequired).FirstOrDefault(new Func<NodeBase, bool>(this.IsRequiredCandidate))) == null)
				{
					result = NodeSequenceExtensions.ToNodesFromEnumerable(this.graph).Where((NodeBase node) => node.IsPaused).FirstOrDefault(new Func<NodeBase, bool>(this.IsPausedCandidate));
				}
			}
			return result;
		}

		private bool IsCandidate(NodeBase node)
		{
			// Only Outdated or Pending nodes that are not stalled qualify.
			return (node.State == NodeState.Outdated || node.State == NodeState.Pending) && !this.stalled.Contains(node);
		}

		private Tuple<NodeBase, SubpartTarget> ResolveTarget(NodeBase node, SubpartTarget target, GridRequest request, ConnectorId connectorId)
		{
			// Follows ResolveLink until a link points back at the node itself, so that forwarded
			// outputs reach the node that really produces them.
			for (;;)
			{
				ConnectorLink link = this.GetExecution(node).ResolveLink(connectorId);
				if (link.Node == node)
				{
					break;
				}
				node = (NodeBase)link.Node;
				connectorId = ConnectorExtensions2.ToConnectorId(link);
			}
			IExportExecution execution = this.GetExecution(node);
			target = this.CreateInitialTarget(execution, node, target, request);
			if (execution is IGraphNodeOps)
			{
				target = this.TransformTarget((IGraphNodeOps)execution, node, target);
			}
			// Scans inputs in order and recurses into the first input that must be computed first.
			// If none must, this node and its target are the answer.
			using (IEnumerator<ConnectorDefinition> enumerator = execution.Inputs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ConnectorDefinition input = enumerator.Current;
					ConnectorLink inputLink = node.GetLink<int>(input.Index);
					NodeBase source = ConnectorExtensions2.ToNode(inputLink);
					if (node.IsGridValue<int>(input.Index) && execution is IGraphNodeOps)
					{
						IGraphNodeOps nodeOps = (IGraphNodeOps)execution;
						SubpartTarget inputTarget = this.MapInputTarget(nodeOps, node, target, input);
						// A grid input counts as blocking only when its mapped subpart is
						// non-empty and the source grid will not be up to date there.
						if (!GridNative.GridOperations.IsSubpartEmpty(inputTarget.Subpart) && !GridNative.GridOperations.WillSubpartBeUpToDate(this.GetInputGrid(source, inputLink.Index, inputTarget.Kind), inputTarget.Subpart))
						{
							Tuple<NodeBase, SubpartTarget> result = this.ResolveTarget(source, inputTarget, request, ConnectorExtensions2.ToConnectorId(inputLink));
							// The task will belong to the source, so this node's own subpart is
							// freed unless it is the very subpart passed on.
							TaskScheduler.DeleteIfDifferent(target, inputTarget);
							return result;
						}
						// The input subpart is not needed any more and is freed unless it equals
						// this node's target.
						TaskScheduler.DeleteIfDifferent(inputTarget, target);
					}
					else if (!source.IsRunning)
					{
						TaskScheduler.DeleteSubpart((target != null) ? new GridSubpart?(target.Subpart) : null);
						return this.ResolveTarget(source, null, request, ConnectorExtensions2.ToConnectorId(inputLink));
					}
				}
			}
			return new Tuple<NodeBase, SubpartTarget>(node, target);
		}

		private void FinalizeTask(RunningTask runningTask)
		{
			using (new OperationScope("FinalizeTask"))
			{
				// Memory is reclaimed after every finished task as well, not only while idle.
				runningTask.Task.Finish();
			}
			using (new OperationScope("RunMemoryManager"))
			{
				this.reclaimer.ReclaimAll();
			}
		}

		private static void DeleteSubpart(GridSubpart? subpart)
		{
			if (subpart != null)
			{
				GridOperations.DeleteSubpart(subpart.Value);
			}
		}

		private static void DeleteIfDifferent(SubpartTarget target, SubpartTarget other)
		{
			// Frees target's subpart only when both targets exist and their subparts are not the
			// same handle.
			if (target != null && other != null && !HandleValidity.AreSame(target.Subpart, other.Subpart))
			{
				GridOperations.DeleteSubpart(target.Subpart);
			}
		}

		private static void DeleteIfValidAndDifferent(GridSubpart subpart, GridSubpart other)
		{
			if (HandleValidity.IsValid(subpart) && HandleValidity.IsValid(other) && !HandleValidity.AreSame(subpart, other))
			{
				GridOperations.DeleteSubpart(subpart);
			}
		}

		/// <summary>
		/// Spins without yielding the thread. For example, with a frequency of 10,000,000 ticks per
		/// second and 2E-05 s, the loop runs until 200 ticks have passed.
		/// </summary>
		private void BusyWait(float seconds)
		{
			long frequency;
			TaskScheduler.QueryPerformanceFrequency(out frequency);
			long start;
			TaskScheduler.QueryPerformanceCounter(out start);
			long now;
			do
			{
				TaskScheduler.QueryPerformanceCounter(out now);
			}
			while ((float)(now - start) / (float)frequency < seconds);
		}

		private SubpartTarget CreateInitialTarget(IExportExecution execution, GraphNode node, SubpartTarget target, GridRequest request)
		{
			// Only a missing target on a node with subpart operations gets a new subpart, live or
			// export by the node's mode. A given target passes through unchanged.
			if (target == null && execution is IGraphNodeOps)
			{
				IGraphNodeOps nodeOps = (IGraphNodeOps)execution;
				TaskKind migratedColorType;
				GridSubpart fromSource;
				if (node.IsLiveMode)
				{
					migratedColorType = nodeOps.GetLiveTaskKind();
					fromSource = nodeOps.CreateLiveSubpart(migratedColorType, request);
				}
				else
				{
					migratedColorType = nodeOps.GetExportTaskKind();
					fromSource = nodeOps.CreateExportSubpart(migratedColorType, request);
				}
				return new SubpartTarget(migratedColorType, fromSource);
			}
			return target;
		}

		private SubpartTarget TransformTarget(IGraphNodeOps nodeOps, NodeBase node, SubpartTarget target)
		{
			GridSubpart subpart;
			if (node.IsLiveMode)
			{
				subpart = nodeOps.TransformLiveSubpart(target.Kind, target.Subpart);
			}
			else
			{
				subpart = nodeOps.TransformExportSubpart(target.Kind, target.Subpart);
			}
			// The subpart before the transform is freed when the transform returned a different,
			// valid handle.
			TaskScheduler.DeleteIfValidAndDifferent(target.Subpart, subpart);
			return new SubpartTarget(target.Kind, subpart);
		}

		private SubpartTarget MapInputTarget(IExportExecution execution, GraphNode node, SubpartTarget target, ConnectorDefinition input)
		{
			TaskKind kind = target.Kind;
			IGraphNodeOps nodeOps = (IGraphNodeOps)execution;
			GridSubpart subpart;
			if (node.IsLiveMode)
			{
				// The mapping may change the task kind through the ref argument, so the input
				// target can differ in kind from the node's.
				subpart = nodeOps.MapLiveInput(ref kind, target.Subpart, ConnectorExtensions.GetConnectorId(input));
			}
			else
			{
				subpart = nodeOps.MapExportInput(ref kind, target.Subpart, ConnectorExtensions.GetConnectorId(input));
			}
			return new SubpartTarget(kind, subpart);
		}

		private bool CanRun(IExportExecution execution, GraphNode node, SubpartTarget target)
		{
			// Nodes with subpart operations are checked for the given target. Other nodes are
			// checked as a whole. In both cases the live or export variant follows the node's
			// mode.
			if (execution is IGraphNodeOps)
			{
				IGraphNodeOps nodeOps = (IGraphNodeOps)execution;
				if (node.IsLiveMode)
				{
					return nodeOps.CanRunLiveOn(target.Kind, target.Subpart);
				}
				return nodeOps.CanRunExportOn(target.Kind, target.Subpart);
			}
			else
			{
				if (node.IsLiveMode)
				{
					return execution.CanRunLive();
				}
				return execution.CanRunExport();
			}
		}

		/// <summary>
		/// Picks among four factory calls in the same way as CanRun. The target must not be null
		/// when the execution has subpart operations.
		/// </summary>
		private ITask CreateTask(IExportExecution execution, GraphNode node, SubpartTarget target)
		{
			if (execution is IGraphNodeOps)
			{
				IGraphNodeOps nodeOps = (IGraphNodeOps)execution;
				if (node.IsLiveMode)
				{
					return nodeOps.CreateLiveTaskFor(target.Kind, target.Subpart);
				}
				return nodeOps.CreateExportTaskFor(target.Kind, target.Subpart);
			}
			else
			{
				if (node.IsLiveMode)
				{
					return execution.CreateLiveTask();
				}
				return execution.CreateExportTask();
			}
		}

		private void Prepare(IExportExecution execution, NodeBase node)
		{
			if (node.IsLiveMode)
			{
				execution.PrepareLive();
				return;
			}
			execution.PrepareExport();
		}

		private IExportExecution GetExecution(GraphNode node)
		{
			return this.editor.GetExecution(node);
		}

		private GridHandle GetInputGrid(NodeBase node, int index, TaskKind kind)
		{
			// TaskKind.Grid uses the input grid itself. Any other kind uses the grid's color map.
			GridHandle subpart = (GridHandle)node.GetValue<int>(index);
			if (kind == TaskKind.Grid)
			{
				return subpart;
			}
			return GridOperations.GetGridColorMap(subpart);
		}

		private void ReportProgress(RunningTask runningTask)
		{
			// Progress is reported with the time elapsed since the RunningTask was built.
			this.GetExecution(runningTask.Node).ReportProgress(runningTask.Task, DateTime.Now - runningTask.StartedAt);
		}

		private void OnNodeRemoved(GraphNode node)
		{
			this.CancelTasksOf(node);
		}

		private bool IsSelectedCandidate(NodeBase node)
		{
			return this.IsCandidate(node);
		}

		private bool IsRequiredCandidate(NodeBase node)
		{
			return this.IsCandidate(node);
		}

		private bool IsPausedCandidate(NodeBase node)
		{
			return this.IsCandidate(node);
		}

		/// <summary>
		/// Pairs a task with its node, its optional subpart and its start time. Dispose releases
		/// the task and deletes the subpart.
		/// </summary>
		protected sealed class RunningTask : IDisposable
		{
			public ITask Task
			{
				get
				{
					return this.task;
				}
			}

			public NodeBase Node
			{
				get
				{
					return this.node;
				}
			}

			public GridSubpart? Subpart
			{
				get
				{
					return this.subpart;
				}
			}

			public DateTime StartedAt
			{
				get
				{
					return this.startedAt;
				}
			}

			public RunningTask(ITask runningTask, NodeBase taskNode, GridSubpart? taskSubpart)
			{
				this.task = runningTask;
				this.node = taskNode;
				this.subpart = taskSubpart;
				this.startedAt = DateTime.Now;
			}

			public void Dispose()
			{
				this.Task.Dispose();
				TaskScheduler.DeleteSubpart(this.Subpart);
			}

			private readonly ITask task;

			private readonly NodeBase node;

			private readonly GridSubpart? subpart;

			private readonly DateTime startedAt;
		}

		/// <summary>
		/// Couples a task kind with the grid subpart a task should compute. Both are set only by
		/// the constructor.
		/// </summary>
		private sealed class SubpartTarget
		{
			public SubpartTarget(TaskKind taskKind, GridSubpart taskSubpart)
			{
				this.Kind = taskKind;
				this.Subpart = taskSubpart;
			}

			public TaskKind Kind
			{
				get
				{
					return this.kind;
				}
				private set
				{
					this.kind = value;
				}
			}

			public GridSubpart Subpart
			{
				get
				{
					return this.subpart;
				}
				private set
				{
					this.subpart = value;
				}
			}

			private TaskKind kind;

			private GridSubpart subpart;
		}

		/// <summary>
		/// The outcome of RunNewTask. DoWork waits briefly only on Deferred.
		/// </summary>
		private enum TaskResult
		{
			None,
			Deferred,
			Started
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	/// <summary>
	/// The root of every node's controller: it serves one graph node (NodeBase), builds its
	/// control through the NodeCallback, turns edits of its settings into undoable commands,
	/// keeps its state in step with its inputs and gives the scheduler its tasks.
	/// The export members compute an enabled node; the live ones the pass-through of a disabled
	/// node (GraphNode.IsLiveMode).
	/// </summary>
	public abstract class JobBase : IExportExecution, IDisposable
	{
		private readonly NodeCallback callback;

		private object control;

		private int lockCount;

		/// <summary>
		/// Flags a node's controller sets for itself: whether it runs a simulation and whether it
		/// keeps the subparts it computed.
		/// </summary>
		protected bool IsRunning { get; set; }

		protected bool IsCachingEnabled { get; set; } = true;

		protected bool CachesResult { get => IsCachingEnabled; set => IsCachingEnabled = value; }

		/// <summary>
		/// A copy of the settings as they were when the edit began.
		/// </summary>
		protected IGraphNode storedData;

		/// <summary>
		/// The changes an edit has made so far.
		/// </summary>
		protected ChangeScope ChangeScope { get; } = new ChangeScope();

		protected ChangeScope Changes => ChangeScope;

		public JobBase(NodeBase node, NodeCallback callback)
		{
			this.Node = node;
			this.callback = callback;
		}

		public event Action Changed;

		public event Func<IDescribedCommand, NodeBase, IAction> CommandRequested;

		public event Action ComputeStarted;

		public event Action ComputeFinished;

		public NodeBase Node { get; private set; }

		public NodeBase OwnerNode => Node;

		public string Title => string.IsNullOrEmpty(Node.Label) ? Node.Model.Name : Node.Label;

		/// <summary>
		/// The undo history edits of the settings go to.
		/// </summary>
		public ns1.CommandExecutor Context => ServiceLocator.Get<ns1.CommandExecutor>();

		public ns1.CommandExecutor History => Context;

		/// <summary>
		/// Where the node's notices go.
		/// </summary>
		protected IMessageBus Dispatcher => ServiceLocator.Get<IMessageBus>();

		/// <summary>
		/// The connectors whose links the scheduler follows upstream: the linked inputs.
		/// </summary>
		public IEnumerable<ConnectorDefinition> Inputs => FilteredInputs;

		public virtual IEnumerable<ConnectorDefinition> FilteredInputs => ConnectorInputs.Where(connector => Node.ContainsLinks(connector.Id));

		/// <summary>
		/// The node's input and parameter connectors.
		/// </summary>
		protected virtual IEnumerable<ConnectorDefinition> ConnectorInputs => Node.GridValueConnectors;

		/// <summary>
		/// The links into the node its state depends on.
		/// </summary>
		protected virtual IEnumerable<ConnectorLink> MappedOutputs => ConnectorInputs.Where(connector => Node.ContainsLinks(connector.Id)).Select(connector => Node.FindFirstLink(connector.Id));

		public virtual void Initialize()
		{
			Refresh();
		}

		public virtual void Attach()
		{
			ServiceLocator.Get<IMessageBus>().CommandPublished += OnCommand;
		}

		public virtual void Detach()
		{
			ServiceLocator.Get<IMessageBus>().CommandPublished -= OnCommand;
		}

		public virtual void Dispose()
		{
			Detach();
		}

		public virtual IEnumerable<NodeBase> GetNodes(GraphNode graphNode)
		{
			yield return Node;
		}

		/// <summary>
		/// The node's control is told. The outputs follow the settings when the scheduler prepares
		/// the node (PrepareExport), after its state is updated: an import's size is known only
		/// once it has read its file.
		/// </summary>
		public virtual void Refresh()
		{
			UpdateControl();
		}

		/// <summary>
		/// The node must compute again: its outputs are emptied and it waits for the scheduler.
		/// </summary>
		public virtual void Invalidate()
		{
			ClearGridContent();
			Node.State = NodeState.Outdated;
		}

		/// <summary>
		/// A node an input of which must compute again, or a link into which was added, removed or
		/// moved, must compute again itself. A node with a grid input left unlinked, or fed by a
		/// node that waits, has nothing to compute from: it is emptied and waits (Invalid, one the
		/// scheduler need not compute) until its inputs are there, and then computes.
		/// </summary>
		public virtual void UpdateState()
		{
			OnModeChanged();
			List<ConnectorLink> links = MappedOutputs.ToList();
			bool relinked = inputLinks != null && !links.SequenceEqual(inputLinks);
			inputLinks = links;
			bool gridInputs = Node.AllConnectors.Any(connector => connector.Kind == ConnectorDirection.Input && connector.IsFlowKind());
			bool waited = waiting;
			waiting = gridInputs && Node.AllConnectors.Any(connector => connector.Kind == ConnectorDirection.Input && connector.IsFlowKind() && !Node.ContainsLinks(connector.Id)) || links.Any(link => ((NodeBase)link.Node).State == NodeState.Invalid);
			if (waiting)
			{
				if (Node.State != NodeState.Invalid)
				{
					Invalidate();
					Node.State = NodeState.Invalid;
				}
			}
			else if (relinked || (gridInputs || waited) && Node.State == NodeState.Invalid || Node.State != NodeState.Outdated && links.Any(link => IsOutdated((NodeBase)link.Node)))
			{
				Invalidate();
			}
		}

		/// <summary>
		/// The links into the node when its state was last updated, and whether it waited for them.
		/// </summary>
		private List<ConnectorLink> inputLinks;

		private bool waiting;

		/// <summary>
		/// A node switched on or off computes again, the other way (its pass-through while off).
		/// </summary>
		public virtual void OnModeChanged()
		{
			if (Node.IsLiveMode != liveMode)
			{
				liveMode = Node.IsLiveMode;
				Node.State = NodeState.Outdated;
			}
		}

		private bool liveMode;

		/// <summary>
		/// The node's settings changed: what the controller derives from them follows.
		/// </summary>
		public virtual void ApplySettings(IGraphNode settings)
		{
		}

		public virtual void UpdateGridSettings()
		{
		}

		/// <summary>
		/// The measured value ranges of the inputs are dropped, and taken again from the inputs
		/// that are computed.
		/// </summary>
		public virtual void RefreshRanges()
		{
		}

		public virtual void ReapplyConnectors()
		{
		}

		/// <summary>
		/// Whether the colour map of an output can be shown follows its inputs'.
		/// </summary>
		public virtual void ApplyColorMapAvailability()
		{
		}

		public virtual void ClearGridContent()
		{
		}

		public virtual void ClearPendingUpdate()
		{
		}

		public virtual string BuildDescription()
		{
			return DescriptionBuilder.BuildNodeDescription(Node);
		}

		public virtual void CopyInputSettings(NodeBase source)
		{
		}

		/// <summary>
		/// Before the node computes: stale colour maps are let go before the outputs are sized and
		/// given theirs, and the values taken from the inputs come last, over the sized outputs.
		/// </summary>
		public virtual void PrepareExport()
		{
			ClearPendingUpdate();
			RefreshRanges();
			ApplyColorMapAvailability();
			UpdateGridSettings();
			ReapplyConnectors();
		}

		public virtual void PrepareLive()
		{
			PrepareExport();
		}

		public virtual void ResetResults()
		{
			ClearGridContent();
		}

		public virtual bool CanRunExport()
		{
			return !MappedOutputs.Any(link => IsOutdated((NodeBase)link.Node));
		}

		public virtual bool CanRunLive()
		{
			return CanRunExport();
		}

		public virtual ITask CreateExportTask()
		{
			return new ExportStatusCommand(Node);
		}

		public virtual ITask CreateLiveTask()
		{
			return new ExportStatusCommand(Node);
		}

		public virtual void ReportProgress(ITask task, TimeSpan duration)
		{
			GraphNode.CostEstimate estimate = Node.Estimate;
			estimate.Progress = task.Progress;
			Node.Estimate = estimate;
		}

		/// <summary>
		/// The link the scheduler computes for this node's connector: the node itself.
		/// </summary>
		public virtual ConnectorLink ResolveLink(ConnectorId connectorId)
		{
			return new ConnectorLink(Node, (int)connectorId);
		}

		/// <summary>
		/// The links further downstream a finished input makes out of date; none by default.
		/// </summary>
		public virtual IEnumerable<ConnectorLink> PropagateChange(ConnectorId connectorId)
		{
			return null;
		}

		public void SetNode(NodeBase node)
		{
			Node = node;
		}

		public virtual ns1.ISelection GetSettings() => Node;

		public object CreateControl(object parentControl, bool show)
		{
			control = callback(this, parentControl, show);
			return control;
		}

		public void ShowView()
		{
			if (control is Control view)
			{
				view.Visible = true;
			}
		}

		public void HideView()
		{
			if (control is Control view)
			{
				view.Visible = false;
			}
		}

		public virtual void UpdateControl()
		{
			Changed?.Invoke();
		}

		public ConnectorKind GetConnectorKind(ConnectorId connectorId) => (ConnectorKind)Node.GetConnector(connectorId).Channel;

		public void SetConnectorKind(ConnectorId connectorId, ConnectorKind connectorKind) => Node.GetConnector(connectorId).Channel = (int)connectorKind;

		public IEnumerable<ConnectorId> GetLinkedConnectors(ConnectorId connectorId)
		{
			return (Node.FindLinks(connectorId) ?? Enumerable.Empty<ConnectorLink>()).Select(link => (ConnectorId)link.Index);
		}

		public virtual void OnKeyDown(object sender, KeyEventArgs e)
		{
		}

		/// <summary>
		/// Edits of the settings are shown at once (OnParameterChanged) and become one undoable
		/// command when the edit ends: the changes are taken back and the final settings applied
		/// in one step. CancelEdit puts the settings back. The changes made during the edit are
		/// kept in ChangeScope, so a node that edits more than its settings (the formula's lines
		/// and connectors) can take them back and make its own undo step of them.
		/// </summary>
		public virtual void BeginEdit()
		{
			storedData = Copy(Node.NodeData);
			ChangeScope.Clear();
		}

		public virtual void OnParameterChanged(IGraphNode parameters)
		{
			ChangeScope.Run((IAction)CreateParameterCommand(parameters));
		}

		public void ApplyEdit(IGraphNode parameters) => OnParameterChanged(parameters);

		public virtual void EndEdit()
		{
			if (ChangeScope.HasChanges())
			{
				IGraphNode final = Copy(Node.NodeData);
				while (ChangeScope.HasChanges())
				{
					ChangeScope.RevertLast();
				}
				ExecuteCommand(CreateParameterCommand(final));
			}
			storedData = null;
		}

		/// <summary>
		/// Runs a command on the node through the undo history (or the action a CommandRequested
		/// handler makes of it).
		/// </summary>
		public void ExecuteCommand(IDescribedCommand command)
		{
			History.Execute(PrepareCommand(command));
		}

		/// <summary>
		/// Runs a command as one of the changes of the edit under way.
		/// </summary>
		protected void RunCommand(IDescribedCommand command)
		{
			ChangeScope.Run((IAction)command);
		}

		public IAction PrepareCommand(IDescribedCommand command)
		{
			return CommandRequested?.Invoke(command, Node) ?? (IAction)command;
		}

		public virtual void CancelEdit()
		{
			if (ChangeScope.HasChanges())
			{
				ChangeScope.Clear();
				((IAction)CreateBindingFromOwner()).Execute();
			}
			storedData = null;
		}

		/// <summary>
		/// The command that puts the settings back as they were when the edit began.
		/// </summary>
		public virtual IDescribedCommand CreateBindingFromOwner()
		{
			return new GridOverrideValue(Node, Node.NodeData, storedData, true);
		}

		public void imethod_17(IGraphNode settings) => ApplySettings(settings);

		/// <summary>
		/// What is wrong with the node's settings (an import's missing file), shown with the node;
		/// null where nothing is.
		/// </summary>
		public virtual string ValidationMessage => null;

		/// <summary>
		/// Reports again what is wrong with the node (an import's missing file or bad size) to
		/// those listening, when its editor opens.
		/// </summary>
		public virtual void ValidateAndLoad()
		{
		}

		public virtual IDescribedCommand CreateParameterCommand(IGraphNode parameters, bool notify = true)
		{
			return new GridOverrideValue(Node, Node.NodeData, parameters, notify);
		}

		public void Lock()
		{
			lockCount++;
			Node.IsLocked = true;
		}

		public void Unlock()
		{
			lockCount--;
			Node.IsLocked = lockCount > 0;
		}

		/// <summary>
		/// The value of a number input, or the setting's value where none is linked, within
		/// [min, max].
		/// </summary>
		public float GetConnectorValue(ConnectorId connectorId, float value, float min, float max)
		{
			return MathUtil.Clamp(ResolveInput(connectorId, value), min, max);
		}

		/// <summary>
		/// The value linked to another node's connector (a component or custom node's), or value
		/// where none is linked or the node has no such connector, within [min, max].
		/// </summary>
		public float GetClampedValue(NodeBase node, ConnectorId connectorId, float value, float min, float max)
		{
			return MathUtil.Clamp((node.HasConnector(connectorId) ? node.GetFloatValue(connectorId) : null) ?? value, min, max);
		}

		public float ResolveConnectorValue(NodeBase node, ConnectorId connectorId, float value, float min, float max) => GetClampedValue(node, connectorId, value, min, max);

		protected bool IsConnectorLinked(ConnectorDefinition connector) => Node.ContainsLinks(connector.Id);

		/// <summary>
		/// The least value a setting that must stay above zero takes.
		/// </summary>
		protected readonly float baseValue = 0.001f;

		public int method_11(ConnectorId connectorId, int value, int min, int max)
		{
			return (int)MathUtil.Clamp(ResolveInput<float>(connectorId, value), min, max);
		}

		/// <summary>
		/// The value of the first connector the node has of the two (a terrain and a mask size
		/// input), within [min, max].
		/// </summary>
		public float GetSizeValue(ConnectorId connectorId, ConnectorId otherConnectorId, float value, float min, float max)
		{
			return GetConnectorValue(Node.HasConnector(connectorId) ? connectorId : otherConnectorId, value, min, max);
		}

		/// <summary>
		/// The text the first connector the node has of the two (a file name and a file pattern
		/// input) is given, or value where none is linked.
		/// </summary>
		public string ResolveString(ConnectorId connectorId, ConnectorId otherConnectorId, string value)
		{
			return ResolveInput(Node.HasConnector(connectorId) ? connectorId : otherConnectorId, value);
		}

		public uint method_9(ConnectorId connectorId, uint value, uint min, uint max)
		{
			return (uint)Math.Min(Math.Max(ResolveInput<float>(connectorId, value), min), max);
		}

		/// <summary>
		/// The value the connector holds where it is one of T (a linked number, a grid), else value.
		/// </summary>
		public virtual T ResolveInput<T>(ConnectorId connectorId, T value)
		{
			object input = Node.HasConnector(connectorId) ? Node.GetValue(connectorId) : null;
			return input is T linked ? linked : value;
		}

		public T vmethod_3<T>(ConnectorId connectorId, T value) => ResolveInput(connectorId, value);

		/// <summary>
		/// Whether a grid feeds the connector.
		/// </summary>
		protected bool method_17(ConnectorId connectorId) => Node.HasConnector(connectorId) && Node.IsGridValue(connectorId);

		protected bool IsConnectorLinked(ConnectorId connectorId) => method_17(connectorId);

		/// <summary>
		/// An angle in degrees brought into [0, 360).
		/// </summary>
		public static float smethod_0(float degrees)
		{
			float angle = degrees % 360f;
			return angle < 0f ? angle + 360f : angle;
		}

		private static bool IsOutdated(NodeBase node) => node.State == NodeState.Outdated || node.State == NodeState.Pending;

		private static IGraphNode Copy(IGraphNode data)
		{
			IGraphNode copy = (IGraphNode)Activator.CreateInstance(data.GetType());
			((ICopyable)copy).CopyFrom((ICopyable)data);
			return copy;
		}

		/// <summary>
		/// The node's settings changed, or what it reads did (a painted mask's ClearCache): it takes them and computes again.
		/// </summary>
		private void OnCommand(ICommand command)
		{
			if (command is NodeCommand nodeCommand && (nodeCommand.Kind == CommandKind.ParameterChanged || nodeCommand.Kind == CommandKind.Invalidate || nodeCommand.Kind == CommandKind.ClearCache) && nodeCommand.Target == Node)
			{
				ApplySettings(Node.NodeData);
				Invalidate();
				Refresh();
			}
			else if (command is ConnectorChangeItem change && ReadsOutput(change.Node, change.Connector))
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Whether one of the node's inputs is linked to that output: a number it reads, which
		/// tells its changes with a ConnectorChangeItem.
		/// </summary>
		private bool ReadsOutput(NodeBase node, ConnectorId connectorId)
		{
			ConnectorLink output = new ConnectorLink(node, (int)connectorId);
			return node != Node && ConnectorInputs.Any(connector => Node.FindLinks(connector.Id)?.Contains(output) == true);
		}

		/// <summary>
		/// The task of a node that has nothing to compute: it marks the node computed.
		/// </summary>
		public sealed class ExportStatusCommand : GridTaskBase
		{
			private readonly NodeBase node;

			public ExportStatusCommand(NodeBase node)
			{
				this.node = node;
			}

			public override string GetDescription() => "Update node state";

			public override bool AreTasksFinished() => true;

			public override void FinalizeTasks()
			{
				node.State = NodeState.Changed;
				base.FinalizeTasks();
			}
		}
	}
}

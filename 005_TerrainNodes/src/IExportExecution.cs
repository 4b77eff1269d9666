/*
 * Controller contract for one graph node: it binds to a NodeBase, builds and updates the node's
 * editing control, reports connector kinds and links, wraps parameter edits in commands, and
 * creates export or live tasks. The owner reacts to it through the Changed, CommandRequested,
 * ComputeStarted and ComputeFinished events, and releases it through IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GraphAssembly;
using NodeAssembly.Data.Nodes;
using Graph;

namespace TerrainNodes
{
	public interface IExportExecution : IDisposable
	{
		IEnumerable<NodeBase> GetNodes(GraphNode graphNode);
		void Refresh();

		/// <summary>
		/// Brings the node's state up to date with its inputs before the scheduler picks work.
		/// </summary>
		void UpdateState();

		event Action Changed;

		/// <summary>
		/// Handlers receive the command and the node it concerns and return the resulting IAction.
		/// </summary>
		event Func<Core.IDescribedCommand, NodeBase, IAction> CommandRequested;

		event Action ComputeStarted;

		event Action ComputeFinished;

		void Initialize();

		void Attach();

		void Detach();

		void Invalidate();

		void ShowView();

		void HideView();

		void SetNode(NodeBase node);

		ns1.ISelection GetSettings();

		object CreateControl(object parentControl, bool show);

		void UpdateControl();

		ConnectorKind GetConnectorKind(ConnectorId connectorId);

		NodeBase Node
		{
			get;
		}

		/// <summary>
		/// Pairs with GetConnectorKind: both read or write the kind of one ConnectorId.
		/// </summary>
		void SetConnectorKind(ConnectorId connectorId, ConnectorKind connectorKind);

		IEnumerable<ConnectorId> GetLinkedConnectors(ConnectorId connectorId);

		void OnKeyDown(object sender, KeyEventArgs e);

		void BeginEdit();

		void OnParameterChanged(IGraphNode parameters);

		void EndEdit();

		void CancelEdit();

		string Title
		{
			get;
		}

		/// <summary>
		/// The node's tooltip: its names and what it computed.
		/// </summary>
		string BuildDescription();

		/// <summary>
		/// When notify is omitted it defaults to true.
		/// </summary>
		Core.IDescribedCommand CreateParameterCommand(IGraphNode parameters, bool notify = true);

		IEnumerable<ConnectorDefinition> Inputs
		{
			get;
		}

		ConnectorLink ResolveLink(ConnectorId connectorId);

		void PrepareExport();

		void PrepareLive();

		void ResetResults();

		/// <summary>
		/// Call CanRunExport before CreateExportTask, and CanRunLive before CreateLiveTask.
		/// </summary>
		bool CanRunExport();

		ITask CreateExportTask();

		bool CanRunLive();

		ITask CreateLiveTask();

		void ReportProgress(ITask task, TimeSpan duration);

		IEnumerable<ConnectorLink> PropagateChange(ConnectorId connectorId);

		void Lock();

		void Unlock();

		ns1.CommandExecutor Context
		{
			get;
		}
	}
}

/*
 * Runs a node that keeps a list of formula strings, where entry i gives output i. Each input's
 * current value is bound, under the input's name, as a constant for that formula. EvaluateOutputs
 * writes every output, sets the node state, publishes a message for each changed output and then
 * raises Changed. Connector edits are grouped: BeginEdit snapshots the node into pendingState,
 * RecordConnectorAdd and RecordConnectorRemove log links into that snapshot, and EndEdit reverts
 * the live changes and executes one tracked FormulaCommand built from the before and after
 * snapshots. CancelEdit reverts and drops the snapshot. Edits to the list go through entry
 * commands run with RunCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Graph;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class FormulaNode : JobBase
	{
		public FormulaNode(ActivatedNode<StringListData> activatedNode, NodeCallback callback) : base(activatedNode, callback)
		{
			this.activatedNode = activatedNode;
		}

		public override void Refresh()
		{
			this.ApplyValues();
		}

		/// <summary>
		/// Lets the entry layout arrange the connectors, sizes the node to the layout, and anchors
		/// the header regions when a header exists.
		/// </summary>
		public void ApplyValues()
		{
			IConnectorLayout layout = this.activatedNode.Entry.Layout;
			layout.Arrange(this.activatedNode.Connectors);
			this.activatedNode.Size = layout.Size;
			bool flag = this.activatedNode.Entry.Header != null;
			if (flag)
			{
				this.activatedNode.Entry.Header.TopAnchor = layout.TopRegion;
				this.activatedNode.Entry.Header.MiddleAnchor = layout.BottomRegion;
				this.activatedNode.Entry.Header.BottomAnchor = layout.PreviewRegion;
			}
		}

		public override void UpdateState()
		{
			base.UpdateState();
			NodeState state = this.activatedNode.State;
			bool flag = state != NodeState.Invalid && state != NodeState.Changed;
			if (flag)
			{
				this.EvaluateOutputs();
			}
		}

		public override void BeginEdit()
		{
			// This snapshot is the before state for EndEdit. The Record methods write into it, so
			// BeginEdit must run first or pendingState is null.
			this.pendingState = new FormulaCommand.State(this.activatedNode);
		}

		public void RecordConnectorAdd(ConnectionCommand command)
		{
			// Takes whichever end of the connection belongs to this node; GetOther then returns
			// the link at the far end.
			int index = (command.PipeSegment1.Node == this.Node) ? command.PipeSegment1.Index : command.PipeSegment2.Index;
			GraphNode graphNode = this.Node;
			ConnectorLink link = command.GetOther(new ConnectorLink(graphNode, index));
			this.pendingState.AddConnection(this.Node.GetConnector<int>(index).Id, link);
		}

		public void RecordConnectorRemove(ConnectionCommand command)
		{
			int index = (command.PipeSegment1.Node == this.Node) ? command.PipeSegment1.Index : command.PipeSegment2.Index;
			GraphNode graphNode = this.Node;
			ConnectorLink link = command.GetOther(new ConnectorLink(graphNode, index));
			this.pendingState.RemoveConnection(this.Node.GetConnector<int>(index).Id, link);
		}

		public override void EndEdit()
		{
			// With no changes recorded, the snapshot is dropped and no command is created.
			bool flag = this.ChangeScope.GetChanges().Count == 0;
			if (flag)
			{
				this.pendingState = null;
			}
			else
			{
				// Captures the after state before reverting the live changes one by one. Both
				// snapshots then go into a single tracked FormulaCommand.
				FormulaCommand.State state = new FormulaCommand.State(this.activatedNode);
				while (this.ChangeScope.HasChanges())
				{
					this.ChangeScope.RevertLast();
				}
				IDescribedCommand command = new FormulaCommand(this.activatedNode, this.pendingState, state, false)
				{
					CommandKind = CommandKind.Tracked
				};
				this.ExecuteCommand(command);
				this.pendingState = null;
			}
		}

		public override void CancelEdit()
		{
			// Reverts every pending change in last-first order, then clears the snapshot without
			// creating a command.
			while (this.ChangeScope.HasChanges())
			{
				this.ChangeScope.RevertLast();
			}
			this.pendingState = null;
		}

		public override ITask CreateExportTask()
		{
			return new ActionTask("Formula", new Action(this.OnHistoryStep));
		}

		public override ITask CreateLiveTask()
		{
			return new JobBase.ExportStatusCommand(this.Node);
		}

		/// <summary>
		/// The index is an offset into the first connector group, turned into a ConnectorId; output
		/// names use the second group.
		/// </summary>
		public string GetInputName(int index)
		{
			ConnectorId connector = ConnectorRanges.FirstGroupConnectorFromOffset(index);
			return this.activatedNode.GetConnector<ConnectorId>(connector).Name;
		}

		public string GetOutputName(int index)
		{
			ConnectorId connector = ConnectorRanges.SecondGroupConnectorFromOffset(index);
			return this.activatedNode.GetConnector<ConnectorId>(connector).Name;
		}

		public float? GetConnectorValue(int index)
		{
			ConnectorId connector = ConnectorRanges.FirstGroupConnectorFromOffset(index);
			object value = this.activatedNode.GetValue<ConnectorId>(connector);
			bool flag = value != null;
			float? result;
			if (flag)
			{
				// A stored value must be a boxed float for this unboxing cast.
				result = new float?((float)value);
			}
			else
			{
				result = null;
			}
			return result;
		}

		public float? EvaluateFormula(int index)
		{
			ExpressionFunctions evaluator = new ExpressionFunctions();
			int inputCount = this.InputCount;
			// Every input name is added as a constant; an input with no value is bound as 0.
			for (int i = 0; i < inputCount; i++)
			{
				string key = this.GetInputName(i);
				float? num = this.GetConnectorValue(i);
				evaluator.AddConstant(key, (num != null) ? num.Value : 0f);
			}
			float? result;
			try
			{
				result = new float?(evaluator.Evaluate(this.activatedNode.Instance.Items[index]));
			}
			catch (FormulaException)
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// These list edits each wrap a tracked entry command and run it through RunCommand.
		/// </summary>
		public void AddEntry()
		{
			InsertEntryCommand command = new InsertEntryCommand(this.activatedNode, ChangeKind.Normal)
			{
				CommandKind = CommandKind.Tracked
			};
			this.RunCommand(command);
		}

		public void AppendEntry()
		{
			AppendEntryCommand command = new AppendEntryCommand(this.activatedNode, ChangeKind.Normal)
			{
				CommandKind = CommandKind.Tracked
			};
			this.RunCommand(command);
		}

		public void ShiftEntry(int index)
		{
			ShiftEntryCommand command = new ShiftEntryCommand(this.activatedNode, index, ChangeKind.Normal)
			{
				CommandKind = CommandKind.Tracked
			};
			this.RunCommand(command);
		}

		public void RemoveEntry(int index)
		{
			RemoveEntryCommand command = new RemoveEntryCommand(this.activatedNode, index, ChangeKind.Normal)
			{
				CommandKind = CommandKind.Tracked
			};
			this.RunCommand(command);
		}

		public void ReplaceInput(int index, string oldName, string newName)
		{
			ReplaceInputCommand command = new ReplaceInputCommand(this.activatedNode, index, oldName, newName);
			this.RunCommand(command);
		}

		public void ReplaceOutput(int index, string oldName, string newName)
		{
			ReplaceOutputCommand command = new ReplaceOutputCommand(this.activatedNode, index, oldName, newName);
			this.RunCommand(command);
		}

		/// <summary>
		/// Unlike AppendEntry, this marks the change as Internal and executes the command directly
		/// instead of through RunCommand.
		/// </summary>
		public void AppendInternalEntry()
		{
			((new AppendEntryCommand(this.activatedNode, ChangeKind.Internal)
			{
				CommandKind = CommandKind.Tracked
			}) as IAction).Execute();
		}

		public void SetInputName(int index, string name)
		{
			ConnectorId connector = ConnectorRanges.FirstGroupConnectorFromOffset(index);
			this.activatedNode.GetConnector<ConnectorId>(connector).Name = name;
		}

		public void SetOutputName(int index, string name)
		{
			ConnectorId connector = ConnectorRanges.SecondGroupConnectorFromOffset(index);
			this.activatedNode.GetConnector<ConnectorId>(connector).Name = name;
		}

		/// <summary>
		/// Raised with the node at the end of every EvaluateOutputs.
		/// </summary>
		public event Action<NodeBase> Changed;

		public int InputCount
		{
			get
			{
				// Counts connectors whose id falls in the first group; OutputCount does the same
				// for the second group.
				return this.activatedNode.Connectors.Count((ConnectorDefinition connector) => ConnectorRanges.IsFirstGroup(ConnectorExtensions.GetConnectorId(connector)));
			}
		}

		public int OutputCount
		{
			get
			{
				return this.activatedNode.Connectors.Count((ConnectorDefinition connector) => ConnectorRanges.IsSecondGroup(ConnectorExtensions.GetConnectorId(connector)));
			}
		}

		private void EvaluateOutputs()
		{
			List<FormulaNode.ConnectorChange> list = new List<FormulaNode.ConnectorChange>();
			bool flag = true;
			int outputCount = this.OutputCount;
			for (int i = 0; i < outputCount; i++)
			{
				ConnectorId connector = ConnectorRanges.SecondGroupConnectorFromOffset(i);
				float? num = (float?)this.activatedNode.GetValue<ConnectorId>(connector);
				// A disabled node sets every output to 0 without evaluating.
				float? num2 = this.activatedNode.IsEnabled ? this.EvaluateFormula(i) : 0f;
				// A failed formula clears its output and later forces the whole node to Invalid.
				bool flag2 = num2 == null;
				if (flag2)
				{
					this.activatedNode.SetValue<ConnectorId>(connector, null);
					flag = false;
				}
				else
				{
					this.activatedNode.SetValue<ConnectorId>(connector, num2.Value);
				}
				// Compares nullable values, so null to null counts as unchanged and null to 2
				// counts as a change.
				bool flag3 = num2 != num;
				if (flag3)
				{
					list.Add(new FormulaNode.ConnectorChange(connector, num, num2));
				}
			}
			bool flag4 = flag;
			NodeState state;
			if (flag4)
			{
				// Changed only if every upstream node is Changed (true when there are no links) or
				// the node is disabled; otherwise Pending.
				bool flag5 = Enumerable.All<ConnectorLink>(this.activatedNode.IncomingLinks, (ConnectorLink link) => ConnectorExtensions2.ToNode(link).State == NodeState.Changed);
				state = ((flag5 || !this.activatedNode.IsEnabled) ? NodeState.Changed : NodeState.Pending);
			}
			else
			{
				state = NodeState.Invalid;
			}
			this.activatedNode.State = state;
			IMessageBus bus = ServiceLocator.Get<IMessageBus>();
			// Messages are sent only after every output and the state have been set, so listeners
			// see the final values.
			list.ForEach((FormulaNode.ConnectorChange change) => bus.Publish(new ConnectorChangeItem(FloatSyncKind.Default, this.activatedNode, change.Connector, change.PreviousValue, change.NextValue)));
			Action<NodeBase> handler = this.Changed;
			if (handler != null)
			{
				handler(this.Node);
			}
		}

		private void OnHistoryStep()
		{
			this.EvaluateOutputs();
		}

		private ActivatedNode<StringListData> activatedNode;

		/// <summary>
		/// Holds the before-edit snapshot between BeginEdit and EndEdit or CancelEdit; it is null
		/// at other times.
		/// </summary>
		private FormulaCommand.State pendingState;

		/// <summary>
		/// Stores one output's old and new value, so publishing can wait until all outputs are
		/// written.
		/// </summary>
		private sealed class ConnectorChange
		{
			public ConnectorChange(ConnectorId connector, float? previousValue, float? nextValue)
			{
				this.connector = connector;
				this.previousValue = previousValue;
				this.nextValue = nextValue;
			}

			public ConnectorId Connector
			{
				get
				{
					return this.connector;
				}
			}

			public float? PreviousValue
			{
				get
				{
					return this.previousValue;
				}
			}

			public float? NextValue
			{
				get
				{
					return this.nextValue;
				}
			}

			private readonly ConnectorId connector;

			private readonly float? previousValue;

			private readonly float? nextValue;
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using Core;

namespace TerrainNodes
{
	/// <summary>
	/// The undo step of a formula node's edit: it puts the node's formulas, connectors and links
	/// as they were before the edit (Undo) or after it (Execute, Redo), and the node computes
	/// again. With applyNow the state after the edit is put at once, else when it is executed.
	/// </summary>
	public sealed class FormulaCommand : IDescribedCommand, IAction
	{
		private readonly ActivatedNode<StringListData> node;

		private readonly State oldState;

		private readonly State newState;

		public FormulaCommand(ActivatedNode<StringListData> node, State oldState, State newState, bool applyNow)
		{
			this.node = node;
			this.oldState = oldState;
			this.newState = newState;
			if (applyNow)
			{
				this.Apply(newState);
			}
		}

		public CommandKind CommandKind { get; set; }

		public string Description => string.Format(CommandStrings.UpdateNode, this.node.Definition.Name);

		public IAction Rebind(object target)
		{
			return new FormulaCommand((ActivatedNode<StringListData>)target, this.oldState, this.newState, false)
			{
				CommandKind = this.CommandKind
			};
		}

		public void Execute() => this.Apply(this.newState);

		public void Redo() => this.Apply(this.newState);

		public void Undo() => this.Apply(this.oldState);

		private void Apply(State state)
		{
			state.Apply(this.node);
			ServiceLocator.Get<IMessageBus>().Publish(new NodeCommand(CommandKind.ParameterChanged, this.node));
		}

		/// <summary>
		/// A formula node's formulas, connectors and the links of each connector. Links made or
		/// taken away by others during an edit are recorded with AddConnection and
		/// RemoveConnection, so undoing the edit keeps them as they are.
		/// </summary>
		public sealed class State
		{
			private readonly List<string> items;

			private readonly List<ConnectorDefinition> connectors;

			private readonly Dictionary<int, List<ConnectorLink>> links = new Dictionary<int, List<ConnectorLink>>();

			public State(ActivatedNode<StringListData> node)
			{
				this.items = new List<string>(node.Instance.Items);
				this.connectors = node.Connectors.Select(connector => new ConnectorDefinition(connector)).ToList();
				foreach (ConnectorDefinition connector in this.connectors)
				{
					this.links[connector.Id] = node.FindLinks(connector.Id)?.ToList() ?? new List<ConnectorLink>();
				}
			}

			public void AddConnection(int connectorId, ConnectorLink link)
			{
				if (this.links.ContainsKey(connectorId))
				{
					this.links[connectorId].Add(link);
				}
			}

			public void RemoveConnection(int connectorId, ConnectorLink link)
			{
				if (this.links.ContainsKey(connectorId))
				{
					this.links[connectorId].Remove(link);
				}
			}

			internal void Apply(ActivatedNode<StringListData> node)
			{
				foreach (ConnectorDefinition connector in node.Connectors.ToList())
				{
					node.FindLinks(connector.Id)?.ToList().ForEach(link => new ConnectionCommand(new ConnectorLink(node, connector.Id), link).Disconnect());
				}
				node.Clear();
				this.connectors.ForEach(connector => node.AddConnector(new ConnectorDefinition(connector)));
				node.Instance.Items = new List<string>(this.items);
				foreach (KeyValuePair<int, List<ConnectorLink>> pair in this.links)
				{
					pair.Value.ForEach(link => new ConnectionCommand(new ConnectorLink(node, pair.Key), link).Connect());
				}
			}
		}
	}
}

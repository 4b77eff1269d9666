using System.Collections.Generic;
using System.Linq;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	/// <summary>
	/// The base of the formula node's undoable list edits. A subclass changes the formula list
	/// and then calls Apply (or Undo) here, which gives the node one output per formula (outputs
	/// are added or taken from the end) and, for a normal change, tells the node to compute again.
	/// A formula's output keeps its name and links when the formula moves (SwapOutputs).
	/// </summary>
	public abstract class ListCommandBase : IDescribedCommand, IAction
	{
		private readonly ActivatedNode<StringListData> listNode;

		protected readonly ChangeKind changeKind;

		protected ListCommandBase(ActivatedNode<StringListData> node, ChangeKind changeKind)
		{
			this.listNode = node;
			this.changeKind = changeKind;
		}

		public CommandKind CommandKind { get; set; }

		protected ActivatedNode<StringListData> ListNode => this.listNode;

		public string Description => string.Format(CommandStrings.UpdateNode, this.listNode.Definition.Name);

		public abstract IAction CloneFor(object target);

		public IAction Rebind(object target) => this.CloneFor(target);

		void IAction.Execute() => this.Apply();

		public virtual void Apply()
		{
			this.SyncOutputs();
			this.Notify();
		}

		public virtual void Undo()
		{
			this.SyncOutputs();
			this.Notify();
		}

		public virtual void Redo()
		{
			this.Apply();
		}

		protected int OutputCount => this.listNode.Connectors.Count(connector => ConnectorRanges.IsSecondGroup((ConnectorId)connector.Id));

		protected int InputCount => this.listNode.Connectors.Count(connector => ConnectorRanges.IsFirstGroup((ConnectorId)connector.Id));

		protected static int OutputId(int index) => (int)ConnectorRanges.SecondGroupConnectorFromOffset(index);

		/// <summary>
		/// Outputs i and j trade places with their names, values and links.
		/// </summary>
		protected void SwapOutputs(int i, int j)
		{
			int first = OutputId(i);
			int second = OutputId(j);
			List<ConnectorLink> firstLinks = this.Disconnect(first);
			List<ConnectorLink> secondLinks = this.Disconnect(second);
			this.listNode.SwapNodeValues(this.listNode.GetConnector(first), this.listNode.GetConnector(second));
			this.Connect(second, firstLinks);
			this.Connect(first, secondLinks);
		}

		protected void AddConnector(ConnectorDefinition connector, List<ConnectorLink> links)
		{
			this.listNode.AddConnector(connector);
			this.Connect(connector.Id, links);
		}

		/// <summary>
		/// Takes the connector off the node with its links, which are returned.
		/// </summary>
		protected List<ConnectorLink> RemoveConnector(int id)
		{
			List<ConnectorLink> links = this.Disconnect(id);
			this.listNode.RemoveNode(id);
			return links;
		}

		private void SyncOutputs()
		{
			int count = this.OutputCount;
			for (; count < this.listNode.Instance.Items.Count; count++)
			{
				this.listNode.AddConnector(new ConnectorDefinition(string.Format(ConnectorNames.OutputN, count + 1), OutputId(count), ConnectorDirection.Output, (int)ConnectorKind.Float, new Point2(), ConnectorFlags.Dynamic));
			}
			for (; count > this.listNode.Instance.Items.Count; count--)
			{
				this.RemoveConnector(OutputId(count - 1));
			}
		}

		private void Notify()
		{
			if (this.changeKind == ChangeKind.Normal)
			{
				ServiceLocator.Get<IMessageBus>().Publish(new NodeCommand(CommandKind.ParameterChanged, this.listNode));
			}
		}

		private List<ConnectorLink> Disconnect(int id)
		{
			List<ConnectorLink> links = this.listNode.FindLinks(id)?.ToList() ?? new List<ConnectorLink>();
			links.ForEach(link => new ConnectionCommand(new ConnectorLink(this.listNode, id), link).Disconnect());
			return links;
		}

		private void Connect(int id, List<ConnectorLink> links)
		{
			links.ForEach(link => new ConnectionCommand(new ConnectorLink(this.listNode, id), link).Connect());
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Undoable insertion of a node into an existing link: the link is removed, the node created,
	/// and two new links join it to both ends.
	/// </summary>
	public class InsertNodeCommand : CommandBase, ICommand, ICommandFactory, IDisposable
	{
		private List<ICommand> commands;

		private Board board;

		private WorldState node;

		private WorldState sourceNode;

		private WorldState targetNode;

		private readonly Guid sourcePortId;

		private readonly Guid targetPortId;

		/// <summary>
		/// Only nodes and port Guids are kept, so the link can be found again by id when Execute
		/// runs.
		/// </summary>
		public InsertNodeCommand(Board board, WorldState node, SlotPair link)
		{
			this.board = board;
			this.node = node;
			this.sourceNode = link.PipeSegment1.Edge;
			this.sourcePortId = link.PipeSegment1.Vertex.Guid_0;
			this.targetNode = link.PipeSegment2.Edge;
			this.targetPortId = link.PipeSegment2.Vertex.Guid_0;
			this.commands = new List<ICommand>();
		}

		/// <summary>
		/// State must be a Tuple of link, node and board in that order; any other type makes the
		/// cast throw.
		/// </summary>
		public ICommand Create(object state)
		{
			Tuple<SlotPair, WorldState, Board> tuple = (Tuple<SlotPair, WorldState, Board>)state;
			SlotPair link = tuple.Item1;
			WorldState insertedNode = tuple.Item2;
			Board targetBoard = tuple.Item3;
			return new InsertNodeCommand(targetBoard, insertedNode, link);
		}

		ICommand ICommandFactory.Rebind(object state) => Create(state);

		public void Execute()
		{
			// A null result, when either port is no longer found, makes the next line throw.
			SlotPair link = this.FindOriginalLink();
			Slot source = link.PipeSegment1;
			Slot target = link.PipeSegment2;
			this.commands.Add(new NodeState(link, NodeState.NodeStateKind.const_0, true, false));
			this.commands.Add(new CreateNode2(this.board, this.node));
			// FindInputPort returns null when no free matching port exists, which throws here.
			Slot inputSlot = new Slot(this.node, this.FindInputPort(link).Id);
			Slot outputSlot = new Slot(this.node, this.FindOutputPort(link).Id);
			SlotPair incoming = new SlotPair(source, inputSlot);
			SlotPair outgoing = new SlotPair(target, outputSlot);
			this.commands.Add(new CreateLinksCommand(new SlotPair[]
			{
				incoming,
				outgoing
			}, true));
			// Sub-commands run in the order added; Undo runs them reversed so links go before the
			// node is removed.
			this.commands.ForEach(delegate(ICommand command)
			{
				command.Execute();
			});
		}

		public void Redo()
		{
			this.commands.ForEach(delegate(ICommand command)
			{
				command.Redo();
			});
		}

		public void Undo()
		{
			this.commands.Reverse<ICommand>().ForEach(delegate(ICommand command)
			{
				command.Undo();
			});
		}

		/// <summary>
		/// Disposes only sub-commands that implement IDisposable, then empties the list so a later
		/// Redo does nothing.
		/// </summary>
		public void Dispose()
		{
			this.commands.OfType<IDisposable>().ForEach(delegate(IDisposable disposable)
			{
				disposable.Dispose();
			});
			this.commands.Clear();
		}

		public virtual string Description
		{
			get
			{
				string createNode = Messages.CreateNode;
				string arg = this.node.Source.Name;
				string result = string.Format(createNode, arg);
				return result;
			}
		}

		/// <summary>
		/// Picks the first port with Boolean_0 set, no link yet, and opposed to the link's source
		/// slot.
		/// </summary>
		private ConnectorModel FindInputPort(SlotPair link)
		{
			ConnectorModel result;
			result = this.node.ForwardLinkedNodes.Where(port => port.IsActive && !this.node.ContainsLinks<int>(port.Id) && Slot.AreOpposed(link.PipeSegment1, new Slot(this.node, port.Id))).FirstOrDefault<ConnectorModel>();
			return result;
		}

		private ConnectorModel FindOutputPort(SlotPair link)
		{
			ConnectorModel result;
			result = this.node.ForwardNodesKind2.Where(port => port.IsActive && !this.node.ContainsLinks<int>(port.Id) && Slot.AreOpposed(new Slot(this.node, port.Id), link.PipeSegment2)).FirstOrDefault<ConnectorModel>();
			return result;
		}

		/// <summary>
		/// Rebuilds the link from port Guids on both nodes; null if either port is gone.
		/// </summary>
		private SlotPair FindOriginalLink()
		{
			ConnectorModel sourcePort = this.sourceNode.AllNodes.FirstOrDefault(new Func<ConnectorModel, bool>(this.IsSourcePort));
			ConnectorModel targetPort = this.targetNode.AllNodes.FirstOrDefault(new Func<ConnectorModel, bool>(this.IsTargetPort));
			SlotPair result;
			if (sourcePort != null && targetPort != null)
			{
				result = new SlotPair(new Slot(this.sourceNode, sourcePort.Id), new Slot(this.targetNode, targetPort.Id));
			}
			else
			{
				result = null;
			}
			return result;
		}

		private bool IsSourcePort(ConnectorModel port)
		{
			return port.Guid_0 == this.sourcePortId;
		}

		private bool IsTargetPort(ConnectorModel port)
		{
			return port.Guid_0 == this.targetPortId;
		}
	}
}

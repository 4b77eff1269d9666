using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Undoable move of a node to a new position followed by its insertion into an existing link.
	/// </summary>
	public class InsertNodeAtPositionCommand : CommandBase, ICommand, ICommandFactory
    {
        private List<ICommand> commands;
        private Point2 fromPosition;
        private Point2 toPosition;
        private WorldState node;
        private WorldState sourceNode;
        private WorldState targetNode;
        private readonly Guid sourcePortId;
        private readonly Guid targetPortId;

        public InsertNodeAtPositionCommand(WorldState node, SlotPair link, Point2 fromPosition, Point2 toPosition)
        {
            this.node = node;
            sourceNode = link.PipeSegment1.Edge;
            sourcePortId = link.PipeSegment1.Vertex.Guid_0;
            targetNode = link.PipeSegment2.Edge;
            targetPortId = link.PipeSegment2.Vertex.Guid_0;
            this.fromPosition = fromPosition;
            this.toPosition = toPosition;
            commands = new List<ICommand>();
        }

        /// <summary>
        /// The new command reuses this instance's from and to positions, since the state tuple
        /// carries only link and node.
        /// </summary>
        public ICommand Create(object state)
        {
            Tuple<SlotPair, WorldState> tuple = (Tuple<SlotPair, WorldState>)state;
            SlotPair link = tuple.Item1;
            WorldState movedNode = tuple.Item2;
            return new InsertNodeAtPositionCommand(movedNode, link, fromPosition, toPosition);
        }

        ICommand ICommandFactory.Rebind(object state) => Create(state);

        public void Execute()
        {
            // The move is added first so Undo reverses it last, after the links and the removed
            // link are restored.
            commands.Add(new NodeMoveCommand(node, fromPosition, toPosition));
            // A null link here throws on the next line when either stored port is no longer found.
            SlotPair link = FindOriginalLink();
            Slot source = link.PipeSegment1;
            Slot target = link.PipeSegment2;
            commands.Add(new NodeState(link, NodeState.NodeStateKind.const_0, true, false));
            // Null ports from either finder throw when Int32_0 is read.
            Slot inputSlot = new Slot(node, FindInputPort(link).Id);
            Slot outputSlot = new Slot(node, FindOutputPort(link).Id);
            SlotPair incoming = new SlotPair(source, inputSlot);
            SlotPair outgoing = new SlotPair(target, outputSlot);
            commands.Add(new CreateLinksCommand(new[]
            {
                incoming,
                outgoing
            }, true));
            commands.ForEach(delegate(ICommand command)
            {
                command.Execute();
            });
        }

        public void Redo()
        {
            commands.ForEach(delegate(ICommand command)
            {
                command.Redo();
            });
        }

        public void Undo()
        {
            commands.Reverse<ICommand>().ForEach(delegate(ICommand command)
            {
                command.Undo();
            });
        }

        public string Description => string.Format(Messages.MoveNode, node.Source.Name);

        private ConnectorModel FindInputPort(SlotPair link)
        {
            return node.ForwardLinkedNodes.Where(port => port.IsActive && !node.ContainsLinks<int>(port.Id) && Slot.AreOpposed(link.PipeSegment1, new Slot(node, port.Id))).FirstOrDefault();
        }

        private ConnectorModel FindOutputPort(SlotPair link)
        {
            // Output port must be free, have Boolean_0 set, and be opposed to the link's target
            // slot.
            return node.ForwardNodesKind2.Where(port => port.IsActive && !node.ContainsLinks<int>(port.Id) && Slot.AreOpposed(new Slot(node, port.Id), link.PipeSegment2)).FirstOrDefault();
        }

        /// <summary>
        /// Finds the link's ports again by Guid; null if either is missing.
        /// </summary>
        private SlotPair FindOriginalLink()
        {
            var sourcePort = sourceNode.AllNodes.FirstOrDefault(new Func<ConnectorModel, bool>(IsSourcePort));
            var targetPort = targetNode.AllNodes.FirstOrDefault(new Func<ConnectorModel, bool>(IsTargetPort));
            return sourcePort != null && targetPort != null ? new SlotPair(new Slot(sourceNode, sourcePort.Id), new Slot(targetNode, targetPort.Id)) : null;
        }

        private bool IsSourcePort(ConnectorModel port)
        {
            return port.Guid_0 == sourcePortId;
        }

        private bool IsTargetPort(ConnectorModel port)
        {
            return port.Guid_0 == targetPortId;
        }
    }
}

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
            sourceNode = link.GClass205_0.GClass197_0;
            sourcePortId = link.GClass205_0.GClass65_0.Guid_0;
            targetNode = link.GClass205_1.GClass197_0;
            targetPortId = link.GClass205_1.GClass65_0.Guid_0;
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
            Slot source = link.GClass205_0;
            Slot target = link.GClass205_1;
            commands.Add(new NodeState(link, NodeState.NodeStateKind.const_0, true, false));
            // Null ports from either finder throw when Int32_0 is read.
            Slot inputSlot = new Slot(node, FindInputPort(link).Int32_0);
            Slot outputSlot = new Slot(node, FindOutputPort(link).Int32_0);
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

        public string Description => string.Format(Messages.MoveNode, node.Source.String_0);

        private ConnectorModel FindInputPort(SlotPair link)
        {
            return node.ForwardLinkedNodes.Where(port => port.Boolean_0 && !node.ContainsLinks<int>(port.Int32_0) && Slot.AreOpposed(link.GClass205_0, new Slot(node, port.Int32_0))).FirstOrDefault();
        }

        private ConnectorModel FindOutputPort(SlotPair link)
        {
            // Output port must be free, have Boolean_0 set, and be opposed to the link's target
            // slot.
            return node.ForwardNodesKind2.Where(port => port.Boolean_0 && !node.ContainsLinks<int>(port.Int32_0) && Slot.AreOpposed(new Slot(node, port.Int32_0), link.GClass205_1)).FirstOrDefault();
        }

        /// <summary>
        /// Finds the link's ports again by Guid; null if either is missing.
        /// </summary>
        private SlotPair FindOriginalLink()
        {
            var sourcePort = sourceNode.AllNodes.FirstOrDefault(new Func<ConnectorModel, bool>(IsSourcePort));
            var targetPort = targetNode.AllNodes.FirstOrDefault(new Func<ConnectorModel, bool>(IsTargetPort));
            return sourcePort != null && targetPort != null ? new SlotPair(new Slot(sourceNode, sourcePort.Int32_0), new Slot(targetNode, targetPort.Int32_0)) : null;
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

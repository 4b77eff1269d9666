using System;
using System.Collections.Generic;
using ns1;

namespace App.Diagram
{
    /// <summary>
    /// Undoable placement of a copied node on a board together with its links.
    /// </summary>
    public class NodeRemovalCommand : CommandBase, IDisposable, ICommand, ICommandFactory
    {
        private readonly Board board;
        private readonly WorldState node;
        private readonly CreateLinksCommand linksCommand;
        private bool isExecuted;
        private bool isUndone;

        public NodeRemovalCommand(Board board, WorldState node, List<SlotPair> links)
        {
            this.board = board;
            this.node = node;
            // Links are built up front but only created when Execute runs.
            linksCommand = new CreateLinksCommand(links, true);
        }

        public void Execute()
        {
            board.AddRegion(node);
            method_8(NodeAction.Added, node, false, false);
            linksCommand.Execute();
            isExecuted = true;
        }

        /// <summary>
        /// Links are undone before the region is detached, the reverse of Execute.
        /// </summary>
        public void Undo()
        {
            method_8(NodeAction.Removing, node, false, false);
            linksCommand.Undo();
            board.DetachRegion(node);
            isExecuted = false;
            isUndone = true;
            method_8(NodeAction.Removed, node, false, false);
        }

        public void Redo()
        {
            board.AttachRegion(node);
            method_8(NodeAction.Added, node, false, false);
            linksCommand.Redo();
            isUndone = false;
            isExecuted = true;
        }

        /// <summary>
        /// State must be a Tuple of link list, node and board in that order.
        /// </summary>
        public virtual ICommand Create(object state)
        {
            List<SlotPair> links;
            WorldState copiedNode;
            Board targetBoard;
            Tuple<List<SlotPair>, WorldState, Board> tuple = (Tuple<List<SlotPair>, WorldState, Board>)state;
            links = tuple.Item1;
            copiedNode = tuple.Item2;
            targetBoard = tuple.Item3;
            return new NodeRemovalCommand(targetBoard, copiedNode, links);
        }

        ICommand ICommandFactory.Rebind(object state) => Create(state);

        /// <summary>
        /// After Undo the region is destroyed through the board; if never executed the node is
        /// disposed directly; while executed the board keeps it.
        /// </summary>
        public virtual void Dispose()
        {
            if (isUndone)
            {
                board.DestroyRegion(node);
            } else if (!isExecuted)
            {
                node.Dispose();
            }
        }

        public virtual string Description => string.Format(Messages.CopyNode, node.Source.Name);
    }
}

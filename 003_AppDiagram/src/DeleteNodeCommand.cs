/*
 * Deletes one node or a set of nodes and keeps what is needed to restore them. The constructor
 * records the links touching the nodes in a NodeBatch. Execute and Redo run that batch and then
 * detach the nodes, while Undo reattaches the nodes before undoing the batch. A Removing
 * notification always comes before detaching. Suspend or Hold can send it early, and a flag stops
 * Execute or Redo from sending it twice. A second flag tracks whether the nodes are detached, and
 * Dispose destroys their regions only in that state.
 */
using ns1;
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Diagram
{
    public class DeleteNodeCommand : CommandBase, IDisposable,
        ICommand, ICommandFactory, ISuspendableCommand
    {
        private readonly WorldState node;
        private readonly Board board;
        /// <summary>
        /// Holds the pairs gathered in the constructor and is built with true. It runs before
        /// detaching and is undone after reattaching.
        /// </summary>
        private readonly NodeBatch linkBatch;
        private bool isDeleted;
        private bool removingNotified;

        public DeleteNodeCommand(Board board, WorldState node)
        {
            this.board = board;
            this.node = node;
            List<SlotPair> links = new List<SlotPair>();
            // Makes one pair for each target of each connector that has links. A node with no
            // linked connectors gives an empty batch.
            foreach (int id in node.NodesWithLinks.Select(connector => connector.Id))
            {
                foreach (Slot target in node.FindLinks(id))
                {
                    links.Add(new SlotPair(new Slot(node, id), target));
                }
            }
            this.linkBatch = new NodeBatch(links, true);
        }

        public virtual void Dispose()
        {
            // A node that was restored by Undo is still on the board, so its region is destroyed
            // only while it is detached.
            if (this.isDeleted)
            {
                this.board.DestroyRegion(this.node);
            }
        }

        /// <summary>
        /// State must be Tuple&lt;WorldState, Board&gt;. The links are read again from the given
        /// node.
        /// </summary>
        public virtual ICommand CreateInstance(object state)
        {
            Tuple<WorldState, Board> tuple = (Tuple<WorldState, Board>)state;
            WorldState node = tuple.Item1;
            Board board = tuple.Item2;
            return new DeleteNodeCommand(board, node);
        }

        ICommand ICommandFactory.Rebind(object state) => CreateInstance(state);

        public virtual void Suspend()
        {
            this.NotifyNodeChanged(NodeAction.Removing, this.node, false, false);
            this.removingNotified = true;
        }

        public virtual void Execute()
        {
            // The flag is cleared here, so an Execute or Redo after a later Undo sends Removing
            // itself.
            if (!this.removingNotified)
            {
                this.NotifyNodeChanged(NodeAction.Removing, this.node, false, false);
            }
            this.removingNotified = false;
            this.linkBatch.Execute();
            this.board.DetachRegion(this.node);
            this.NotifyNodeChanged(NodeAction.Removed, this.node, false, false);
            this.isDeleted = true;
        }

        public virtual void Finish()
        {
        }

        public virtual void Undo()
        {
            // The reverse of Execute: attach the node, announce Added, then undo the link batch.
            this.board.AttachRegion(this.node);
            this.NotifyNodeChanged(NodeAction.Added, this.node, false, false);
            this.linkBatch.Undo();
            this.isDeleted = false;
        }

        public virtual void Hold()
        {
            this.NotifyNodeChanged(NodeAction.Removing, this.node, false, false);
            this.removingNotified = true;
        }

        public virtual void Redo()
        {
            if (!this.removingNotified)
            {
                this.NotifyNodeChanged(NodeAction.Removing, this.node, false, false);
            }
            this.removingNotified = false;
            this.linkBatch.Redo();
            this.board.DetachRegion(this.node);
            this.NotifyNodeChanged(NodeAction.Removed, this.node, false, false);
            this.isDeleted = true;
        }

        public virtual string Description
        {
            get
            {
                return string.Format(Messages.DeleteNode,
                  node.Definition.Name);
            }
        }
    }

    class DeleteNodesCommand : CommandBase, IDisposable,
        ICommand, ISuspendableCommand
    {
        private readonly Board board;
        /// <summary>
        /// A copy of the caller's list. It is used for the membership tests below and for every
        /// detach and attach.
        /// </summary>
        private readonly List<WorldState> nodes;
        private readonly NodeBatch linkBatch;
        private bool isDeleted;
        private bool removingNotified;

        public DeleteNodesCommand(Board board, List<WorldState> nodes)
        {
            this.board = board;
            this.nodes = new List<WorldState>(nodes);
            List<SlotPair> links = new List<SlotPair>();
            foreach (WorldState node in this.nodes)
            {
                foreach (int id in node.NodesWithLinks.Select(connector => connector.Id))
                {
                    IEnumerable<Slot> targets =
                        node.FindLinks(id);
                    foreach (Slot target in targets)
                    {
                        // The connectors hold the links of both ends, so links from and to nodes
                        // outside the selection are all taken here. A link into another node of the
                        // same selection is skipped; it is taken once, from its target side, by the
                        // backward loop below.
                        if (!this.nodes.Contains(target.Owner))
                        {
                            SlotPair link =
                                new SlotPair(new Slot(node, id), target);
                            links.Add(link);
                        }
                    }
                }
                // Incoming links are kept only when their source is also being deleted; incoming
                // links from nodes outside the selection were collected by the loop above.
                foreach (int id in node.BackwardLinkedNodes.Select(connector => connector.Id))
                {
                    Slot source = node.FindFirstLink(id);
                    // For example, with both A and B selected and a link from A's output to B's
                    // input, the forward pass over A skips it because B is selected. The backward
                    // pass over B finds A as the first source and adds it once as (B input, A
                    // output). Only the first source of each incoming connector is looked up.
                    if (this.nodes.Contains(source.Owner))
                    {
                        SlotPair link =
                            new SlotPair(new Slot(node, id), source);
                        links.Add(link);
                    }
                }
            }
            // The batch mixes pairs to outside nodes with pairs inside the selection. Each link is
            // recorded once, so running the batch touches it only once.
            this.linkBatch = new NodeBatch(links, true);
        }

        public void Dispose()
        {
            if (this.isDeleted)
            {
                foreach (WorldState node in this.nodes)
                {
                    this.board.DestroyRegion(node);
                }
            }
        }

        public void Suspend()
        {
            this.NotifyNodesRemoving(this.nodes);
            this.removingNotified = true;
        }

        public void Execute()
        {
            if (!this.removingNotified)
            {
                this.NotifyNodesRemoving(this.nodes);
            }
            this.removingNotified = false;
            this.linkBatch.Execute();
            // isDeleted is set before Removed is sent, so Dispose would destroy the regions even
            // if a listener throws.
            this.nodes.ForEach(new Action<WorldState>(this.DetachNode));
            this.isDeleted = true;
            this.NotifyNodesRemoved(this.nodes);
        }

        public void Hold()
        {
            this.NotifyNodesRemoving(this.nodes);
            this.removingNotified = true;
        }

        public void Redo()
        {
            if (!this.removingNotified)
            {
                this.NotifyNodesRemoving(this.nodes);
            }
            this.removingNotified = false;
            this.linkBatch.Redo();
            // Does the same detach as Execute. It goes through its own method, but only the link
            // step differs, using Redo.
            this.nodes.ForEach(new Action<WorldState>(this.DetachNodeOnRedo));
            this.isDeleted = true;
            this.NotifyNodesRemoved(this.nodes);
        }

        public void Finish()
        {
        }

        public void Undo()
        {
            // All nodes are attached and announced before the links are restored, so every pair in
            // the batch has its owner back on the board.
            this.nodes.ForEach(new Action<WorldState>(this.AttachNode));
            this.NotifyNodesAdded(this.nodes);
            this.linkBatch.Undo();
            this.isDeleted = false;
        }

        public string Description
        {
            get
            {
                return string.Format(Messages.DeleteNodes, nodes.Count);
            }
        }

        private void DetachNode(WorldState node)
        {
            this.board.DetachRegion(node);
        }

        private void DetachNodeOnRedo(WorldState node)
        {
            this.board.DetachRegion(node);
        }

        private void AttachNode(WorldState node)
        {
            this.board.AttachRegion(node);
        }
    }
}

/*
 * Deletes a mixed selection by splitting it into WorldState nodes and ColoredShape groups and
 * passing each kind to its own sub-command. A sub-command is built only when its kind is present.
 * Execute, Redo and Undo each run the node part before the group part. Suspend, Hold and Finish
 * reach only the node part. Removed groups come back on Undo with an Added notification.
 */
using MoreLinq;
using ns1;
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Diagram
{
    class DeleteGraphObjectsCommand : CommandBase, IDisposable,
        ICommand, ICommandFactory, ISuspendableCommand
    {
        /// <summary>
        /// Taken from the whole input, so the description counts every shape given, including any
        /// that is neither a node nor a group.
        /// </summary>
        private readonly int count;
        private readonly DeleteNodesCommand deleteNodes;
        private readonly DeleteGroupsCommand deleteGroups;

        public void Dispose()
        {
            deleteNodes?.Dispose();
        }

        public DeleteGraphObjectsCommand(Board board, List<Shape> shapes)
        {
            this.count = shapes.Count;
            List<WorldState> nodes = new List<WorldState>(
                shapes
                .Where(shape => shape is WorldState)
                .Select(shape => (WorldState)shape));
            List<ColoredShape> groups = new List<ColoredShape>(
                shapes
                .Where(shape => shape is ColoredShape)
                .Select(shape => (ColoredShape)shape));
            if (nodes.Count > 0)
            {
                this.deleteNodes = new DeleteNodesCommand(board, nodes);
            }
            if (groups.Count > 0)
            {
                // Passed so the groups' Added notification on Undo knows whether nodes return in
                // the same undo.
                bool hasNodes = nodes.Count > 0;
                this.deleteGroups = new DeleteGroupsCommand(board, groups, hasNodes);
            }
        }

        public ICommand CreateInstance(object state)
        {
            // State must be Tuple<List<Shape>, Board>. The new command rebuilds its sub-commands
            // from those shapes.
            Tuple<List<Shape>, Board> tuple = (Tuple<List<Shape>, Board>)state;
            List<Shape> shapes = tuple.Item1;
            Board board = tuple.Item2;
            return new DeleteGraphObjectsCommand(board, shapes);
        }

        ICommand ICommandFactory.Rebind(object state) => CreateInstance(state);

        public void Suspend()
        {
            this.deleteNodes?.Suspend();
        }

        public void Execute()
        {
            this.deleteNodes?.Execute();
            this.deleteGroups?.Execute();
        }

        public void Hold()
        {
            this.deleteNodes?.Hold();
        }

        public void Redo()
        {
            this.deleteNodes?.Redo();
            this.deleteGroups?.Redo();
        }

        public void Finish()
        {
            this.deleteNodes?.Finish();
        }

        public void Undo()
        {
            // Undo keeps the Execute order: the node part is restored first, then the groups.
            this.deleteNodes?.Undo();
            this.deleteGroups?.Undo();
        }

        public string Description
        {
            get
            {
                return string.Format(Messages.DeleteGraphObjects, count);
            }
        }
    }

    /// <summary>
    /// Removes group markers with Removing and Removed notifications around the batch. Undo adds
    /// them back in one call and sends a single Added notification.
    /// </summary>
    class DeleteGroupsCommand : CommandBase,
        ICommand
    {
        private readonly Board board;
        private readonly List<ColoredShape> groups;
        private readonly bool hasNodes;

        public DeleteGroupsCommand(Board board, List<ColoredShape> groups, bool hasNodes = false)
        {
            this.board = board;
            // Copies the list, so later changes to the caller's list do not change what is deleted
            // or restored.
            this.groups = new List<ColoredShape>(groups);
            this.hasNodes = hasNodes;
        }

        public void Execute()
        {
            this.NotifyGroupsRemoving(this.groups);
            this.groups.ForEach(new Action<ColoredShape>(this.RemoveGroup));
            this.NotifyGroupsRemoved(this.groups);
        }

        public void Redo()
        {
            this.Execute();
        }

        public void Undo()
        {
            this.board.AddMarkers(this.groups);
            this.NotifyGroupsAdded(this.groups, this.hasNodes);
        }

        public string Description
        {
            get
            {
                return string.Format(Messages.DeleteGroups, groups.Count);
            }
        }

        private void RemoveGroup(ColoredShape group)
        {
            this.board.RemoveMarker(group);
        }
    }
}

/*
 * Undoable diagram edits: each class captures what it needs when constructed, applies it in
 * Execute, reverses it in Undo, and in Redo either repeats Execute or calls its parts' Redo.
 * Composite commands split the work into sub-commands and call them in a fixed order. Copying a
 * mixed selection keeps the relative layout of nodes and groups around a target location and first
 * adds any child boards the copied nodes need. Most classes can also build a fresh command of
 * their kind from a state object through CreateInstance or Rebind, reusing settings of the current
 * instance.
 */
using ns1;
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Diagram
{
    /// <summary>
    /// After the per-link actions run, the link list goes to a base-class operation when
    /// notifyLinks is set: the horizontal one after Execute or Redo, the vertical one after Undo.
    /// </summary>
    public class CreateLinksCommand : ConnectionCommandBase,
        ICommand, ICommandFactory
    {
        /// <summary>
        /// Holds one action per input pair, in input order, each built with false as its second
        /// argument.
        /// </summary>
        private readonly List<ModelAction> actions;
        private readonly bool notifyLinks;

        public CreateLinksCommand(IEnumerable<SlotPair> links, bool notifyLinks = true)
        {
            // ToList creates the actions once, here. An empty links sequence gives a command whose
            // actions do nothing and whose notify step gets an empty list.
            this.actions = links.Select(link => new ModelAction(link, false)).ToList();
            this.notifyLinks = notifyLinks;
        }

        /// <summary>
        /// State must be a List&lt;SlotPair&gt;, or the cast throws InvalidCastException. The new
        /// command keeps this command's notifyLinks setting.
        /// </summary>
        public ICommand CreateInstance(object state)
        {
            CreateLinksCommand command = new CreateLinksCommand((List<SlotPair>)state, this.notifyLinks);
            // This copies the handlers subscribed at this moment. Handlers added to this command
            // later do not reach the new one, and a null event adds nothing.
            command.LinkCreated += this.LinkCreated;
            return command;
        }

        ICommand ICommandFactory.Rebind(object state) => CreateInstance(state);

        public void Execute()
        {
            // The links are collected before the actions run, so the notify step receives the
            // pairs as the actions report them at that point.
            List<SlotPair> links = this.GetLinks();
            this.actions.ForEach(action => action.Execute());
            if (this.notifyLinks)
            {
                this.RunHorizontalOperation(links);
            }
        }

        public void Undo()
        {
            // Undo uses the same order as Execute: read the links, run the actions, then notify.
            List<SlotPair> links = this.GetLinks();
            this.actions.ForEach(action => action.Undo());
            if (this.notifyLinks)
            {
                this.RunVerticalOperation(links);
            }
        }

        public void Redo()
        {
            List<SlotPair> links = this.GetLinks();
            this.actions.ForEach(action => action.Redo());
            if (this.notifyLinks)
            {
                this.RunHorizontalOperation(links);
            }
        }

        public string Description
        {
            get
            {
                return string.Format(Messages.CreateLinks, BuildPairDescription(GetLinks()));
            }
        }

        /// <summary>
        /// Handlers on this event are passed on to every instance made by CreateInstance.
        /// </summary>
        public event Action<WorldState, WorldState> LinkCreated;

        private List<SlotPair> GetLinks()
        {
            // Skips actions whose GetLink returns null, so the description and the notify step see
            // only the pairs that still resolve.
            return actions.Select(action => action.GetLink()).Where(link => link != null).ToList();
        }
    }

    /// <summary>
    /// Copies a mixed selection by sending WorldState copies to CopyNodesCommand and ColoredShape
    /// copies to CopyGroupsCommand. A sub-command exists only when its kind is present, which is
    /// why every call on it uses ?.
    /// </summary>
    class CopyGraphObjectsCommand : CommandBase, IDisposable,
        ICommand, ICommandFactory
    {
        protected readonly List<Shape> items;
        protected readonly Point2 location;
        protected readonly Board ownerBoard;
        private readonly CopyNodesCommand copyNodes;
        private readonly CopyGroupsCommand copyGroups;
        /// <summary>
        /// Models needed by the copied nodes that are not yet children of ownerBoard, in
        /// topological order. The list is empty when collectChildBoards is false.
        /// </summary>
        private readonly List<NodeModel> childBoards;

        /// <summary>
        /// Only the node part is disposed. When the selection held no nodes, copyNodes is null and
        /// nothing happens.
        /// </summary>
        public void Dispose()
        {
            copyNodes?.Dispose();
        }

        public CopyGraphObjectsCommand(List<Shape> copies, Board board, List<Shape> originals, Point2 location, Board ownerBoard, bool collectChildBoards = true)
        {
            List<WorldState> nodes = new List<WorldState>(originals.OfType<WorldState>());
            List<ColoredShape> groups = new List<ColoredShape>(originals.OfType<ColoredShape>());
            List<WorldState> nodeCopies = new List<WorldState>(copies.OfType<WorldState>());
            List<ColoredShape> groupCopies = new List<ColoredShape>(copies.OfType<ColoredShape>());
            // Each kind keeps its offset from the selection's minimum. For example, with a node at
            // (10,20), a group at (4,30) and location (100,100), the origin is (4,20). Nodes then
            // start at (106,100) and groups at (100,110). Min throws on an empty sequence, so
            // originals must not be empty.
            Point2 origin = this.GetMinimum(originals);
            if (nodes.Count > 0)
            {
                Point2 nodeOffset = Point2.Subtract(this.GetMinimum(nodes), origin);
                this.copyNodes = new CopyNodesCommand(nodeCopies, board, nodes, Point2.Add(location, nodeOffset));
            }
            if (groups.Count > 0)
            {
                bool hasNodes = nodes.Count > 0;
                Point2 groupOffset = Point2.Subtract(this.GetMinimum(groups), origin);
                // hasNodes tells the groups' Added notification whether nodes are being added in
                // the same copy.
                this.copyGroups = new CopyGroupsCommand(groupCopies, board, groups, Point2.Add(location, groupOffset), hasNodes);
            }
            this.items = new List<Shape>(originals);
            this.location = location;
            this.ownerBoard = ownerBoard;
            // Only copies with a Component add child boards. CreateInstance passes false, so
            // rebound copies never add child boards again.
            this.childBoards = collectChildBoards ? CollectChildBoards(nodeCopies.Where(node => node.Component != null)).ToList() : new List<NodeModel>();
        }

        /// <summary>
        /// State must be Tuple&lt;List&lt;Shape&gt;, Board&gt;. The new copies are laid out from
        /// the stored originals at the same location.
        /// </summary>
        public virtual ICommand CreateInstance(object state)
        {
            Tuple<List<Shape>, Board> tuple = (Tuple<List<Shape>, Board>)state;
            return new CopyGraphObjectsCommand(tuple.Item1, tuple.Item2, this.items, this.location, this.ownerBoard, false);
        }

        ICommand ICommandFactory.Rebind(object state) => CreateInstance(state);

        public virtual void Execute()
        {
            // Child boards are added before the nodes are copied. Undo removes them only after the
            // nodes are undone, which mirrors this order.
            AddChildBoards(this.childBoards, this.ownerBoard);
            this.copyNodes?.Execute();
            this.copyGroups?.Execute();
        }

        public virtual void Redo()
        {
            AddChildBoards(this.childBoards, this.ownerBoard);
            this.copyNodes?.Redo();
            this.copyGroups?.Redo();
        }

        public virtual void Undo()
        {
            this.copyNodes?.Undo();
            this.copyGroups?.Undo();
            RemoveChildBoards(this.childBoards, this.ownerBoard);
        }

        public virtual string Description
        {
            get
            {
                return string.Format(Messages.CopyGraphObjects, items.Count);
            }
        }

        /// <summary>
        /// X and Y are minimised separately, so the result can be a corner that no shape occupies.
        /// </summary>
        private Point2 GetMinimum(IEnumerable<Shape> shapes)
        {
            float minX = shapes.Min(shape => shape.Location.X);
            float minY = shapes.Min(shape => shape.Location.Y);
            return new Point2(minX, minY);
        }

        private IEnumerable<NodeModel> CollectChildBoards(IEnumerable<WorldState> nodes)
        {
            // Distinct drops a model that several nodes share. The same list is passed to the
            // sorter and then returned.
            List<NodeModel> list = nodes.SelectMany(node => NodeModelResolver.GetNodeModels(node)).Where(new Func<NodeModel, bool>(this.IsNewChildBoard)).Distinct().ToList();
            TopologicalSorter sorter = new TopologicalSorter();
            sorter.Sort(list);
            return list;
        }

        private bool IsNewChildBoard(NodeModel model)
        {
            // Keeps only models whose source is visible and whose Identifier does not match any
            // child board already on ownerBoard.
            return model.SourceIsVisible && !this.ownerBoard.ChildBoards.Any(child => child.Identifier == model.Identifier);
        }
    }

    /// <summary>
    /// Places group copies on the board and removes them again on Undo.
    /// </summary>
    class CopyGroupsCommand : CommandBase,
        ICommand, ICommandFactory
    {
        private readonly Board board;
        private readonly List<ColoredShape> groups;
        private readonly bool hasNodes;
        private readonly Point2 location;

        public CopyGroupsCommand(List<ColoredShape> copies, Board board, List<ColoredShape> originals, Point2 location, bool hasNodes = false)
        {
            this.board = board;
            // All copies shift by one offset. For example, with originals at (5,5) and (15,8) and
            // location (50,50), the offset is (45,45) and the copies land at (50,50) and (60,53).
            Point2 offset = Point2.Subtract(location, this.GetMinimum(originals));
            this.groups = new List<ColoredShape>(copies);
            // Zip pairs copies with originals by index and stops at the shorter list. The copies
            // are positioned here in the constructor, before Execute runs.
            foreach (Tuple<ColoredShape, ColoredShape> pair in this.groups.Zip(originals, Tuple.Create))
            {
                pair.Item1.Location = Point2.Add(pair.Item2.Location, offset);
            }
            this.hasNodes = hasNodes;
            this.location = location;
        }

        public ICommand CreateInstance(object state)
        {
            Tuple<List<ColoredShape>, Board> tuple = (Tuple<List<ColoredShape>, Board>)state;
            // The placed copies act as the originals, so the new copies repeat this layout at the
            // same location.
            return new CopyGroupsCommand(tuple.Item1, tuple.Item2, this.groups, this.location, this.hasNodes);
        }

        ICommand ICommandFactory.Rebind(object state) => CreateInstance(state);

        public void Execute()
        {
            // Redo reuses this, so each Redo adds the same marker objects again and sends an Added
            // notification with hasNodes.
            this.board.AddMarkers(this.groups);
            this.NotifyGroupsAdded(this.groups, this.hasNodes);
        }

        public void Undo()
        {
            // Removing is announced before any marker goes and Removed after all are gone, so
            // listeners see the whole batch at once.
            this.NotifyGroupsRemoving(this.groups);
            this.groups.ForEach(new Action<ColoredShape>(this.RemoveGroup));
            this.NotifyGroupsRemoved(this.groups);
        }

        public void Redo()
        {
            this.Execute();
        }

        public string Description
        {
            get
            {
                return string.Format(Messages.CopyGroups, groups.Count.ToString());
            }
        }

        private Point2 GetMinimum(IEnumerable<ColoredShape> shapes)
        {
            float minX = shapes.Min(shape => shape.Location.X);
            float minY = shapes.Min(shape => shape.Location.Y);
            return new Point2(minX, minY);
        }

        private void RemoveGroup(ColoredShape group)
        {
            this.board.RemoveMarker(group);
        }
    }

    /// <summary>
    /// Swaps shapes for a new component node in three steps: add the node, delete the old shapes,
    /// then create links. Undo runs the steps in reverse, so each one is undone against the state
    /// it left.
    /// </summary>
    public class ReplaceComponentCommand : CommandBase, IDisposable,
        ICommand, ICommandFactory
    {
        private readonly DeleteGraphObjectsCommand deleteObjects;
        private readonly CreateNode2 createNode;
        private readonly CreateLinksCommand createLinks;

        public ReplaceComponentCommand(Board board, List<Shape> shapes,
            WorldState node,
            IEnumerable<SlotPair> links)
        {
            this.deleteObjects =
                new DeleteGraphObjectsCommand(board, shapes);
            this.createNode =
                new CreateNode2(board, node);
            // Count() enumerates the sequence. When it is empty no link command is made, and every
            // later call skips it through ?.
            this.createLinks = links.Count() > 0
                ? new CreateLinksCommand(links)
                : null;
        }

        public void Dispose()
        {
            this.deleteObjects.Dispose();
            this.createNode.Dispose();
        }

        public ICommand CreateInstance(object state)
        {
            return null;
        }

        ICommand ICommandFactory.Rebind(object state) => CreateInstance(state);

        public void Execute()
        {
            this.createNode.Execute();
            this.deleteObjects.Execute();
            this.createLinks?.Execute();
        }

        public void Redo()
        {
            this.createNode.Redo();
            this.deleteObjects.Redo();
            this.createLinks?.Redo();
        }

        public void Undo()
        {
            this.createLinks?.Undo();
            this.deleteObjects.Undo();
            this.createNode.Undo();
        }

        public string Description
        {
            get { return Messages.ReplaceByComponentInstance; }
        }
    }

    /// <summary>
    /// Stores both the old and new bounds, so Execute and Undo just assign one set and send a
    /// Resized notification. Redo is the same as Execute.
    /// </summary>
    public class ResizeGroupCommand : CommandBase,
        ICommand, ICommandFactory
    {
        private readonly ColoredShape group;
        private readonly Point2 oldLocation;
        private readonly Point2 newLocation;
        private readonly Point2 oldSize;
        private readonly Point2 newSize;

        public ResizeGroupCommand(ColoredShape group,
            Point2 oldLocation, Point2 newLocation,
            Point2 oldSize, Point2 newSize)
        {
            this.group = group;
            this.oldLocation = oldLocation;
            this.newLocation = newLocation;
            this.oldSize = oldSize;
            this.newSize = newSize;
        }

        /// <summary>
        /// State must be a ColoredShape. The same stored locations and sizes are then applied to
        /// that group.
        /// </summary>
        public ICommand CreateInstance(object state)
        {
            return new ResizeGroupCommand((ColoredShape)state,
                this.oldLocation, this.newLocation,
                this.oldSize, this.newSize);
        }

        ICommand ICommandFactory.Rebind(object state) => CreateInstance(state);

        public void Execute()
        {
            this.group.Location = this.newLocation;
            this.group.Size = this.newSize;
            this.NotifyGroupChanged(GroupAction.Resized, this.group, false, false);
        }

        public void Redo()
        {
            this.Execute();
        }

        public void Undo()
        {
            this.group.Location = this.oldLocation;
            this.group.Size = this.oldSize;
            this.NotifyGroupChanged(GroupAction.Resized, this.group, false, false);
        }

        public string Description
        {
            get { return string.Format(Messages.ResizeGroup, this.group.Label); }
        }
    }

    /// <summary>
    /// The moving is done by the base MoveItemsCommand on the board entries inside the group's
    /// bounds at construction time, shifted by offset.
    /// </summary>
    public class MoveGroupCommand : MoveItemsCommand,
        ICommand, ICommandFactory
    {
        private readonly ColoredShape group;

        public MoveGroupCommand(Board board, ColoredShape group, Point2 offset) :
            base(board.EntriesIn(group.Bounds), offset)
        {
            this.group = group;
        }

        public ICommand CreateInstance(object state)
        {
            // State must be Tuple<ColoredShape, Board>. The entries are found again on that board
            // using the group's current bounds.
            Tuple<ColoredShape, Board> tuple = (Tuple<ColoredShape, Board>)state;
            ColoredShape group = tuple.Item1;
            Board board = tuple.Item2;
            return new MoveGroupCommand(board, group, this.offset);
        }

        ICommand ICommandFactory.Rebind(object state) => CreateInstance(state);

        public override string Description
        {
            get
            {
                return string.Format(Messages.MoveGroup, group.Label);
            }
        }
    }
}

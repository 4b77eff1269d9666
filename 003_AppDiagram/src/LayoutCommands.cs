/*
 * Adds layout and editing operations on top of CommandBase: moving, copying and renaming nodes,
 * aligning and spacing node selections, connecting ports, and moving or resizing groups. Each
 * operation builds a command and runs it through the inherited Execute helpers or straight on
 * Executor. Moves of a selection clone the selected shapes with CloneItem and hand clones and
 * originals to a command that targets CurrentBoard and ActiveBoard. Two selections are in play:
 * IsMovable, CanAlign and CanSpace check the inherited Selection, while MoveSelection and
 * CurrentCategory act on the editor context's. ResetSelection writes ExpandSelection of the first
 * into the second.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using ns1;
#endregion

namespace App.Diagram
{
    public class LayoutCommands : CommandBase
    {
        protected readonly NodeFactory nodeFactory;
        protected readonly IEditorContext editorContext;
        /// <summary>
        /// Set by CopyNode; the next MoveNode refreshes the executor and clears it, so only the
        /// first move after a copy triggers the refresh.
        /// </summary>
        protected bool PendingRefresh;

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public LayoutCommands(NodeFactory nodeFactory) : base()
        {
            this.nodeFactory = nodeFactory;
            // The editor context is looked up once here and kept, unlike Executor, which
            // CommandBase resolves on every use.
            this.editorContext = ServiceLocator.Resolve<IEditorContext>();

        }
        #endregion

        public virtual void ResetSelection()
        {
            this.editorContext.Selection = ExpandSelection(this.Selection);
        }

        public virtual void MoveSelection(Point2 position)
        {
            // The editor context's selection must be a node, a collection or a group. Any other
            // value, null included, reaches MoveGroupTo as a null group, and MoveGroupTo
            // dereferences the group. IsMovable checks the inherited Selection, not this one.
            if (this.editorContext.Selection is WorldState)
                this.MoveNodeTo(this.editorContext.Selection as WorldState, position);
            else if (this.editorContext.Selection is ShapeCollection)
                this.MoveCollectionTo(this.editorContext.Selection as ShapeCollection, position);
            else
                this.MoveGroupTo(this.editorContext.Selection as ColoredShape, position);
        }

        /// <summary>
        /// Asks the program to show a node's editor, owned by the given window (the canvas does on
        /// a double-click).
        /// </summary>
        public event Action<WorldState, Control> ShowNodeEditor;

        public virtual void AttachControl(WorldState node, Control control)
        {
            // With no subscriber to ShowNodeEditor nothing happens.
            this.ShowNodeEditor?.Invoke(node, control);
        }

        public virtual void RemoveNode(WorldState node)
        {
            this.ExecuteItem(new CreateNode2(this.CurrentBoard, node), (Shape)node);
        }

        public virtual void HandleKeyDown(object sender, KeyEventArgs e)
        {
        }

        public virtual bool CompareRanges(
          Slot first,
          Slot second)
        {
            return Slot.AreOpposed(first, second);
        }

        /// <summary>
        /// Checks whether the selection is a collection made only of nodes.
        /// </summary>
        private static bool IsNodeCollection(ISelection selection)
        {
            // An empty collection passes, since All is true for no items; CanAlign and CanSpace
            // then leave the decision to LayoutHelper.
            if (!(selection is ShapeCollection))
                return false;
            ReadOnlyCollection<Shape> items = (selection as ShapeCollection).Items;
            return Enumerable.All<Shape>((IEnumerable<Shape>)items, 
                (Func<Shape, bool>)(item => item is WorldState));
        }

        public bool CanAlign()
        {
            // Align is offered only for a node-only collection whose selected nodes LayoutHelper
            // does not report as degenerate.
            if (!LayoutCommands.IsNodeCollection(this.Selection))
                return false;
            return LayoutCommands.IsAlignable(this.SelectedLeaves);
        }

        protected static bool IsAlignable(List<WorldState> nodes)
        {
            return !LayoutHelper.IsDegenerate(nodes);
        }

        public bool CanSpace()
        {
            // Spacing is offered only when LayoutHelper finds the nodes not already evenly spaced.
            if (!LayoutCommands.IsNodeCollection(this.Selection))
                return false;
            return LayoutCommands.IsSpaceable(this.SelectedLeaves);
        }

        public static bool IsSpaceable(List<WorldState> nodes)
        {
            return !LayoutHelper.IsEvenlySpaced(nodes);
        }

        public virtual void ConnectPortPair(SlotPair first, SlotPair second)
        {
            ConnectCommand command = new ConnectCommand(first, second, ConnectCommand.ConnectMode.Connect);
            this.ExecutePortsCommand((ICommandFactory)command
                , new List<SlotPair>() { first }
                , second);
        }

        public virtual void ConnectThreePorts(
          SlotPair first,
          SlotPair target,
          SlotPair third)
        {
            // first and third are both sources of one ConnectCommand to target; the helper gets
            // its own two-element list with the same ports.
            ICommandFactory command = (ICommandFactory)new ConnectCommand(
                new List<SlotPair>()
                                        {
                                            first,
                                            third
                                        }, target, ConnectCommand.ConnectMode.Connect);
            this.ExecutePortsCommand((ICommandFactory)command, 
                new List<SlotPair>() { first, third }, target);
        }

        public virtual LayoutCommands.CommandResult SetNodeText(
          WorldState node,
          string firstText,
          string secondText)
        {
            ICommandFactory command = (ICommandFactory)new NodeNameEdit(
                                                node, firstText, secondText);
            this.ExecuteCommand(command, (Shape)node);
            // Success is returned whenever Execute returns; Failure is not produced here.
            return LayoutCommands.CommandResult.Success;
        }

        /// <summary>
        /// Renames a node and sets its comment; a name that another node of the board already has
        /// is refused (an empty name is no name and never clashes).
        /// </summary>
        public virtual LayoutCommands.RenameResult RenameNode(WorldState node, string name, string comment)
        {
            // The name check uses string equality, so it is case-sensitive: with a region labelled
            // "Pump", renaming another node to "Pump" is refused but "pump" is accepted. The node
            // itself is skipped, so keeping its own name succeeds.
            if (!string.IsNullOrEmpty(name) && this.CurrentBoard.Regions.Any(other => other != node && other.Label == name))
                return LayoutCommands.RenameResult.AlreadyExists;
            this.SetNodeText(node, name, comment);
            return LayoutCommands.RenameResult.Success;
        }

        /// <summary>
        /// Places a copy of the node on top of it, with the node's incoming wires, and selects the
        /// copy; the move that follows (a Ctrl-drag) joins the copy as one undo step.
        /// </summary>
        public virtual void CopyNode(WorldState node)
        {
            // CloneItem gives the copy the original's position and size, which places it on top of
            // the original.
            WorldState copy = (WorldState)this.CloneItem(node);
            // Each connector in BackwardLinkedNodes yields a pair joining the original's first
            // link for that connector's Id to a new slot with the same Id on the copy.
            List<SlotPair> links = node.BackwardLinkedNodes.Select(connector => new SlotPair(node.FindFirstLink(connector.Id), new Slot(copy, connector.Id))).ToList();
            // Runs on Executor directly, not through an Execute helper, so overrides of those
            // helpers do not see it.
            this.Executor.Execute(new NodeRemovalCommand(this.CurrentBoard, copy, links));
            this.Selection = copy;
            this.PendingRefresh = true;
        }

        /// <summary>
        /// Builds the command that aligns the nodes along their orientation.
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns>
        /// ICommand: The command holding the old and new positions.
        /// </returns>
        public static ICommand BuildAlignment(List<WorldState> nodes)
        {
            // Positions are read before and after AlignToMin moves the nodes, so building the
            // command already changes their positions. The two lists match the nodes by index, and
            // the orientation is taken before the move.
            List<Point2> oldPositions = 
                new List<Point2>(nodes.Select<WorldState, Point2>(
                                (Func<WorldState, Point2>)(node => node.Position)));
            LayoutHelper.Orientation orientation = LayoutHelper.GetOrientation(nodes);
            LayoutHelper.AlignToMin(nodes);
            List<Point2> newPositions =
                new List<Point2>(nodes.Select<WorldState, Point2>(
                                (Func<WorldState, Point2>)(node => node.Position)));
            // Horizontal orientation picks the align-to-top message and any other orientation the
            // align-to-left one, with the node count filled in; for three nodes the argument is 3.
            return (ICommand)new ArrangeCommand(nodes, oldPositions, newPositions, 
                string.Format(orientation == LayoutHelper.Orientation.Horizontal ? 
                                        Messages.AlignNodesToTheTop :
                                        Messages.AlignNodesToTheLeft, (object)nodes.Count));
        }

        public virtual void AlignSelection()
        {
            ICommand command = LayoutCommands.BuildAlignment(this.SelectedLeaves);
            this.Executor.Execute(command);
        }

        /// <summary>
        /// Builds the command that spaces the nodes evenly along their orientation.
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        public static ICommand BuildSpacing(List<WorldState> nodes)
        {
            // Same pattern as BuildAlignment: snapshot the positions, read the orientation,
            // DistributeEvenly, then snapshot again.
            List<Point2> oldPositions = 
                new List<Point2>(nodes.Select<WorldState, Point2>(
                                (Func<WorldState, Point2>)(node => node.Position)));
            LayoutHelper.Orientation orientation = LayoutHelper.GetOrientation(nodes);
            LayoutHelper.DistributeEvenly(nodes);
            List<Point2> newPositions = 
                new List<Point2>(nodes.Select<WorldState, Point2>(
                                (Func<WorldState, Point2>)(node => node.Position)));
            // Horizontal picks the horizontal spacing message, anything else the vertical one.
            return (ICommand)new ArrangeCommand(nodes, oldPositions, newPositions, 
                string.Format(
                            orientation == LayoutHelper.Orientation.Horizontal ? 
                                        Messages.SpaceNodesHorizontally 
                                        : Messages.SpaceNodesVertically, (object)nodes.Count));
        }

        public virtual void SpaceSelection()
        {
            ICommand command = LayoutCommands.BuildSpacing(this.SelectedLeaves);
            this.Executor.Execute(command);
        }

        public virtual void MoveNode(
          WorldState node,
          Point2 from,
          Point2 to)
        {
            NodeMoveCommand command = new NodeMoveCommand(node, from, to);
            this.ExecuteCommand((ICommandFactory)command, (Shape)node);
            // A pending refresh from CopyNode runs only after the move command, and is then
            // cleared so that later moves skip it.
            if (!PendingRefresh)
                return;
            this.Executor.Refresh(2, 1);
            this.PendingRefresh = false;
        }

        public virtual void MoveConnector(
          WorldState node,
          SlotPair port,
          Point2 from,
          Point2 to)
        {
            InsertNodeAtPositionCommand command =
                new InsertNodeAtPositionCommand(node, port, from, to);
            this.ExecuteNodeToPort((ICommandFactory)command, node, port);
        }

        public virtual void MoveGroup(ColoredShape group, Point2 offset)
        {
            MoveGroupCommand command = new MoveGroupCommand(this.CurrentBoard, group, offset);
            this.ExecuteCommand((ICommandFactory)command, (Shape)group);
        }

        public virtual void ResizeGroup(
          ColoredShape group,
          Point2 oldPosition,
          Point2 oldSize,
          Point2 newPosition,
          Point2 newSize)
        {
            ResizeGroupCommand command =
                new ResizeGroupCommand(group, oldPosition, oldSize, newPosition, newSize);
            this.ExecuteCommand((ICommandFactory)command, (Shape)group);
        }

        public virtual void MoveItems(List <Shape> items, Point2 offset)
        {
            MoveItemsCommand command = new MoveItemsCommand(items, offset);
            this.ExecuteItemCommand((ICommandFactory)command, items);
        }

        public virtual bool IsMovable
        {
            get
            {
                // Reads the inherited Selection; a port, or any other type, is not movable.
                return this.Selection is WorldState || this.Selection is ShapeCollection || this.Selection is ColoredShape;
            }
        }

        /// <summary>
        /// Accessor to the kind of the current selection
        /// </summary>
        /// <returns>
        /// SelectionCategory: The kind of selected object
        /// </returns>
        public virtual LayoutCommands.SelectionCategory CurrentCategory
        {
            get
            {
                // Only Items or None come from this base property, judged on the editor context's
                // selection.
                if (!(this.editorContext.Selection is WorldState) 
                    && !(this.editorContext.Selection is ShapeCollection) 
                    && !(this.editorContext.Selection is ColoredShape))
                    return LayoutCommands.SelectionCategory.None;
                return LayoutCommands.SelectionCategory.Items;
            }
        }

        protected virtual void MoveNodeTo(WorldState node, Point2 position)
        {
            // The command receives a clone at the target position, not the node itself; the
            // original's own Position is not changed here.
            WorldState clone = (WorldState)this.CloneItem((Shape)node);
            clone.Position = position;
            this.ExecuteItem(new MoveNodeToCommand(this.CurrentBoard, 
                clone, this.ActiveBoard, true)
                , (Shape)clone);
        }

        protected virtual void MoveCollectionTo(ShapeCollection collection, Point2 position)
        {
            // Clones and originals are passed side by side, in the same order as collection.Items.
            List<Shape> list = 
                    Enumerable.ToList<Shape>(
                            Enumerable.Select<Shape, Shape>(
                                collection.Items, 
                                new Func<Shape, Shape>(this.CloneItem)));
            ICommandFactory command = (ICommandFactory)new CopyGraphObjectsCommand(
                list, 
                this.CurrentBoard, 
                Enumerable.ToList<Shape>(collection.Items), 
                position, 
                this.ActiveBoard, 
                true);
            this.ExecuteNodesAndItems(command, list);
        }

        protected virtual void MoveGroupTo(ColoredShape group, Point2 position)
        {
            // A group that some nested board of ActiveBoard marks is moved with the entries that
            // board returns for the group's bounds; otherwise the group moves alone.
            Board board = Enumerable.FirstOrDefault<Board>(
                        this.ActiveBoard.NestedBoards, 
                        new Func<Board, bool>(nested => nested.ContainsMarker(group)));

            List<Shape> originals = 
                board == null ? new List<Shape>() { (Shape)group } : 
                            board.EntriesIn(group.Bounds);
            List<Shape> list = 
                Enumerable.ToList<Shape>(
                            Enumerable.Select<Shape, Shape>(
                                originals, new Func<Shape, Shape>(this.CloneItem)));
            ICommandFactory command = (ICommandFactory)new GroupMoveCommand(
                list, this.CurrentBoard, originals, position, group.Label, 
                this.ActiveBoard, true);
            this.ExecuteNodesAndItems(command, list);
        }

        protected virtual Shape CloneItem(Shape item)
        {
            // Nodes are copied by the node factory and then given the original's position and
            // size. Every other shape, whatever its type, comes back as a new ColoredShape filled
            // by CopyFrom.
            if (item is WorldState)
            {
                WorldState original = (WorldState)item;
                WorldState clone = this.nodeFactory.ClonePort(original);
                clone.Position = original.Position;
                clone.Size = original.Size;
                return (Shape)clone;
            }
            ColoredShape copy = new ColoredShape();
            copy.CopyFrom(item);
            return (Shape)copy;
        }

        /// <summary>
        /// Whether the document may be changed through the canvas.
        /// </summary>
        public virtual bool IsEditable => true;

        /// <summary>
        /// ConfigurableLayoutCommands ties IsEditable to IsReadOnly, so a read-only subclass yields
        /// ReadOnly here.
        /// </summary>
        public InteractionMode Mode => IsEditable ? InteractionMode.Edit : InteractionMode.ReadOnly;

        public enum RenameResult
        {
            Success,
            AlreadyExists,
        }

        public enum InteractionMode
        {
            Edit,
            ReadOnly,
        }

        /// <summary>
        /// Enumeration for the kinds of objects that can be selected.
        /// </summary>
        public enum SelectionCategory
        {
            Items,
            None,
            Nodes,
            Groups,
            Edges,
        }

        /// <summary>
        /// Enumeration for the results of a command
        /// </summary>
        public enum CommandResult
        {
            Success,
            Failure,
        }
    }
}

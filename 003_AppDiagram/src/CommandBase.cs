/*
 * Turns the current selection and explicit requests into diagram commands, runs them on a command
 * executor, and announces model changes on a command bus. ExecuteForItem picks one of the On
 * methods by the runtime type of Selection. Each public operation builds a command object and
 * passes it to one of the protected Execute helpers. Every helper here sends the command to the
 * same Executor, which is looked up from the service locator on each access, as is the undo state
 * read by CanUndo and CanRedo. The notice methods publish references to nodes, links, groups and
 * component models for whatever listens on that bus.
 */
#region Using Directives

using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using MoreLinq;
using ns1;
#endregion

namespace App.Diagram
{
    public class CommandBase : SelectionPropagator
    {
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public CommandBase()
        {
        }
        #endregion

        #region Commands
        /// <summary>
        /// Branches are tested in order and the first type match wins; a selection of any other
        /// type, or null, does nothing. IsSupported answers true for exactly these four types, so
        /// the two must change together.
        /// </summary>
        public virtual void ExecuteForItem()
        {
            if (this.Selection is WorldState)
                this.ExecuteOnNode(this.Selection as WorldState);
            else if (this.Selection is ShapeCollection)
                this.ExecuteOnCollection(this.Selection as ShapeCollection);
            else if (this.Selection is SlotPair)
                this.SetPortDirection(this.Selection as SlotPair);
            else
            {
                if (!(this.Selection is ColoredShape))
                    return;
                this.ExecuteOnGroup(this.Selection as ColoredShape);
            }
        }

        /// <summary>
        /// Selecting a port is itself a command: a ModelAction on the port goes through the
        /// executor like any edit.
        /// </summary>
        public virtual void SelectPort(SlotPair port) => 
            this.ExecutePortCommand(new ModelAction(port, true), port);

        /// <summary>
        /// When a list is given, the group is sized around the items and position is ignored;
        /// otherwise the group is placed at position. Either way a CreateGroup command for
        /// CurrentBoard is then executed.
        /// </summary>
        public virtual void FitGroupToItems(
          ColoredShape group,
          Point2 position,
          IEnumerable<Shape> items)
        {
            if (items != null)
            {
                // A non-null but empty sequence makes First throw InvalidOperationException. The
                // first item's bounds seed the running union, and the loop merges every item's
                // bounds into it, the first one again included.
                Bounds bounds = items.First<Shape>().Bounds;
                items.ForEach<Shape>(delegate (Shape item) {
                    bounds = Bounds.Union(bounds, item.Bounds); });
                // The group reaches the padding past the items on every side; with padding 10 and
                // items spanning 100, the group starts 10 before and is 120 wide.
                group.Position = bounds.Position - DiagramSettings.GroupPadding;
                group.Size = bounds.Size + (DiagramSettings.GroupPadding * 2f);
            }
            else
                group.Position = position;
            this.ExecuteItem(new CreateGroup(this.CurrentBoard, group), group);
        }

        public virtual void SetGroupLabel(
          ColoredShape group,
          string firstText,
          string secondText,
          Color color) => 
            this.ExecuteCommand(new GroupStyleEdit(
                                    group, 
                                    firstText, 
                                    secondText, 
                                    color),
                                group);

        /// <summary>
        /// The base answers true for any set of items, empty included.
        /// </summary>
        public virtual bool CanGroup(IEnumerable<Shape> items) => true;

        public virtual NodeModel CreateGroup(
          string name,
          IEnumerable<Shape> items)
        {
            return (NodeModel)null;
        }

        public virtual void AddToGroup(NodeModel group, List<Shape> items)
        {
        }

        public virtual void ExecuteOnNode(WorldState node) => 
            this.ExecuteSingleItem(new DeleteNodeCommand(this.CurrentBoard, node), node);

        public virtual void ExecuteOnGroup(ColoredShape group) => 
            this.ExecuteSingleItem(new GroupCommand(this.CurrentBoard, group), group);

        /// <summary>
        /// Items is copied twice with ToList, so the delete command and the helper each get their
        /// own list; a change to one list does not show in the other or in the collection.
        /// </summary>
        public virtual void ExecuteOnCollection(ShapeCollection collection) => 
            this.ExecuteCollection(new DeleteGraphObjectsCommand(this.CurrentBoard, collection.Items.ToList<Shape>()), collection.Items.ToList<Shape>());

        /// <summary>
        /// Parameters come target first, but ConnectCommand takes source first; the source also
        /// goes to the helper as a one-element list.
        /// </summary>
        public virtual void ConnectPorts(SlotPair target, SlotPair source)
        {
            ConnectCommand command = new ConnectCommand(source, target, ConnectCommand.ConnectMode.Connect);
            this.ExecutePortsCommand((ICommandFactory)command, new List<SlotPair>()
      {
        source
      }, target);
        }

        /// <summary>
        /// The state kind follows the port's current link: a linked port gets Connected, an
        /// unlinked one Disconnected.
        /// </summary>
        public virtual void SetPortDirection(SlotPair port)
        {
            NodeState.NodeStateKind kind = port.IsLinked() ? NodeState.NodeStateKind.Connected : NodeState.NodeStateKind.Disconnected;
            this.ExecutePortCommand(new NodeState(port, kind, true, false), port);
        }

        public virtual bool IsSupported
        {
            get
            {
                if (!(this.Selection is WorldState) && !(this.Selection is ShapeCollection) && (!(this.Selection is SlotPair) && !(this.Selection is ColoredShape)))
                    return false;
                return true;
            }
        }

        /// <summary>
        /// True for a single node or for a collection holding at least one node; an empty
        /// collection, a group or a port gives false.
        /// </summary>
        public virtual bool HasNodes
        {
            get
            {
                if (this.Selection is WorldState)
                    return true;
                if (this.Selection is ShapeCollection)
                {
                    ShapeCollection collection = this.Selection as ShapeCollection;
                    if (collection.Items.OfType<WorldState>().Any<WorldState>())
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Each protected Execute helper below casts the command to ICommand and runs it on
        /// Executor; the explicit cast throws InvalidCastException for a factory that is not also
        /// an ICommand. The extra parameters name the affected items so that an override can act on
        /// them.
        /// </summary>
        protected virtual void ExecuteCommand(
          ICommandFactory command,
          Shape item)
        {
            this.Executor.Execute((ICommand)command);
        }

        protected virtual void ExecuteNodeCommand(
          ICommandFactory command,
          List<WorldState> nodes)
        {
            this.Executor.Execute((ICommand)command);
        }

        protected virtual void ExecuteItemCommand(
          ICommandFactory command,
          List<Shape> items)
        {
            this.Executor.Execute((ICommand)command);
        }

        protected virtual void ExecutePortCommand(
          ICommandFactory command,
          SlotPair port)
        {
            this.Executor.Execute((ICommand)command);
        }

        protected virtual void ExecutePortsCommand(
          ICommandFactory command,
          List<SlotPair> ports,
          SlotPair port)
        {
            this.Executor.Execute((ICommand)command);
        }

        protected virtual void ExecuteNodeToPort(
          ICommandFactory command,
          WorldState node,
          SlotPair port)
        {
            this.Executor.Execute((ICommand)command);
        }

        protected virtual void ExecuteNodeFromPort(
          ICommandFactory command,
          WorldState node,
          SlotPair port)
        {
            this.Executor.Execute((ICommand)command);
        }

        protected virtual void ExecuteNodeToPorts(
          ICommandFactory command,
          WorldState node,
          List<SlotPair> ports)
        {
            this.Executor.Execute((ICommand)command);
        }

        protected virtual void ExecuteNodeLinkPort(
          ICommandFactory command,
          WorldState node,
          SlotPair port)
        {
            this.Executor.Execute((ICommand)command);
        }

        protected virtual void ExecuteItem(
          ICommandFactory command,
          Shape item)
        {
            this.Executor.Execute((ICommand)command);
        }

        protected virtual void ExecuteNodesAndItems(
          ICommandFactory command,
          List<Shape> items)
        {
            this.Executor.Execute((ICommand)command);
        }

        protected virtual void ExecuteSingleItem(
          ICommandFactory command,
          Shape item)
        {
            this.Executor.Execute((ICommand)command);
        }

        protected virtual void ExecuteCollection(
          ICommandFactory command,
          List<Shape> items)
        {
            this.Executor.Execute((ICommand)command);
        }

        public bool CanUndo => this.Executor.CanUndo;

        public bool CanRedo => this.Executor.CanRedo;

        #region Notices
        // Each change is announced on the command bus; exclusive and inclusive tell the views
        // whether to leave the selection alone or to add the items to it.
        protected void NotifyNodeChanged(NodeAction action, WorldState node, bool exclusive, bool inclusive) =>
            this.CommandBus.Execute(new GraphObjectReference(action, node) { IsExclusive = exclusive, IsInclusive = inclusive });

        protected void method_8(NodeAction action, WorldState node, bool exclusive, bool inclusive) =>
            this.NotifyNodeChanged(action, node, exclusive, inclusive);

        /// <summary>
        /// Publishes the same reference kind as NotifyNodeChanged, built around a single link
        /// instead of a node.
        /// </summary>
        protected void method_9(NodeAction action, SlotPair link, bool exclusive, bool inclusive) =>
            this.CommandBus.Execute(new GraphObjectReference(action, link) { IsExclusive = exclusive, IsInclusive = inclusive });

        protected void NotifyGroupChanged(GroupAction action, ColoredShape group, bool exclusive, bool inclusive) =>
            this.CommandBus.Execute(new ItemSelector(action, group) { IsExclusive = exclusive, IsInclusive = inclusive });

        protected void method_10(GroupAction action, ColoredShape group, bool exclusive, bool inclusive) =>
            this.NotifyGroupChanged(action, group, exclusive, inclusive);

        /// <summary>
        /// As method_9, but for several links carried in one reference.
        /// </summary>
        protected void method_12(NodeAction action, List<SlotPair> links, bool exclusive, bool inclusive) =>
            this.CommandBus.Execute(new GraphObjectReference(action, links) { IsExclusive = exclusive, IsInclusive = inclusive });

        /// <summary>
        /// No exclusive or inclusive flag is set on component model notices.
        /// </summary>
        protected void method_14(ComponentAction action, NodeModel model) =>
            this.CommandBus.Execute(new NodeReference(action, model));

        /// <summary>
        /// model must be a ComponentNodeModel; any other NodeModel makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected void method_15(CommandPhase phase, NodeModel model) =>
            this.CommandBus.Execute(new ComponentNodeReference(phase, (ComponentNodeModel)model));

        protected void NotifyNodesAdded(List<WorldState> nodes) =>
            this.CommandBus.Execute(new GraphObjectReference(NodeAction.AddedMany, nodes));

        protected void NotifyNodesRemoving(List<WorldState> nodes) =>
            this.CommandBus.Execute(new GraphObjectReference(NodeAction.RemovingMany, nodes));

        protected void NotifyNodesRemoved(List<WorldState> nodes) =>
            this.CommandBus.Execute(new GraphObjectReference(NodeAction.RemovedMany, nodes));

        /// <summary>
        /// hasNodes becomes IsInclusive on the notice and defaults to false.
        /// </summary>
        protected void NotifyGroupsAdded(List<ColoredShape> groups, bool hasNodes = false) =>
            this.CommandBus.Execute(new ItemSelector(GroupAction.AddedMany, groups) { IsInclusive = hasNodes });

        protected void NotifyGroupsRemoving(List<ColoredShape> groups) =>
            this.CommandBus.Execute(new ItemSelector(GroupAction.RemovingMany, groups));

        protected void NotifyGroupsRemoved(List<ColoredShape> groups) =>
            this.CommandBus.Execute(new ItemSelector(GroupAction.RemovedMany, groups));

        /// <summary>
        /// Adds component models to a board, as pasting component nodes needs them there.
        /// </summary>
        protected void AddChildBoards(List<NodeModel> models, Board board) => models.ForEach(delegate (NodeModel model) {
            board.AddChildBoard(model);
            this.method_14(ComponentAction.Added, model); });

        protected void RemoveChildBoards(List<NodeModel> models, Board board) => models.ForEach(delegate (NodeModel model) {
            // Removing is announced while the model is still on the board and Removed only after
            // it has been taken off, so the two notices bracket the change.
            this.method_14(ComponentAction.Removing, model);
            board.RemoveChildBoard(model);
            this.method_14(ComponentAction.Removed, model); });
        #endregion

        /// <summary>
        /// Resolved anew on every access, so each Execute call and each CanUndo or CanRedo read
        /// goes to whatever executor the locator returns at that moment.
        /// </summary>
        protected virtual CommandExecutor Executor => ServiceLocator.Resolve<CommandExecutor>();
        #endregion
    }
}

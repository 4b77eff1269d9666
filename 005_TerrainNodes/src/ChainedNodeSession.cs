/*
 * Groups a set of shapes under one new component node as a single undoable step. Execute first
 * runs a connect action. It then creates the target node from the entry model's type and asks a
 * NodeGraphBuilder for the link updates. It centres the new node over the union of the shapes'
 * bounds and hands all of this to a grouping action. Undo and Redo replay the two sub-actions in
 * opposite orders, and Dispose releases the grouping action if Execute created one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Graph;

namespace TerrainNodes
{
    public sealed class ChainedNodeSession : CommandBase, IDisposable, IDescribedCommand, IAction
    {
        private readonly GraphContainer container;
        private readonly App.Diagram.NodeFactory nodeFactory;
        private readonly List<Shape> nodes;
        private readonly ComponentEntryModel entryModel;
        private ConnectAction connectAction;
        private NodeGroupingAction groupingAction;

        public ChainedNodeSession(GraphContainer container, App.Diagram.NodeFactory nodeFactory, ComponentEntryModel entryModel, List<Shape> nodes)
        {
            this.container = container;
            this.nodeFactory = nodeFactory;
            this.entryModel = entryModel;
            // The list is copied, so later changes to the caller's list do not change which shapes
            // get grouped.
            this.nodes = new List<Shape>(nodes);
        }

        public void Dispose()
        {
            groupingAction?.Dispose();
        }

        public IAction Rebind(object key)
        {
            return null;
        }

        public void Execute()
        {
            connectAction = new ConnectAction(container, entryModel, false);
            connectAction.Execute();

            var targetNode = nodeFactory.CreateNode(entryModel.NodeTypeId);
            var dataHandler = new NodeGraphBuilder(nodeFactory);
            IEnumerable<ConnectionCommand> updates = dataHandler.ResolveLinks(targetNode, nodes);

            // First() throws on an empty list, so at least one shape must be given; its bounds
            // seed the union that the loop below grows.
            var firstConnection = nodes.First().Bounds;
            var nodeSize = targetNode.Bounds;
            Bounds collectiveSpace = firstConnection;

            nodes.ForEach(connection =>
            {
                collectiveSpace = Bounds.Union(collectiveSpace, connection.Bounds);
            });

            // Centres the node by taking the offset from its bounds' position to their centre off
            // the union's centre. For example, a union centre of (100,50) and node bounds at (0,0)
            // sized 40x20 give an offset of (20,10) and a position of (80,40).
            targetNode.Position = Point2.Subtract(collectiveSpace.Center,
                Point2.Subtract(nodeSize.Center, nodeSize.Position));

            groupingAction = new NodeGroupingAction(container, nodes, targetNode, updates);
            groupingAction.Execute();
        }

        public void Undo()
        {
            // Undone in reverse of the execution order and redone in it, so the grouping is always
            // undone before the connection it depends on and redone after it.
            groupingAction.Undo();
            connectAction.Undo();
        }

        public void Redo()
        {
            connectAction.Redo();
            groupingAction.Redo();
        }

        public string Description
        {
            get
            {
                // Reads the connect action, so it is only available once Execute has run.
                return connectAction.Description;
            }
        }
    }
}

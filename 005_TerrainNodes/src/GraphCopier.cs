/*
 * Builds a list of actions that turn each node made from one component model into a fresh node of
 * another model's type. The nodes are found in every component's content and in the top-level
 * graph, each including the subgraphs of its component nodes. For each match, CreateCopyAction
 * makes the copy through the factory and CopyState carries over position, name, comment, collapsed
 * state and editor data. Link collection then pairs every existing link with an endpoint on the
 * original and, where a connector maps, on the copy. The copiedNodes map is reset on each call and
 * is filled in visiting order, so nested matches can find copies made earlier.
 */
using NodeAssembly.Data.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using Core;
using Graph;

namespace TerrainNodes
{
    public sealed class GraphCopier
    {
        private readonly App.Diagram.NodeFactory nodeFactory;
        /// <summary>
        /// Maps each original node to its copy for the current run, so a match inside a component
        /// node's subgraph can look up the copy of the node it stands for.
        /// </summary>
        private readonly Dictionary<GraphNode, GraphNode> copiedNodes = new Dictionary<GraphNode, GraphNode>();

        public GraphCopier(App.Diagram.NodeFactory factory)
        {
            nodeFactory = factory;
        }

        /// <summary>
        /// This is an iterator, so the map is cleared only when enumeration starts. All matches are
        /// gathered into a list before the first action is built, and each enumeration rebuilds the
        /// map from scratch.
        /// </summary>
        public IEnumerable<IAction> GenerateCopyActions(ComponentEntryModel source, ComponentEntryModel target, GraphContainer graph, bool copyLinks = true)
        {
            copiedNodes.Clear();
            List<CopyItem> items = CollectItems(source, graph).ToList();
            foreach (CopyItem item in items)
            {
                yield return CreateCopyAction(item, target, copyLinks);
            }
        }

        private IEnumerable<CopyItem> CollectItems(ComponentEntryModel source, GraphContainer graph)
        {
            List<ComponentEntryModel> list = (graph.Components).ToList();
            // Component contents are visited in the order EdgeSorter leaves the list and come
            // before the top-level graph. That order decides which copies already sit in
            // copiedNodes when a later item needs them.
            new EdgeSorter().Sort(list);
            foreach (ComponentEntryModel current in list)
            {
                foreach (CopyItem item in CollectMatchingNodes(source, current.Content))
                {
                    yield return item;
                }
            }
            foreach (CopyItem item in CollectMatchingNodes(source, graph))
            {
                yield return item;
            }
        }

        private IEnumerable<CopyItem> CollectMatchingNodes(ComponentEntryModel source, IConnectionSource container)
        {
            Func<GraphNode, bool> isInstance = (GraphNode node) => node.Model == source;
            // The container must be a GraphContainer, or the cast throws.
            foreach (GraphNode current in ((GraphContainer)container).Nodes.Where(isInstance))
            {
                yield return new CopyItem(current, container);
            }
            // Only direct component nodes that have a subgraph are searched, one level deep, and
            // their matches carry the parent node.
            foreach (GraphNode parent in ((GraphContainer)container).ComponentNodes.Where((GraphNode node) => node.SubGraph != null))
            {
                foreach (GraphNode child in ((GraphContainer)parent.SubGraph.Content).Nodes.Where(isInstance))
                {
                    yield return new CopyItem(child, parent);
                }
            }
        }

        private IAction CreateCopyAction(CopyItem item, ComponentEntryModel target, bool copyLinks = true)
        {
            NodeBase original = item.Node;
            NodeBase copy = this.CreateCopy(original, target);
            // Dictionary.Add throws if the same original is collected twice in one run.
            this.copiedNodes.Add(original, copy);
            List<ConnectionCommand> incoming = CollectLinks(original).ToList();
            List<ConnectionCommand> outgoing = CollectMappedLinks(original, copy).ToList();
            IAction copyAction = new CopyAction(original, copy, incoming, outgoing, item.Container, copyLinks, true, true);
            IAction action;
            if (item.Parent != null)
            {
                // The parent's ReferenceMapper must hold an entry whose value is this original, or
                // First throws. Its key must already have been copied in this run, or the
                // dictionary lookup throws.
                GraphNode innerOriginal = (GraphNode)((ReferenceMapper)item.Parent.Data).ReferenceMap.First((entry) => entry.Value == original).Key;
                GraphNode innerCopy = this.copiedNodes[innerOriginal];
                IAction replaceAction = new ReplaceNodeAction(original, copy, innerOriginal, innerCopy, item.Parent);
                action = new ActionGroup(new IAction[]
                {
                    copyAction,
                    replaceAction
                }, "Action_ReplaceNode + Action_ReplaceGraphObjectInsideComponentNode (internal node)");
            }
            else
            {
                action = copyAction;
            }
            return action;
        }

        private NodeBase CreateCopy(NodeBase original, ComponentEntryModel target)
        {
            // The copy takes its node type from the target model's TypeId, not from the original.
            NodeBase copy = (NodeBase)this.nodeFactory.CreateNode(target.TypeId);
            this.CopyState(copy, original);
            return copy;
        }

        private void CopyState(NodeBase copy, NodeBase original)
        {
            copy.Position = original.Position;
            copy.Name = original.Name;
            copy.Comment = original.Comment;
            // When the original is collapsed, the copy and every node nested in its subgraphs are
            // collapsed too.
            if (!original.IsExpanded)
            {
                ResetChildFlags(copy);
            }
            foreach (NodeBase editor in FindEditors(copy))
            {
                // Editor data must also implement IConnectorLink to give its identifier. An editor
                // with no original editor of the same identifier keeps the state the factory gave
                // it.
                Guid identifier = ((IConnectorLink)editor.Data).Identifier;
                NodeBase match = FindEditorByGuid(original, identifier);
                bool found = match != null;
                if (found)
                {
                    ((ICopyable)editor.Data).CopyFrom((ICopyable)match.Data);
                }
            }
        }

        /// <summary>
        /// Recurses through nested subgraphs, so a node whose subgraph holds a node with its own
        /// subgraph collapses all three levels.
        /// </summary>
        private static void ResetChildFlags(GraphNode node)
        {
            node.IsExpanded = false;
            if (node.SubGraph != null)
            {
                ((GraphContainer)node.SubGraph.Content).Nodes.ForEach(ResetChildFlags);
            }
        }

        private IEnumerable<ConnectionCommand> CollectLinks(GraphNode node)
        {
            foreach (ConnectorDefinition current in node.Connectors)
            {
                foreach (ConnectorLink link in node.GetLinks(current.Id))
                {
                    // Each existing link is paired with an endpoint on the same connector id of
                    // the original node.
                    yield return new ConnectionCommand(link, new ConnectorLink(node, current.Id));
                }
            }
        }

        private IEnumerable<ConnectionCommand> CollectMappedLinks(GraphNode original, GraphNode copy)
        {
            foreach (ConnectorDefinition current in original.Connectors)
            {
                ConnectorDefinition mapped = this.MapConnector(current, original, copy);
                if (mapped == null)
                {
                    continue;
                }
                foreach (ConnectorLink link in original.GetLinks(current.Id))
                {
                    // The same link is paired with the copy's matching connector. Connectors with
                    // no match are skipped above, so their links get no counterpart on the copy.
                    yield return new ConnectionCommand(link, new ConnectorLink(copy, mapped.Id));
                }
            }
        }

        private ConnectorDefinition MapConnector(ConnectorDefinition connector, GraphNode original, GraphNode copy)
        {
            // The original must hold a link node for this connector, or the lookup returns null
            // and the cast throws. For example, if the original's link node for this connector has
            // identifier g, the copy's link node with g names the copy's connector that is
            // returned.
            Guid identifier = ((IConnectorLink)this.FindLinkByConnector(original, (ConnectorId)connector.Id).Data).Identifier;
            NodeBase match = FindLinkByGuid(copy, identifier);
            bool found = match != null;
            ConnectorDefinition result;
            if (found)
            {
                ConnectorId connectorId = ((IConnectorLink)match.Data).Connector;
                result = copy.GetConnector(connectorId);
            }
            else
            {
                result = null;
            }
            return result;
        }

        private NodeBase FindLinkByConnector(GraphNode node, ConnectorId connectorId)
        {
            return FindLinks(node).FirstOrDefault((NodeBase candidate) => ((IConnectorLink)candidate.Data).Connector == connectorId);
        }

        private NodeBase FindLinkByGuid(GraphNode node, Guid guid)
        {
            return FindLinks(node).FirstOrDefault((NodeBase candidate) => ((IConnectorLink)candidate.Data).Identifier == guid);
        }

        private NodeBase FindEditorByGuid(GraphNode node, Guid guid)
        {
            return FindEditors(node).FirstOrDefault((NodeBase candidate) => ((IConnectorLink)candidate.Data).Identifier == guid);
        }

        /// <summary>
        /// The node must have a subgraph, since its content is read without a null check.
        /// </summary>
        private IEnumerable<NodeBase> FindLinks(GraphNode node)
        {
            return NodeSequenceExtensions.ToNodesFromReadOnlyList((GraphContainer)node.SubGraph.Content).Where((NodeBase candidate) => candidate.Data is IConnectorLink);
        }

        private IEnumerable<NodeBase> FindEditors(GraphNode node)
        {
            return NodeSequenceExtensions.ToNodesFromReadOnlyList((GraphContainer)node.SubGraph.Content).Where((NodeBase candidate) => candidate.Data is INodeEditor);
        }

        /// <summary>
        /// Holds one match: the node, the container that owns it, and the component node whose
        /// subgraph holds it, or null for a match made directly in a container.
        /// </summary>
        private struct CopyItem
        {
            private NodeBase node;

            private GraphContainer container;

            private NodeBase parent;

            public CopyItem(GraphNode node, IConnectionSource container) : this()
            {
                Node = (NodeBase)node;
                Container = (GraphContainer)container;
                Parent = null;
            }

            /// <summary>
            /// For a match inside a component node, the container is the subgraph content and the
            /// component node is kept as the parent.
            /// </summary>
            public CopyItem(GraphNode node, GraphNode parent) : this()
            {
                Node = (NodeBase)node;
                Container = (GraphContainer)parent.SubGraph.Content;
                Parent = (NodeBase)parent;
            }

            public NodeBase Node
            {
                get
                {
                    return this.node;
                }
                private set
                {
                    this.node = value;
                }
            }

            public GraphContainer Container
            {
                get
                {
                    return this.container;
                }
                private set
                {
                    this.container = value;
                }
            }

            public NodeBase Parent
            {
                get
                {
                    return this.parent;
                }
                private set
                {
                    this.parent = value;
                }
            }
        }
    }
}

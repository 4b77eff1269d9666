/*
 * Builds one ActionGroup that connects a batch of component entries to the graph. The entries are
 * copied and ordered by EdgeSorter. Each entry then either just connects, or, when the graph
 * already holds an entry with the same UniqueId, replaces that entry: the old one is disconnected,
 * the new one is connected, and GraphCopier's copy actions from old to new are collected in a
 * separate nested list.
 */
using GridNative;
using Core;
using Graph;
using System.Collections.Generic;
using System.Linq;

namespace TerrainNodes
{
    public sealed class ActionBuilder
    {
        private readonly App.Diagram.NodeFactory factory;

        private readonly GraphContainer graph;

        public ActionBuilder(App.Diagram.NodeFactory factory, GraphContainer graph)
        {
            this.factory = factory;
            this.graph = graph;
        }

        public IAction BuildActions(List<ComponentEntryModel> entries, string description)
        {
            List<ComponentEntryModel> sorted = new List<ComponentEntryModel>(entries);
            new EdgeSorter().Sort(sorted);
            List<IAction> actions = new List<IAction>();
            List<IAction> nestedActions = new List<IAction>();
            sorted.ForEach(delegate (ComponentEntryModel entry)
            {
                AddActions(entry, actions, nestedActions);
            });
            return new ActionGroup(actions, nestedActions, description);
        }

        private void AddActions(ComponentEntryModel entry, List<IAction> actions, List<IAction> nestedActions)
        {
            // Only the first graph entry with a matching UniqueId is replaced; any further matches
            // stay connected.
            ComponentEntryModel existing = (from candidate in graph.ComponentEntries
                                            where candidate.UniqueId == entry.UniqueId
                                            select candidate).FirstOrDefault<ComponentEntryModel>();
            if (existing != null)
            {
                actions.Add(new DisconnectAction(graph, existing, false, true));
                actions.Add(new ConnectAction(graph, entry, true));
                GraphCopier copier = new GraphCopier(factory);
                IEnumerable<IAction> collection = copier.GenerateCopyActions(existing, entry, graph, true);
                nestedActions.AddRange(collection);
                return;
            }
            actions.Add(new ConnectAction(graph, entry, true));
        }

        private IEnumerable<GraphNode> AllGraphNodes
        {
            get
            {
                IEnumerable<GraphNode> graphNodes = graph.GraphNodes;
                // Flattens one level: each component entry's inner graph is cast to
                // GraphContainer, which throws InvalidCastException for any other type, and its
                // nodes follow the top-level nodes.
                IEnumerable<GraphNode> collection = from entry in graph.ComponentEntries
                                                    from node in ((GraphContainer)entry.InnerGraph).GraphNodes
                                                    select node;
                return graphNodes.Concat(collection);
            }
        }
    }
}

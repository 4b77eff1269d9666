/*
 * Renumbers the entries of a target graph whose ids clash with ids in a source graph. Each
 * clashing entry is cloned under a fresh id, swapped in for the original and given copy actions
 * from it. Every entry, renumbered or not, is recorded in one ObjectIdRemapper against its old id.
 * Color nodes take their own clone and descriptor paths.
 */
using GridNative;
using Core;
using Graph;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TerrainNodes
{
    public sealed class GraphObjectReplacer
    {
        private readonly App.Diagram.NodeFactory factory;

        public GraphObjectReplacer(App.Diagram.NodeFactory factory)
        {
            this.factory = factory;
        }

        /// <param name="target">Graph.</param>
        /// <param name="source">Graph.</param>
        public void ReplaceAll(GraphContainer target, GraphContainer source)
        {
            ObjectIdRemapper remapper = new ObjectIdRemapper(factory, true);
            // Seeded with the source's ids only, and target ids are added as the loop passes them,
            // so a later duplicate within the target is renumbered too. Example: source {1, 2} and
            // target {2, 3, 3} give 2 → 1000000, 3 kept, and the second 3 → 1000001.
            HashSet<int> usedIds = new HashSet<int>(source.ComponentEntries.Select((ComponentEntryModel entry) => ((NodeModel)entry).Id));
            int nextId = 1000000;
            // Scans upward from the last id handed out and reserves the result, so two calls never
            // return the same id.
            Func<int> nextFreeId = () =>
            {
                while (usedIds.Contains(nextId))
                {
                    nextId++;
                }
                usedIds.Add(nextId);
                return nextId;
            };

            // Iterates a snapshot because the body removes and adds entries on target.
            foreach (ComponentEntryModel entry in new List<ComponentEntryModel>(target.ComponentEntries))
            {
                if (usedIds.Contains(((NodeModel)entry).Id))
                {
                    new NodeGraphBuilder(remapper);
                    int newId = nextFreeId();
                    ComponentEntryModel newEntry = CloneEntry(entry, remapper, newId);
                    target.RemoveEntry(entry);
                    target.AddEntry(newEntry);
                    remapper.RecordMapping(CreateDescriptor(newEntry, remapper), ((NodeModel)entry).Id);

                    // Runs after the swap with keepConnections false, copying from the removed
                    // original into the clone now in target.
                    ApplyCopyActions(entry, newEntry, target, remapper, false);
                }
                else
                {
                    usedIds.Add(((NodeModel)entry).Id);
                    remapper.RecordMapping(CreateDescriptor(entry, remapper), ((NodeModel)entry).Id);
                }
            }
        }

        /// <summary>
        /// ReplaceAll passes its ObjectIdRemapper here as the factory.
        /// </summary>
        private ComponentEntryModel CloneEntry(ComponentEntryModel entry, App.Diagram.NodeFactory nodeFactory, int id)
        {
            ColorNode colorNode = entry as ColorNode;
            ComponentEntryModel result;
            if (colorNode != null)
            {
                TerrainGraphBuilder terrainBuilder = new TerrainGraphBuilder(nodeFactory);
                result = terrainBuilder.CopyNode(colorNode, id, true);
            }
            else
            {
                NodeGraphBuilder builder = new NodeGraphBuilder(nodeFactory);
                result = builder.CloneNode(entry, id, true);
            }
            return result;
        }

        /// <summary>
        /// Both branches keep only Item1 of the pair the builder returns.
        /// </summary>
        private NodeDescriptor CreateDescriptor(ComponentEntryModel entry, App.Diagram.NodeFactory nodeFactory)
        {
            ColorNode colorNode = entry as ColorNode;
            NodeDescriptor result;
            if (colorNode != null)
            {
                CustomNodeFactory customFactory = new CustomNodeFactory();
                result = customFactory.CreateBaseCustomNode(colorNode, nodeFactory, null).Item1;
            }
            else
            {
                ComponentGraphBuilder componentBuilder = new ComponentGraphBuilder();
                result = componentBuilder.CreateComponentNodePair(entry, nodeFactory, null).Item1;
            }
            return result;
        }

        /// <summary>
        /// All actions are listed before any runs, then each is executed in order and disposed at
        /// once if disposable; only their count is returned.
        /// </summary>
        private int ApplyCopyActions(ComponentEntryModel original, ComponentEntryModel copy, GraphContainer graph, App.Diagram.NodeFactory nodeFactory, bool keepConnections)
        {
            GraphCopier copier = new GraphCopier(nodeFactory);
            List<IAction> actions = copier.GenerateCopyActions(original, copy, graph, keepConnections).ToList<IAction>();
            foreach (IAction action in actions)
            {
                action.Execute();
                if (action is IDisposable)
                {
                    (action as IDisposable).Dispose();
                }
            }
            return actions.Count;
        }
    }
}

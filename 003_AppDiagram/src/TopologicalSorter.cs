using System.Collections.Generic;
using System.Linq;

namespace App.Diagram
{
    public class TopologicalSorter
    {
        #region Methods

        /// <summary>
        /// The same for a list of a kind of model (component models).
        /// </summary>
        public void Sort<T>(List<T> nodes) where T : NodeModel
        {
            List<NodeModel> sorted = nodes.Cast<NodeModel>().ToList();
            this.Sort(sorted);
            nodes.Clear();
            nodes.AddRange(sorted.Cast<T>());
        }

        /// <summary>
        /// Sorts nodes so that every node follows the nodes it depends on.
        /// </summary>
        /// <param name="nodes">On entry, contains the nodes.
        /// On exit, contains the nodes sorted topologically.</param>
        public void Sort(List<NodeModel> nodes)
        {
            // The dictionary lives only for one call and is cleared at the end, so concurrent or
            // reentrant calls on one instance would share it.
            this.dependencies = new Dictionary<NodeModel, HashSet<NodeModel>>();

            nodes.ForEach(
                    delegate(NodeModel node)
                    {
                        // Dependencies are cut down to members of the input list, so nodes outside
                        // it never block the sort.
                        this.dependencies[node] =
                            new HashSet<NodeModel>(
                                this.GetDependencies(node).Intersect(nodes));
                    });

            // The input list is emptied only after every dependency set has been built from it,
            // because the Intersect above reads it.
            nodes.Clear();

            // Each pass removes one node, so the loop runs once per input node; a cycle leaves no
            // node with an empty set and First then throws InvalidOperationException.
            while (this.dependencies.Count > 0)
            {
                // Find a node that has no remaining dependencies.

                NodeModel node = this.FindNodeWithoutDependencies();

                this.RemoveNode(node);

                nodes.Add(node);
            }

            this.dependencies = null;
        }

        /// <summary>
        /// Given a node, returns the distinct nodes its regions point to.
        /// </summary>
        /// <param name="node">Node to inspect.</param>
        /// <returns>The nodes the given node depends on.</returns>
        private IEnumerable<NodeModel> GetDependencies(NodeModel node)
        {
            // Every node reads the same RegionWalk of its board, so nodes on one board get the
            // same dependency set before the Intersect.
            return
                (from region in ((Board)node.Graph).RegionWalk
                 where (region.Target != null)
                 select ((NodeModel)region.TargetOwner)).Distinct();
        }

        /// <summary>
        /// Finds a node that has no remaining dependencies, considering only the current
        /// state of the dependency dictionary.
        /// </summary>
        /// <returns>A node without remaining dependencies.</returns>
        private NodeModel FindNodeWithoutDependencies()
        {
            // Throws when no entry has an empty set; when several do, the choice follows
            // dictionary order, so ties have no defined order.
            return this.dependencies.First(
                delegate(KeyValuePair<NodeModel, HashSet<NodeModel>> entry)
                {
                    return entry.Value.Count == 0;
                }).Key;
        }

        /// <summary>
        /// Removes a node and every dependency on it.
        /// </summary>
        /// <param name="node">Node to remove.</param>
        private void RemoveNode(NodeModel node)
        {
            this.dependencies.Remove(node);

            // Every remaining set is scanned, so removing one node costs time in proportion to the
            // remaining node count.
            foreach (HashSet<NodeModel> hashSet in this.dependencies.Values)
            {
                if (hashSet.Contains(node))
                {
                    hashSet.Remove(node);
                }
            }
        }
        #endregion

        #region Private fields

        /// <summary>
        /// Dictionary where keys are nodes and values are the nodes they depend on.
        /// </summary>
        private Dictionary<NodeModel, HashSet<NodeModel>> dependencies;
        #endregion
    }
}

/*
 * A selection over a copy of the given nodes, so later changes to the source sequence don't reach
 * it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ns1;

namespace App.Diagram {
    public class ReadOnlyItemList : ISelection {
        private readonly List<NodeBase> items;

        public ReadOnlyItemList(IEnumerable<NodeBase> nodes) {
            items = new List<NodeBase>(nodes);
        }

        public ReadOnlyCollection<NodeBase> Items => items.AsReadOnly();
    }
}

/*
 * A command that applies a node action to one world state, to a sequence of them, to one slot pair
 * or to a sequence of slot pairs. The constructor used decides the runtime type of Target. The
 * typed accessors cast Target, and the second names (Kind, Node, Nodes, Connection, IsSuppressed,
 * IsAdditive) forward to them.
 */
using System.Collections.Generic;
using ns1;

namespace App.Diagram {
    public class GraphObjectReference : ICommand2 {
        public GraphObjectReference(NodeAction action, WorldState item) {
            Action = action;
            Target = item;
        }

        public GraphObjectReference(NodeAction action, IEnumerable<WorldState> items) {
            Action = action;
            Target = items;
        }

        public GraphObjectReference(NodeAction action, SlotPair link) {
            Action = action;
            Target = link;
        }

        public GraphObjectReference(NodeAction action, IEnumerable<SlotPair> links) {
            Action = action;
            Target = links;
        }

        public NodeAction Action { get; private set; }

        public object Target { get; private set; }

        /// <summary>
        /// Throws InvalidCastException when Target holds a different shape, so callers such as
        /// ReferenceMatcher test Target with "is" first.
        /// </summary>
        public WorldState Item => (WorldState)Target;

        public IEnumerable<WorldState> Items => (IEnumerable<WorldState>)Target;

        public SlotPair Link => (SlotPair)Target;

        public IEnumerable<SlotPair> Links => (IEnumerable<SlotPair>)Target;

        public bool IsExclusive { get; set; }

        public bool IsInclusive { get; set; }

        public NodeAction Kind => Action;

        public WorldState Node => Item;

        public IEnumerable<WorldState> Nodes => Items;

        public SlotPair Connection => Link;

        public bool IsSuppressed => IsExclusive;

        public bool IsAdditive => IsInclusive;
    }
}

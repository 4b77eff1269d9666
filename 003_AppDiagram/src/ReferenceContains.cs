/*
 * Tests whether a GraphObjectReference names a given world state, either directly or inside a
 * board that a referenced state owns.
 */
using System.Collections.Generic;
using System.Linq;

namespace App.Diagram {
    public static class ReferenceContains {
        /// <summary>
        /// A single target matches only the same instance; a sequence uses Contains with default
        /// equality.
        /// </summary>
        public static bool ReferenceHoldsElement(GraphObjectReference reference, WorldState element) {
            if (reference.Target is WorldState) {
                return object.ReferenceEquals(reference.Item, element);
            }
            return reference.Target is IEnumerable<WorldState> && reference.Items.Contains(element);
        }

        /// <summary>
        /// Searches the RegionWalk of the board that each referenced state owns; states without an
        /// Owner are skipped.
        /// </summary>
        public static bool ReferenceContainsElement(GraphObjectReference reference, WorldState element) {
            if (reference.Target is WorldState && reference.Item.Owner != null) {
                return ((Board)reference.Item.Owner.Graph).RegionWalk.Contains(element);
            }
            return reference.Target is IEnumerable<WorldState> && reference.Items.Where(item => item.Owner != null).Any(item => ((Board)item.Owner.Graph).RegionWalk.Contains(element));

        }
    }
}

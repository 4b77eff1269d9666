/*
 * A command that pairs a group action with one colored shape or a sequence of them. Target keeps
 * whichever was passed, and Item or Items cast it, so read only the one matching the constructor
 * used. The remaining properties repeat these under second names.
 */
using System.Collections.Generic;
using ns1;

namespace App.Diagram {
    public class ItemSelector : ICommand2 {
        private readonly GroupAction action;

        public ItemSelector(GroupAction action, ColoredShape item) {
            this.action = action;
            Target = item;
        }

        public ItemSelector(GroupAction action, IEnumerable<ColoredShape> items) {
            this.action = action;
            Target = items;
        }

        public GroupAction Action => action;

        public object Target { get; }

        public ColoredShape Item => (ColoredShape)Target;

        public IEnumerable<ColoredShape> Items => (IEnumerable<ColoredShape>)Target;

        /// <summary>
        /// Unlike the action and Target, these flags stay settable after construction.
        /// </summary>
        public bool IsExclusive { get; set; }

        public bool IsInclusive { get; set; }

        public GroupAction Kind => Action;

        public ColoredShape Group => Item;

        public IEnumerable<ColoredShape> Groups => Items;

        public bool IsSuppressed => IsExclusive;

        public bool IsAdditive => IsInclusive;
    }
}

/*
 * Static layout constants shared by the diagram, held as read-only fields or, for groups, a
 * property.
 */
using ns1;

namespace App.Diagram {
    public class LayoutDefaults {
        public static readonly Point2 DefaultNodeSize = new Point2(165f, 105f);

        public static readonly Point2 DefaultGridSize = new Point2(20f, 20f);

        public static readonly Point2 DefaultMargin = new Point2(10f, 10f);

        public static readonly float DefaultSpacingX = 20f;

        public static readonly float DefaultSpacingY = 20f;

        public static readonly Point2 DefaultPadding = new Point2(15f, 15f);

        public static readonly float DefaultBorderWidth = 2f;

        /// <summary>
        /// Groups use the same 15 by 15 padding, read from DefaultPadding on each access.
        /// </summary>
        public static Point2 GroupPadding => DefaultPadding;
    }
}

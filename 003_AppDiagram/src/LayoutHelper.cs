using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;

namespace App.Diagram
{
    /// <summary>
    /// Static layout checks and moves for a set of nodes, each choosing its axis from the nodes'
    /// current positions via GetOrientation.
    /// </summary>
    public class LayoutHelper
    {
        public enum Orientation
        {
            Horizontal,
            Vertical
        }

        /// <summary>
        /// True when all nodes share one coordinate across the main axis, e.g. a horizontal row
        /// with every Y equal; an empty list throws from Max.
        /// </summary>
        public static bool IsDegenerate(List<WorldState> nodes)
        {
            bool result;
            if (LayoutHelper.GetOrientation(nodes) == LayoutHelper.Orientation.Horizontal)
            {
                float spread = nodes.Max(node => node.Position.Y) - nodes.Min(node => node.Position.Y);
                result = (spread == 0f);
            }
            else
            {
                float spread2 = nodes.Max(node => node.Position.X) - nodes.Min((WorldState node) => node.Position.X);
                result = (spread2 == 0f);
            }
            return result;
        }

        /// <summary>
        /// Compares each gap between neighbouring bounds with the next one, in position order along
        /// the main axis; gaps within 0.01 count as equal.
        /// </summary>
        public static bool IsEvenlySpaced(List<WorldState> nodes)
        {
            List<WorldState> sorted = new List<WorldState>(nodes);
            float tolerance = 0.01f;
            if (LayoutHelper.GetOrientation(nodes) == LayoutHelper.Orientation.Horizontal)
            {
                sorted.Sort((WorldState left, WorldState right) => (left.Position.X > right.Position.X) ? 1 : ((left.Position.X < right.Position.X) ? -1 : 0));
                // Fewer than three nodes give no pair of gaps to compare, so the loop is skipped
                // and the result is true.
                for (int i = 0; i < sorted.Count - 2; i++)
                {
                    // Gap is the next node's near edge minus this node's far edge, so node sizes
                    // do not affect the spacing.
                    float gap = sorted[i + 1].Area.Left - sorted[i].Area.Right;
                    float nextGap = sorted[i + 2].Area.Left - sorted[i + 1].Area.Right;
                    if (!(Math.Abs(gap - nextGap) <= tolerance))
                    {
                        return false;
                    }
                }
                return true;
            }
            sorted.Sort((WorldState left, WorldState right) => (left.Position.Y > right.Position.Y) ? 1 : ((left.Position.Y < right.Position.Y) ? -1 : 0));
            for (int j = 0; j < sorted.Count - 2; j++)
            {
                float gap2 = sorted[j + 1].Area.Top - sorted[j].Area.Bottom;
                float nextGap2 = sorted[j + 2].Area.Top - sorted[j + 1].Area.Bottom;
                if (!(Math.Abs(gap2 - nextGap2) <= tolerance))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Moves every node onto the smallest coordinate across the main axis, keeping its position
        /// along the axis.
        /// </summary>
        public static void AlignToMin(List<WorldState> nodes)
        {
            if (LayoutHelper.GetOrientation(nodes) == LayoutHelper.Orientation.Horizontal)
            {
                float minY = nodes.Min(node => node.Position.Y);
                using (List<WorldState>.Enumerator enumerator = nodes.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        WorldState node = enumerator.Current;
                        node.Position = new ns1.Point2(node.Position.X, minY);
                    }
                    return;
                }
            }
            float minX = nodes.Min((WorldState node) => node.Position.X);
            using (List<WorldState>.Enumerator enumerator2 = nodes.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    WorldState node2 = enumerator2.Current;
                    node2.Position = new ns1.Point2(minX, node2.Position.Y);
                }
            }
        }

        /// <summary>
        /// Keeps the outer edges of the selection and sets equal gaps between nodes, e.g. bounds
        /// spanning 0..100 with sizes 20, 20, 20 give a spacing of (100 - 60) / 2 = 20.
        /// </summary>
        public static void DistributeEvenly(List<WorldState> nodes)
        {
            List<WorldState> sorted = new List<WorldState>(nodes);
            if (LayoutHelper.GetOrientation(nodes) == LayoutHelper.Orientation.Horizontal)
            {
                // Sorting a copy keeps the caller's list order unchanged while nodes are placed
                // left to right.
                sorted.Sort((WorldState left, WorldState right) => (left.Position.X > right.Position.X) ? 1 : ((left.Position.X < right.Position.X) ? -1 : 0));
                float start = nodes.Min((WorldState node) => node.Area.Left);
                float extent = nodes.Max((WorldState node) => node.Area.Right) - start;
                float totalSize = nodes.Sum((WorldState node) => node.Area.Width);
                // A single node makes this divide by zero; float division then yields infinity or
                // NaN rather than throwing.
                float spacing = (extent - totalSize) / (float)(nodes.Count - 1);
                float position = start;
                for (int i = 0; i < sorted.Count; i++)
                {
                    WorldState current = sorted[i];
                    // Position is written before the bounds are read, so the step uses the size
                    // from the node's current bounds.
                    current.Position = new ns1.Point2(position, current.Position.Y);
                    float previous = position;
                    ns1.Bounds bounds = current.Area;
                    position = previous + (bounds.Width + spacing);
                }
                return;
            }
            sorted.Sort((WorldState left, WorldState right) => (left.Position.Y > right.Position.Y) ? 1 : ((left.Position.Y < right.Position.Y) ? -1 : 0));
            float startY = nodes.Min((WorldState node) => node.Area.Top);
            float extentY = nodes.Max((WorldState node) => node.Area.Bottom) - startY;
            float totalSizeY = nodes.Sum((WorldState node) => node.Area.Height);
            float spacingY = (extentY - totalSizeY) / (float)(nodes.Count - 1);
            float positionY = startY;
            for (int j = 0; j < sorted.Count; j++)
            {
                WorldState current2 = sorted[j];
                current2.Position = new ns1.Point2(current2.Position.X, positionY);
                float previousY = positionY;
                ns1.Bounds bounds2 = current2.Area;
                positionY = previousY + (bounds2.Height + spacingY);
            }
        }

        /// <summary>
        /// Ties, including a single node or identical positions, fall to Horizontal because of the
        /// &gt;= comparison.
        /// </summary>
        public static LayoutHelper.Orientation GetOrientation(List<WorldState> nodes)
        {
            float spreadX = nodes.Max(node => node.Position.X) - nodes.Min(node => node.Position.X);
            float spreadY = nodes.Max(node => node.Position.Y) - nodes.Min(node => node.Position.Y);
            LayoutHelper.Orientation result;
            if (spreadX >= spreadY)
            {
                result = LayoutHelper.Orientation.Horizontal;
            }
            else
            {
                result = LayoutHelper.Orientation.Vertical;
            }
            return result;
        }
    }
}

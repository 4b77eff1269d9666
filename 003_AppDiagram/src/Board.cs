/*
 * Keeps a board's regions (WorldState) and markers (ColoredShape) in pairs of collections: a list
 * that holds drawing order, where the last entry is on top, and a hash set for fast membership
 * tests. The add, detach and attach methods update each pair together. A region can be detached
 * into a pending list, then reattached or destroyed later. Dispose releases attached and pending
 * regions, markers and unbound child boards. Hit tests walk regions from the end of the list so
 * the topmost one wins, and slot search looks for connector nodes within a radius of a point.
 */
using System;
using System.Linq;
using MoreLinq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ns1;

namespace App.Diagram
{

    public partial class Board : IDisposable, IGraph
    {
        private string name;
        private readonly Guid guid;
        /// <summary>
        /// Regions in drawing order: the last entry is on top, which is why the hit tests walk this
        /// list from the end.
        /// </summary>
        private List<WorldState> edges = new List<WorldState>();
        /// <summary>
        /// Mirrors edges for constant-time membership tests; the add, detach and attach methods
        /// change both collections together.
        /// </summary>
        private HashSet<WorldState> edgeHashSet = new HashSet<WorldState>();
        /// <summary>
        /// Regions taken off the board but still owned by it, held until AttachRegion restores them
        /// or DestroyRegion or Dispose releases them.
        /// </summary>
        private List<WorldState> edgesToDispose = new List<WorldState>();
        private List<ColoredShape> vertices = new List<ColoredShape>();
        private HashSet<ColoredShape> vertexHashSet = new HashSet<ColoredShape>();
        /// <summary>
        /// Child board nodes; Dispose releases the board behind each one whose BoundState is false.
        /// </summary>
        private List<NodeModel> positionSources = new List<NodeModel>();
        public Board()
        {
            guid = Guid.NewGuid();
        }

        /// <summary>
        /// Releases attached regions, pending regions, markers, then child boards; clearing the
        /// pending list means a later DestroyRegion finds nothing there and disposes nothing a
        /// second time.
        /// </summary>
        public void Dispose()
        {
            foreach (var edge in edges)
            {
                edge.Dispose();
            }
            foreach (var edge in edgesToDispose)
            {
                edge.Dispose();
            }
            edgesToDispose.Clear();
            foreach (var vertex in vertices)
            {
                vertex.Dispose();
            }
            foreach (var positionSource in positionSources)
            {
                // An unbound child node's Port is cast to Board and disposed along with this
                // board; bound ones are skipped.
                if (!positionSource.BoundState)
                    ((Board)positionSource.Port).Dispose();
            }
        }

        /// <summary>
        /// Dispatches on runtime type: any Shape that is not a WorldState is cast to ColoredShape,
        /// so another Shape subtype would throw InvalidCastException.
        /// </summary>
        public bool ContainsEntry(Shape positional)
        {
            if (positional is WorldState)
            {
                return ContainsRegion((WorldState)positional);
            }
            else
            {
                return ContainsMarker((ColoredShape)positional);
            }
        }

        public bool ContainsRegion(WorldState edge)
        {
            return edgeHashSet.Contains(edge);
        }

        public bool ContainsMarker(ColoredShape vertex)
        {
            return vertexHashSet.Contains(vertex);
        }

        /// <summary>
        /// Uses the same type dispatch as ContainsEntry.
        /// </summary>
        public void AddEntry(Shape positional)
        {
            if (positional is WorldState)
            {
                AddRegion((WorldState)positional);
            }
            else
            {
                AddMarker((ColoredShape)positional);
            }
        }

        /// <summary>
        /// There is no duplicate check: adding a region that is already present appends a second
        /// list entry while the set still holds it once.
        /// </summary>
        public void AddRegion(WorldState edge)
        {
            edges.Add(edge);
            edgeHashSet.Add(edge);
        }

        public void AddMarker(ColoredShape vertex)
        {
            vertices.Add(vertex);
            vertexHashSet.Add(vertex);
        }

        public void AddChildBoard(NodeModel positionSource)
        {
            positionSources.Add(positionSource);
        }

        /// <summary>
        /// The argument is enumerated twice, once for the list and once for the set, so a lazy
        /// sequence is evaluated twice.
        /// </summary>
        public void AddRegions(IEnumerable<WorldState> _edges)
        {
            edges.AddRange(_edges);
            _edges.ForEach(edge => edgeHashSet.Add(edge));
        }

        public void AddMarkers(IEnumerable<ColoredShape> _vertices)
        {
            vertices.AddRange(_vertices);
            _vertices.ForEach(vertex => vertexHashSet.Add(vertex));
        }
        /// <summary>
        /// Takes the region out of drawing order and hit testing without disposing it; it waits in
        /// the pending list, marked IsLocked, until AttachRegion or DestroyRegion is called for it.
        /// </summary>
        public void DetachRegion(WorldState edge)
        {
            edges.Remove(edge);
            edgeHashSet.Remove(edge);
            edgesToDispose.Add(edge);
            edge.IsLocked = true;
        }

        public void RemoveMarker(ColoredShape vertex)
        {
            vertices.Remove(vertex);
            vertexHashSet.Remove(vertex);
        }

        public void RemoveChildBoard(NodeModel positionSource)
        {
            positionSources.Remove(positionSource);
        }

        /// <summary>
        /// Reverses DetachRegion, but the region is appended, so it comes back on top rather than
        /// in its old place; if it was never detached, the Remove finds nothing.
        /// </summary>
        public void AttachRegion(WorldState edge)
        {
            edgesToDispose.Remove(edge);
            edges.Add(edge);
            edgeHashSet.Add(edge);
            edge.IsLocked = false;
        }

        /// <summary>
        /// Disposes only a region that is pending after DetachRegion; an attached or already
        /// destroyed region is ignored, so no region is disposed twice this way.
        /// </summary>
        public void DestroyRegion(WorldState edge)
        {
            if (edgesToDispose.Remove(edge))
                edge.Dispose();
        }

        public Bounds ComputeBounds()
        {
            // Regions and markers are combined only to work out their overall extent.
            var entries = edges.Cast<Shape>().Concat<Shape>(vertices);
            if (!entries.Any())
            {
                // An empty board reports a zero-sized rectangle at the origin.
                return new Bounds(0f, 0f, 0f, 0f);
            }
            var bounds = entries.First().Bounds;
            // The first shape is unioned with its own bounds again, which leaves the result
            // unchanged.
            entries.ForEach(entry => bounds = Bounds.Union(bounds, entry.Bounds));
            return bounds;
        }

        /// <summary>
        /// Appending makes the region last in drawing order, so FindRegionAt and FindNearestSlot
        /// test it before any other.
        /// </summary>
        public void MoveRegionToTop(WorldState edge)
        {
            edges.Remove(edge);
            edges.Add(edge);
        }

        public void MoveMarkerToTop(ColoredShape vertex)
        {
            vertices.Remove(vertex);
            vertices.Add(vertex);
        }

        public WorldState FindRegionAt(Point2 point)
        {
            // Walks from the end so that the topmost region containing the point wins.
            foreach (var edge in edges.Reverse<WorldState>())
            {
                if (edge.Bounds.Contains(point))
                {
                    return edge;
                }
            }
            return null;
        }

        public ColoredShape FindNearestMarker(Point2 point)
        {
            var allIntersectingVertices = vertices.Where(vertex => vertex.Bounds.Contains(point));
            if (allIntersectingVertices.Any())
            {
                // Among markers containing the point, the one with the smallest area wins: a 4 by
                // 4 marker (16) beats a 10 by 10 one (100). On equal areas, First keeps the
                // earliest in list order.
                var closestIntersectingVertex = allIntersectingVertices.MinBy(vertex => vertex.Bounds.Width * vertex.Bounds.Height).First();
                return closestIntersectingVertex;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a new list in drawing order, so callers can change it without affecting the
        /// board.
        /// </summary>
        public List<WorldState> RegionsIn(Bounds area)
        {
            var intersectingEdges = new List<WorldState>();
            foreach (var edge in edges)
            {
                if (area.Intersects(edge.Bounds))
                {
                    intersectingEdges.Add(edge);
                }
            }
            return intersectingEdges;
        }

        public List<ColoredShape> MarkersIn(Bounds area)
        {
            var intersectingVertices = new List<ColoredShape>();
            foreach (var vertex in vertices)
            {
                if (area.Intersects(vertex.Bounds))
                {
                    intersectingVertices.Add(vertex);
                }
            }
            return intersectingVertices;
        }

        /// <summary>
        /// Regions come before markers in the result.
        /// </summary>
        public List<Shape> EntriesIn(Bounds area)
        {
            IEnumerable<Shape> intersectingEdges = RegionsIn(area);
            IEnumerable<Shape> intersectingVertices = MarkersIn(area);
            return new List<Shape>(intersectingEdges.Concat(intersectingVertices));
        }

        /// <summary>
        /// Looks for the connector node closest to the point, checking regions from the top down.
        /// </summary>
        public Slot FindNearestSlot(Point2 point, float radius, Predicate<Slot> filter = null)
        {
            foreach (var edge in edges.Reverse<WorldState>())
            {
                // Enlarges the region's bounds by twice the radius on each axis, so nodes on its
                // border can still be reached from just outside it.
                var intersectionRectangle = edge.Bounds.Inflate(new Point2(radius * 2f, radius * 2f));
                if (intersectionRectangle.Contains(point))
                {
                    // Distance must be strictly less than the radius; each node's position comes
                    // from GetNodePosition.
                    var nodesInRange = edge.ActiveNodes.Where(node => Point2.Distance(point, GetNodePosition(edge, node)) < radius);
                    if (nodesInRange.Any())
                    {
                        var eligibleNodes = nodesInRange;
                        // The filter only runs when several nodes compete; a single node in range
                        // is returned even if the filter would reject it.
                        if (nodesInRange.Count() > 1 && filter != null)
                        {
                            eligibleNodes = nodesInRange.Where(node => filter(new Slot(edge, node.Index)));
                        }
                        // If the filter rejects every candidate, all nodes in range are used
                        // instead. Example: radius 5, nodes at distances 3 and 4, and the filter
                        // rejects the first, so the node at distance 4 is returned.
                        var bestEligibleNodes = eligibleNodes.Any() ? eligibleNodes : nodesInRange;
                        var closestNode = bestEligibleNodes.MinBy(node => Point2.Distance(point, GetNodePosition(edge, node))).First();
                        return new Slot(edge, closestNode.Index);
                    }
                    else if (edge.Bounds.Contains(point))
                    {
                        // A point inside a region with no node in range ends the search, so
                        // regions drawn beneath are never checked.
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Visits regions bottom first and, for each node with backward links, pairs it with its
        /// first link; the first pair the predicate accepts is returned.
        /// </summary>
        public SlotPair FindPairWhere(Point2 point, Func<SlotPair, Point2, bool> predicate)
        {
            foreach (var edge in Regions)
            {
                foreach (var vertexId in edge.BackwardLinkedNodes.Select(node => node.Index))
                {
                    var pair = new SlotPair(new Slot(edge, vertexId), edge.FindFirstLink(vertexId));
                    if (predicate.Invoke(pair, point))
                    {
                        return pair;
                    }
                }
            }
            return null;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public Guid Id
        {
            get
            {
                return guid;
            }
        }

        /// <summary>
        /// A read-only view over the live list, so later additions and removals show through it.
        /// </summary>
        public ReadOnlyCollection<WorldState> Regions
        {
            get
            {
                return edges.AsReadOnly();
            }
        }

        public ReadOnlyCollection<ColoredShape> Markers
        {
            get
            {
                return vertices.AsReadOnly();
            }
        }

        /// <summary>
        /// Built lazily rather than as a snapshot, so it reflects the lists at the time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<Shape> Entries
        {
            get
            {
                return edges.Cast<Shape>().Concat(vertices.Cast<Shape>());
            }
        }

        public ReadOnlyCollection<NodeModel> ChildBoards
        {
            get
            {
                return positionSources.AsReadOnly();
            }
        }

        public IEnumerable<WorldState> RegionWalk
        {
            get
            {
                return new RegionEnumerable(this);
            }
        }

        public IEnumerable<WorldState> RegionSnapshot
        {
            get
            {
                return new GraphWalker(this);
            }
        }

        /// <summary>
        /// Regions waiting for AttachRegion or DestroyRegion.
        /// </summary>
        public ReadOnlyCollection<WorldState> DetachedRegions
        {
            get
            {
                return edgesToDispose.AsReadOnly();
            }
        }

        public IEnumerable<Board> NestedBoards
        {
            get
            {
                return new BoardEnumerable(this);
            }
        }

        /// <summary>
        /// Places the node relative to the region's corner by scaling its Offset by the region's
        /// size and adding the region's location.
        /// </summary>
        private Point2 GetNodePosition(WorldState edge, ConnectorModel node)
        {
            return Point2.Add(edge.Bounds.Location, Point2.Multiply(edge.Bounds.Size, node.Offset));
        }
    }
}

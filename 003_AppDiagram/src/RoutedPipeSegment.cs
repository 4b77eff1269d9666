/*
 * Addresses connector nodes as slots, each a region paired with an index, and links two slots into
 * a pair that is recorded in both regions. Slots are equal by region reference and index, and
 * pairs are equal whatever the order of their ends, with hashes that agree with these rules.
 * NeighborEnumerable walks a region's nodes of one or two kinds and yields the slots they are
 * linked to. UniqueNames finds a node name not yet used in a region by adding a numeric suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ns1;

namespace App.Diagram
{
    /// <summary>
    /// For each node of the chosen kind or kinds, yields every slot it is linked to, in node order.
    /// </summary>
    public class NeighborEnumerable : IEnumerable<Slot>
    {
        private WorldState graphToIterate;
        private ElementKind levelToIterate;
        private ElementKind levelToIterate2;

        public NeighborEnumerable(WorldState _graphToIterate, ElementKind _levelToIterate, ElementKind? levelToIterate2 = null)
        {
            graphToIterate = _graphToIterate;
            levelToIterate = _levelToIterate;
            // When no second kind is given, both fields hold the same kind, so the test in
            // GetEnumerator matches just one kind.
            this.levelToIterate2 = levelToIterate2.HasValue ? levelToIterate2.Value : _levelToIterate;
        }

        public IEnumerator<Slot> GetEnumerator()
        {
            foreach (var vertex in graphToIterate.AllNodes)
            {
                if (vertex.Kind == levelToIterate || vertex.Kind == levelToIterate2)
                {
                    IEnumerable<Slot> links = graphToIterate.FindLinks(vertex.Index);
                    // Nodes with no links give null and are skipped.
                    if (links != null)
                    {
                        // Every link: an output feeds each node wired to it.
                        foreach (Slot link in links)
                        {
                            yield return link;
                        }
                    }
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class UniqueNames
    {
        /// <summary>
        /// Returns startName if no node uses it; otherwise tries the suffixes _2, _3 and so on
        /// until one is free. Example: with A and A_2 taken, the result is A_3. Each try rescans
        /// all nodes.
        /// </summary>
        public static string MakeUniqueName(WorldState graph, string startName)
        {
            if (graph.AllNodes.Any(node => node.Name == startName))
            {
                int id = 2;
                while (graph.AllNodes.Any(node => node.Name == startName + "_" + id))
                {
                    id++;
                }
                return startName + "_" + id;
            }
            else
            {
                return startName;
            }
        }
    }

    public partial class Slot : ISelection
    {
        private WorldState edge;
        private int vertexId;

        public Slot(WorldState edge, int vertexId)
        {
            Edge = edge;
            Index = vertexId;
        }

        /// <summary>
        /// Copies the region reference and index, so both slots address the same node of the same
        /// region object.
        /// </summary>
        public Slot(Slot endpoint)
        {
            Edge = endpoint.Edge;
            Index = endpoint.Index;
        }

        public static bool AreOpposed(Slot endpoint1, Slot endpoint2)
        {
            var vertex1 = endpoint1.Vertex;
            var vertex2 = endpoint2.Vertex;
            // Compares the nodes' Channel values, not the slot indexes.
            return AreOpposedOn(endpoint1.Edge, vertex1.Kind, vertex1.Channel, endpoint2.Edge, vertex2.Kind, vertex2.Channel);
        }

        /// <summary>
        /// True only when the regions are different objects, the channel numbers match and exactly
        /// one side is an output. Example: output channel 3 on region A and input channel 3 on
        /// region B give true; the same two on one region give false.
        /// </summary>
        public static bool AreOpposedOn(WorldState edge1, ElementKind type1, int id1, WorldState edge2, ElementKind type2, int id2)
        {
            var isOutput1 = type1 == ElementKind.Output;
            var isOutput2 = type2 == ElementKind.Output;
            var differentEdge = !ReferenceEquals(edge1, edge2);
            var sameId = id1 == id2;
            var differentType = isOutput1 != isOutput2;
            return differentEdge && sameId && differentType;
        }

        public override bool Equals(object other)
        {
            if (other is Slot)
            {
                Slot e = other as Slot;
                // Regions are compared by reference, so two slots are equal only when they point
                // at the same region object and index.
                return ReferenceEquals(Edge, e.Edge) && Index == e.Index;
            }
            else
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            // Equal slots share region and index, so their hashes agree.
            return Edge.GetHashCode() | Index.GetHashCode();
        }

        public static bool operator == (Slot left, Slot right)
        {
            // Nulls are handled first so that no member is read on null: two nulls are equal, and
            // a single null is not.
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return ReferenceEquals(left, null) && ReferenceEquals(right, null);
            }
            return ReferenceEquals(left.Edge, right.Edge) && left.Index == right.Index;
        }

        public static bool operator != (Slot left, Slot right)
        {
            return !(left == right);
        }

        public WorldState Edge
        {
            get
            {
                return edge;
            }
            private set
            {
                edge = value;
            }
        }

        public int Index
        {
            get
            {
                return vertexId;
            }
            private set
            {
                vertexId = value;
            }
        }

        public ConnectorModel Vertex
        {
            get
            {
                // Looked up through the region on every read, so it reflects whatever node the
                // region holds at that index now.
                return Edge.GetNode(Index);
            }
        }

        public WorldState State => Edge;

        public WorldState Owner => Edge;

        public WorldState Region => Edge;

        public WorldState Node => Edge;

        public ConnectorModel Pin => Vertex;

        public bool IsConnected => IsFilled;

        public static bool smethod_2(Slot left, Slot right) => left == right;

        public bool IsFilled
        {
            get
            {
                // True when the region holds at least one link for this index.
                return Edge.ContainsLinks(Index);
            }
        }
    }

    public class SlotPair : ISelection
    {
        private Slot pipeSegment1;
        private Slot pipeSegment2;

        /// <summary>
        /// The second argument goes first unless the first is an output, so in a pair of one output
        /// and one input the output always ends up in PipeSegment1.
        /// </summary>
        public SlotPair(Slot pipeSegment1, Slot pipeSegment2)
        {
            if (pipeSegment1.Vertex.Kind == ElementKind.Output)
            {
                PipeSegment1 = pipeSegment1;
                PipeSegment2 = pipeSegment2;
            }
            else
            {
                PipeSegment1 = pipeSegment2;
                PipeSegment2 = pipeSegment1;
            }
        }

        public Slot GetOther(Slot endpoint)
        {
            // Any slot that is neither end yields PipeSegment1.
            if (endpoint.Equals(PipeSegment1))
            {
                return PipeSegment2;
            }
            else
            {
                return PipeSegment1;
            }
        }

        /// <summary>
        /// The link is stored in both regions so that it can be found from either end; Disconnect
        /// removes both entries.
        /// </summary>
        public void Connect()
        {
            PipeSegment1.Edge.AddLink(PipeSegment1.Index, PipeSegment2);
            PipeSegment2.Edge.AddLink(PipeSegment2.Index, PipeSegment1);
        }

        public void Execute() => Connect();

        public void Disconnect()
        {
            PipeSegment1.Edge.RemoveLink(PipeSegment1.Index, PipeSegment2);
            PipeSegment2.Edge.RemoveLink(PipeSegment2.Index, PipeSegment1);
        }

        public bool IsLinked()
        {
            // Checks only the record held by PipeSegment1's region.
            return PipeSegment1.Edge.ContainsLinks(PipeSegment1.Index) && PipeSegment1.Edge.FindLinks(PipeSegment1.Index).Contains(PipeSegment2);
        }

        public bool Involves(Slot endpoint)
        {
            return endpoint == PipeSegment1 || endpoint == PipeSegment2;
        }

        public bool UsesRegion(WorldState region)
        {
            return ReferenceEquals(PipeSegment1.Edge, region) || ReferenceEquals(PipeSegment2.Edge, region);
        }

        public static bool operator == (SlotPair left, SlotPair right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            // Two pairs are equal when both of right's slots appear in left, in either order.
            return !ReferenceEquals(left, null) && !ReferenceEquals(right, null) && left.Involves(right.PipeSegment1) && left.Involves(right.PipeSegment2);
        }

        public static bool operator != (SlotPair left, SlotPair right)
        {
            return !(left == right);
        }

        public override bool Equals(object other)
        {
            return other is SlotPair && this == (SlotPair)other;
        }

        /// <summary>
        /// The slot hashes are combined without regard to order, so two equal pairs hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return EqualityComparer<Slot>.Default.GetHashCode(PipeSegment1) ^ EqualityComparer<Slot>.Default.GetHashCode(PipeSegment2);
        }

        public Slot PipeSegment1
        {
            get
            {
                return pipeSegment1;
            }

            // The setters do not reapply the output-first order set up by the constructor.
            set
            {
                pipeSegment1 = value;
            }
        }

        public Slot PipeSegment2
        {
            get
            {
                return pipeSegment2;
            }

            set
            {
                pipeSegment2 = value;
            }
        }

        public Slot First => PipeSegment1;

        public static bool smethod_0(SlotPair left, SlotPair right) => left == right;

        public static bool smethod_1(SlotPair left, SlotPair right) => left != right;
    }
}

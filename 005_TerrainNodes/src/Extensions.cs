/*
 * Conversion helpers for the node graph. Four extension methods turn a GraphContainer's region
 * collections into lazy sequences of NodeBase by casting each element. Two turn a ConnectorLink
 * into its connector id or into the node on its edge. ConnectorRanges sorts connector ids into
 * fixed integer ranges and converts ids to and from offsets in the first two ranges. None of them
 * keep any state.
 */
using NodeAssembly.Data.Nodes;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;

namespace TerrainNodes
{
    public static class NodeSequenceExtensions
    {
        /// <summary>
        /// The Select is deferred, so each element is cast only while the result is enumerated, and
        /// one that is not a NodeBase throws then rather than here.
        /// </summary>
        public static IEnumerable<NodeBase> ToNodesFromReadOnlyList(this GraphContainer container)
        {
            return container.Regions.Select((node) => (NodeBase)node);
        }

        public static IEnumerable<NodeBase> ToNodesFromEnumerable(this GraphContainer container)
        {
            return from node in container.RegionWalk select (NodeBase)node;
        }

        public static IEnumerable<NodeBase> ToNodesFromSecondEnumerable(this GraphContainer container)
        {
            return from node in container.RegionSnapshot select (NodeBase)node;
        }

        public static IEnumerable<NodeBase> ToNodesFromLastReadOnlyList(this GraphContainer container)
        {
            return container.DetachedRegions.Select((node) => (NodeBase)node);
        }

    }

    public static class ConnectorExtensions2
    {
        public static ConnectorId ToConnectorId(this ConnectorLink link)
        {
            return (ConnectorId)link.Index;
        }

        public static NodeBase ToNode(this ConnectorLink link)
        {
            return (NodeBase)link.Edge;
        }

    }

    public static class ConnectorRanges
    {
        /// <summary>
        /// Both ends of every range are inclusive: the first group is 8001 through 8010, ten ids,
        /// and the second is 8011 through 8020.
        /// </summary>
        private const int FirstGroupStart = 8001;
        private const int FirstGroupEnd = 8010;
        private const int SecondGroupStart = 8011;
        private const int SecondGroupEnd = 8020;
        /// <summary>
        /// Mandatory inputs, optional inputs and outputs each take a block of 200 ids, for example
        /// 12001 through 12200 for mandatory inputs.
        /// </summary>
        private const int MandatoryInputStart = 12001;
        private const int MandatoryInputEnd = 12200;
        private const int OptionalInputStart = 12201;
        private const int OptionalInputEnd = 12400;
        private const int OutputStart = 12401;
        private const int OutputEnd = 12600;

        public static bool IsFirstGroup(ConnectorId connectorId)
        {
            return (int)connectorId >= FirstGroupStart && (int)connectorId <= FirstGroupEnd;
        }

        public static bool IsSecondGroup(ConnectorId connectorId)
        {
            return (int)connectorId >= SecondGroupStart && (int)connectorId <= SecondGroupEnd;
        }

        public static bool IsThirdGroup(ConnectorId connectorId)
        {
            return (int)connectorId >= MandatoryInputStart && (int)connectorId <= MandatoryInputEnd;
        }

        public static bool IsFourthGroup(ConnectorId connectorId)
        {
            return (int)connectorId >= OptionalInputStart && (int)connectorId <= OptionalInputEnd;
        }

        public static bool IsFifthGroup(ConnectorId connectorId)
        {
            return (int)connectorId >= OutputStart && (int)connectorId <= OutputEnd;
        }

        /// <summary>
        /// Position of the id within the first group: 8001 gives 0 and 8010 gives 9. The id is not
        /// range-checked, so 8011 gives 10.
        /// </summary>
        public static int OffsetFromFirstGroup(ConnectorId connectorId)
        {
            return (int)connectorId - FirstGroupStart;
        }

        public static int OffsetFromSecondGroup(ConnectorId connectorId)
        {
            return (int)connectorId - SecondGroupStart;
        }

        /// <summary>
        /// Inverse of OffsetFromFirstGroup: offset 3 gives 8004, and an offset outside 0 to 9
        /// yields an id outside the group without any error.
        /// </summary>
        public static ConnectorId FirstGroupConnectorFromOffset(int offset)
        {
            return (ConnectorId)(offset + FirstGroupStart);
        }

        public static ConnectorId SecondGroupConnectorFromOffset(int offset)
        {
            return (ConnectorId)(offset + SecondGroupStart);
        }

        /// <summary>
        /// Ids outside both input blocks fall through to the last output, including ids in none of
        /// the five ranges. For example, 12250 lies in the optional block, so it gives
        /// ComponentLastOptionalInput.
        /// </summary>
        public static ConnectorId ComponentLastPort(ConnectorId connectorId)
        {
            if ((int)connectorId >= MandatoryInputStart && (int)connectorId <= MandatoryInputEnd)
            {
                return ConnectorId.ComponentLastMandatoryInput;
            }
            if ((int)connectorId >= OptionalInputStart && (int)connectorId <= OptionalInputEnd)
            {
                return ConnectorId.ComponentLastOptionalInput;
            }
            return ConnectorId.ComponentLastOutput;
        }

        /// <summary>
        /// Uses the same range tests as ComponentLastPort but gives the first port of the id's
        /// block instead of the last.
        /// </summary>
        public static ConnectorId ComponentFirstPort(ConnectorId connectorId)
        {
            if ((int)connectorId >= MandatoryInputStart && (int)connectorId <= MandatoryInputEnd)
            {
                return ConnectorId.ComponentFirstMandatoryInput;
            }
            if ((int)connectorId >= OptionalInputStart && (int)connectorId <= OptionalInputEnd)
            {
                return ConnectorId.ComponentFirstOptionalInput;
            }
            return ConnectorId.ComponentFirstOutput;
        }
    }
}

/*
 * Two nodes count as equivalent when their input and output connectors, sorted with the diagram's
 * layout comparer, give the same sequence of (kind, channel) pairs. Count and order matter, and
 * horizontal connectors are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Graph;

namespace TerrainNodes
{
	public static class ConnectorSequences
	{
		public static bool AreEquivalent(NodeModel first, NodeModel second)
		{
			IEnumerable<Tuple<int, int>> source = ConnectorSequences.GetKindIndexPairs(first);
			IEnumerable<Tuple<int, int>> other = ConnectorSequences.GetKindIndexPairs(second);
			return source.SequenceEqual(other);
		}

		private static IEnumerable<Tuple<int, int>> GetKindIndexPairs(NodeModel model)
		{
			List<ConnectorDefinition> list = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(model.Connectors, (ConnectorDefinition connector) => connector.Kind == ConnectorDirection.Input || connector.Kind == ConnectorDirection.Output));
			list.Sort(App.Diagram.LayoutComparers.CreateComparer());
			// Tuples compare by value in SequenceEqual, so only kind and channel decide a match.
			return System.Linq.Enumerable.Select(list, (ConnectorDefinition connector) => new Tuple<int, int>((int)connector.Kind, connector.Channel));
		}
	}
}

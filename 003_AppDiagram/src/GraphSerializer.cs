/*
 * Reads and writes a Board as three parts in a fixed order: child boards, then regions, then
 * markers. Build reads the child boards first and adds a factory entry for each one, so the region
 * ids read next can be turned into regions through that factory. After reading, it drops every
 * link whose target does not link back. Attach writes the same parts, with child nodes in
 * TopologicalSorter's order, regions and markers sorted by Position, and nested boards recursing
 * through NodeSerializer into a fresh GraphSerializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ns1;
using MoreLinq;

namespace App.Diagram
{
	public class GraphSerializer : IBuilder
	{
		public Board Build(DataReader reader, NodeFactory factory, NodeSerializer.NodeCreator createNode, Func<NodeModel, NodeFactoryEntry> createEntry)
		{
			Board board = new Board();
			reader.Register<Channel>(board, Channel.Alpha);
			using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code1001))
			{
				ReadChildBoards(reader, factory, board, createNode, createEntry);
				ReadRegions(reader, factory, board);
				ReadMarkers(reader, board);
			}
			// Runs after every region and its links have been read, so both ends of each link
			// exist when they are checked.
			RemoveUnmatchedLinks(board);
			return board;
		}

		public void Attach(Board board, DataWriter writer)
		{
			writer.Register<Channel>(board, Channel.Alpha);
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code1001))
			{
				// Empty when the board has no child boards; WriteChildBoards then writes no
				// sections, which ReadChildBoards accepts because its count section is optional.
				List<NodeModel> list = CollectChildNodes(board);
				new TopologicalSorter().Sort(list);
				WriteChildBoards(list, writer);
				// Regions are registered before any region body is written, just as Build
				// registers each region while creating it and before reading any bodies.
				List<WorldState> list2 = SortPorts(board.Regions);
				list2.ForEach(delegate(WorldState region)
				{
					writer.Register<Channel>(region, Channel.Beta);
				});
				WriteRegions(list2, writer);
				List<ColoredShape> list3 = new List<ColoredShape>(board.Markers);
				list3.Sort((ColoredShape first, ColoredShape second) => Ordering.Compare(first.Position, second.Position));
				WriteMarkers(list3, writer);
			}
		}

		public static List<WorldState> SortPorts(IEnumerable<WorldState> regions)
		{
			List<WorldState> list = new List<WorldState>(regions);
			list.Sort((WorldState first, WorldState second) => Ordering.Compare(first.Position, second.Position));
			return list;
		}

		/// <summary>
		/// Counts the one-sided links removed during the last Build; it is reset to zero before
		/// each removal pass.
		/// </summary>
		public int AddedConnectionCount
		{
			get;
			private set;
		}

		private void ReadChildBoards(DataReader reader, NodeFactory factory, Board board, NodeSerializer.NodeCreator createNode, Func<NodeModel, NodeFactoryEntry> createEntry)
		{
			bool flag = reader.TryEnterSection<ErrorCode>(ErrorCode.Code4001, Flag.Optional);
			if (flag)
			{
				int num = reader.ReadInt32();
				reader.ExitSection<ErrorCode>(ErrorCode.Code4001);
				NodeSerializer serializer = new NodeSerializer();
				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code4002))
				{
					for (int i = 0; i < num; i++)
					{
						NodeModel node = serializer.ReadNode(reader, createNode, factory, new GraphSerializer());
						board.AddChildBoard(node);
						// The entry joins the shared factory right after its node is read, so
						// later children and this board's regions can resolve their ids through
						// it.
						NodeFactoryEntry entry = createEntry(node);
						factory.Add(entry);
					}
				}
				return;
			}
		}

		private void ReadRegions(DataReader reader, NodeFactory factory, Board board)
		{
			int num;
			using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code1002))
			{
				num = reader.ReadInt32();
			}
			using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code1003))
			{
				// This pass creates and registers every region before any region body is read
				// below.
				for (int i = 0; i < num; i++)
				{
					int id = reader.ReadInt32();
					WorldState region = factory.CreatePort(id);
					bool flag = region == null;
					if (flag)
					{
						throw new NodeNotSupportedException();
					}
					board.AddRegion(region);
					reader.Register<Channel>(region, Channel.Beta);
				}
			}
			using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code1004))
			{
				// Bodies were written in the same order as the ids, so this relies on
				// board.Regions keeping the order in which AddRegion received the regions.
				foreach (WorldState region in board.Regions)
				{
					region.Read(reader);
				}
			}
		}

		private void ReadMarkers(DataReader reader, Board board)
		{
			bool flag = reader.TryEnterSection<ErrorCode>(ErrorCode.Code1006, Flag.Optional);
			if (flag)
			{
				int num = reader.ReadInt32();
				reader.ExitSection<ErrorCode>(ErrorCode.Code1006);
				for (int i = 0; i < num; i++)
				{
					ColoredShape item = new ColoredShape();
					board.AddMarker(item);
				}
				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code1007))
				{
					foreach (ColoredShape marker in board.Markers)
					{
						marker.ReadFrom(reader);
					}
				}
			}
		}

		private void WriteChildBoards(List<NodeModel> nodes, DataWriter writer)
		{
			bool flag = nodes.Count == 0;
			if (!flag)
			{
				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code4001))
				{
					writer.WriteInt32(nodes.Count);
				}
				NodeSerializer serializer = new NodeSerializer();
				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code4002))
				{
					foreach (NodeModel node in nodes)
					{
						serializer.WriteNode(node, writer, new GraphSerializer(), true);
					}
				}
			}
		}

		private void WriteRegions(List<WorldState> regions, DataWriter writer)
		{
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code1002))
			{
				writer.WriteInt32(regions.Count);
			}
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code1003))
			{
				foreach (WorldState region in regions)
				{
					writer.WriteInt32(region.Source.Int32_0);
				}
			}
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code1004))
			{
				foreach (WorldState region in regions)
				{
					region.Write(writer);
				}
			}
		}

		private void WriteMarkers(List<ColoredShape> markers, DataWriter writer)
		{
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code1006))
			{
				writer.WriteInt32(markers.Count);
			}
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code1007))
			{
				foreach (ColoredShape marker in markers)
				{
					marker.WriteTo(writer);
				}
			}
		}

		private void RemoveUnmatchedLinks(Board board)
		{
			AddedConnectionCount = 0;
			board.Regions.ForEach(new Action<WorldState>(RemoveUnmatchedLinksOf));
		}

		private void RemoveUnmatchedLinksOf(WorldState region)
		{
			// Bad links are removed only after the loops finish, so no link collection changes
			// while it is being enumerated.
			List<Tuple<int, Slot>> list = new List<Tuple<int, Slot>>();
			foreach (ConnectorModel connector in region.NodesWithLinks)
			{
				Slot slot = new Slot(region, connector.Id);
				foreach (Slot linked in region.FindLinks(connector.Id))
				{
					WorldState other = linked.Edge;
					int index = linked.Index;
					// A link survives only if the other region has that node, has links on it, and
					// one of those links points back here. Example: connector 3 links to slot 5 of
					// region B; if B's links at 5 lack (this region, 3), that link is removed from
					// this region only and counted.
					bool flag = !other.ContainsNode(index) || !other.ContainsLinks(index) || !other.FindLinks(index).Contains(slot);
					if (flag)
					{
						list.Add(Tuple.Create<int, Slot>(connector.Id, linked));
					}
				}
			}
			AddedConnectionCount += list.Count;
			list.ForEach(delegate(Tuple<int, Slot> link)
			{
				region.RemoveLink(link.Item1, link.Item2);
			});
		}

		private List<NodeModel> CollectChildNodes(Board board)
		{
			// This early return also skips collecting the expanded nodes that have Boolean_2 set.
			if (board.ChildBoards.Count == 0)
			{
				return new List<NodeModel>();
			}
			HashSet<NodeModel> hashSet = new HashSet<NodeModel>();
			// Visible child boards with Boolean_2 unset are taken together with all visible nodes
			// expanded beneath them; the HashSet drops any node reached twice.
			foreach (NodeModel node in from child in board.ChildBoards
										 where !child.Boolean_2 && child.IsVisible
										 select child)
			{
				hashSet.Add(node);
				EnumerateExpandedNodes(node.Graph).ForEach(delegate(NodeModel nested)
				{
					hashSet.Add(nested);
				});
			}
			EnumerateExpandedNodes(board).Where((NodeModel candidate) => candidate.Boolean_2).ForEach(delegate(NodeModel candidate)
			{
				hashSet.Add(candidate);
			});
			return hashSet.ToList<NodeModel>();
		}

		private IEnumerable<NodeModel> EnumerateExpandedNodes(IGraph graph)
		{
			// Depth-first: each visible bound region's node comes before the nodes under it, and
			// an invisible node hides its whole subtree. The cast to Board throws
			// InvalidCastException for any other IGraph.
			foreach (WorldState region in ((Board)graph).Regions)
			{
				if (region.Binding != null)
				{
					NodeModel node = (NodeModel)region.Source;
					if (node.IsVisible)
					{
						yield return node;
						foreach (NodeModel nested in EnumerateExpandedNodes(node.Graph))
						{
							yield return nested;
						}
					}
				}
			}
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace App.Diagram
{
	/// <summary>
	/// A board and, depth first, the boards held by its component nodes.
	/// </summary>
	public class BoardEnumerable : IEnumerable<Board>
	{
		private readonly Board board;

		public BoardEnumerable(Board board)
		{
			this.board = board;
		}

		public IEnumerator<Board> GetEnumerator()
		{
			yield return this.board;
			foreach (WorldState region in this.board.Regions.Where(region => region.Binding != null))
			{
				foreach (Board nested in new BoardEnumerable((Board)region.Binding.Graph))
				{
					yield return nested;
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>
	/// The regions of a board and of every board nested in it.
	/// </summary>
	public class RegionEnumerable : IEnumerable<WorldState>
	{
		private readonly Board board;

		public RegionEnumerable(Board board)
		{
			this.board = board;
		}

		public IEnumerator<WorldState> GetEnumerator()
		{
			return new BoardEnumerable(this.board).SelectMany(nested => nested.Regions).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	public static class NodeModelResolver
	{
		/// <summary>
		/// The component model of a component node and, nested, the models its graph uses; nothing
		/// for another node.
		/// </summary>
		public static IEnumerable<NodeModel> GetNodeModels(WorldState node)
		{
			if (node.Binding == null)
			{
				yield break;
			}
			yield return (NodeModel)node.Source;
			foreach (WorldState region in ((Board)node.Binding.Graph).Regions)
			{
				foreach (NodeModel model in GetNodeModels(region))
				{
					yield return model;
				}
			}
		}
	}
}

/*
 * Walks the board's regions depth first and yields each region after everything reachable from it,
 * following forward links and the regions of any bound inner board. One visited set, kept for the
 * walker's lifetime, stops cycles and lets each region come out once. The outer loop checks that
 * set lazily, so regions reached by an earlier walk are skipped as starting points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace App.Diagram
{
	public class GraphWalker : IEnumerable<WorldState>
	{
		private Board board;

		private HashSet<WorldState> visited = new HashSet<WorldState>();

		public GraphWalker(Board board)
		{
			this.board = board;
		}

		public IEnumerator<WorldState> GetEnumerator()
		{
			foreach (WorldState current in from region in this.board.Regions
			where this.IsUnvisited(region)
			select region)
			{
				foreach (WorldState found in this.Walk(current))
				{
					yield return found;
				}
			}
			yield break;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		private IEnumerable<WorldState> Walk(WorldState node)
		{
			// Nodes are marked visited as soon as they are entered, so a cycle is not walked
			// around again.
			this.visited.Add(node);
			foreach (WorldState current in this.GetSuccessors(node))
			{
				// The check runs at the moment each successor is reached, because an earlier
				// sibling's walk may already have covered it.
				if (!this.visited.Contains(current))
				{
					foreach (WorldState found in this.Walk(current))
					{
						yield return found;
					}
				}
			}
			yield return node;
		}

		private IEnumerable<WorldState> GetSuccessors(WorldState node)
		{
			foreach (Slot current in node.ForwardLinks)
			{
				WorldState target = current.Edge;
				yield return target;
			}
			if (node.Binding != null)
			{
				Board innerBoard = (Board)node.Binding.Graph;
				foreach (WorldState item in innerBoard.Regions)
				{
					yield return item;
				}
			}
			yield break;
		}

		private bool IsUnvisited(WorldState node)
		{
			return !this.visited.Contains(node);
		}
	}
}

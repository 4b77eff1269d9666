/*
 * For each node of the given kind in the world state, yields the link sequence that FindLinks
 * returns for its id and skips nodes where that is null, so the result holds one sequence per
 * linked node of that kind.
 */
using System.Collections;
using System.Collections.Generic;

namespace App.Diagram
{
	public class GroupSource : IEnumerable<IEnumerable<Slot>>, IEnumerable
	{
		private WorldState state;

		private ElementKind kind;

		public GroupSource(WorldState state, ElementKind kind)
		{
			this.state = state;
			this.kind = kind;
		}

		public IEnumerator<IEnumerable<Slot>> GetEnumerator()
		{
			foreach (ConnectorModel current in this.state.AllNodes)
			{
				if (current.Kind == this.kind)
				{
					IEnumerable<Slot> links = this.state.FindLinks<int>(current.Id);
					if (links != null)
					{
						yield return links;
					}
				}
			}
			yield break;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}

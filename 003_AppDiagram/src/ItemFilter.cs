/*
 * Lists the world state's connectors of one or two kinds, choosing them by whether links exist for
 * their ids and by the filter mode.
 */
using System.Collections;
using System.Collections.Generic;

namespace App.Diagram
{
	public class ItemFilter : IEnumerable<ConnectorModel>, IEnumerable
	{
		public enum FilterMode
		{
			None,
			Include,
			Exclude
		}

		private WorldState state;

		private ItemFilter.FilterMode mode;

		private ElementKind firstKind;

		private ElementKind secondKind;

		public ItemFilter(WorldState state, ItemFilter.FilterMode mode, ElementKind firstKind, ElementKind? secondKind = null)
		{
			this.state = state;
			this.mode = mode;
			this.firstKind = firstKind;
			// With no second kind, both comparisons use the first kind, so only one kind matches.
			this.secondKind = ((secondKind != null) ? secondKind.Value : firstKind);
		}

		public IEnumerator<ConnectorModel> GetEnumerator()
		{
			foreach (ConnectorModel current in this.state.AllNodes)
			{
				if (current.Kind == this.firstKind || current.Kind == this.secondKind)
				{
					// Example: in Include mode, a connector whose id has links fails both the
					// first and the second test, so it is skipped.
					bool hasLinks = this.state.ContainsLinks<int>(current.Id);
					bool linked = hasLinks;
					// None yields linked connectors, Include unlinked ones, and Exclude every
					// connector of the kinds.
					if ((hasLinks && this.mode != ItemFilter.FilterMode.Include) || (!linked && this.mode != ItemFilter.FilterMode.None))
					{
						yield return current;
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

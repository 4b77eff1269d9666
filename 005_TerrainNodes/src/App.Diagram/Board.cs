using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace App.Diagram
{
	/// <summary>
	/// A document's graph under the names the terrain nodes (005) give its members.
	/// </summary>
	public partial class Board
	{
		public ReadOnlyCollection<WorldState> ReadOnlyCollection_3 => DetachedRegions;

		public IEnumerable<WorldState> IEnumerable_1 => RegionWalk;

		public IEnumerable<WorldState> IEnumerable_2 => RegionSnapshot;

		public IEnumerable<Board> Graphs => NestedBoards;

		public IEnumerable<ComponentNodeModel> ComponentEntries => ChildBoards.OfType<ComponentNodeModel>();

		public bool Contains(WorldState node) => ContainsRegion(node);
	}
}

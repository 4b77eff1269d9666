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

		public IEnumerable<Board> Graphs => NestedBoards;

		public IEnumerable<ComponentNodeModel> ComponentEntries => ChildBoards.OfType<ComponentNodeModel>();

		public bool Contains(WorldState node) => ContainsRegion(node);

		public IEnumerable<WorldState> Nodes => Regions;

		public IEnumerable<WorldState> GraphNodes => Regions;

		/// <summary>
		/// The nodes that hold a graph of their own: the component nodes.
		/// </summary>
		public IEnumerable<WorldState> ComponentNodes => Regions.Where(node => node.Binding != null);

		public IEnumerable<ComponentNodeModel> Components => ComponentEntries;

		public void Add(Shape item) => AddEntry(item);

		public void AddNodes(IEnumerable<WorldState> nodes) => AddRegions(nodes);

		public void AddEntry(NodeModel model) => AddChildBoard(model);

		public void RemoveEntry(NodeModel model) => RemoveChildBoard(model);
	}
}

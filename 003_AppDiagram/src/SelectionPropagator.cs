/*
 * Marks shapes as selected by setting their IsVisible flag and then sends refresh commands for
 * whatever changed. Every Select and Deselect overload wraps or casts its argument into a sequence
 * of Shape and hands it to SelectItems or DeselectItems. Those two methods add, for each
 * ColoredShape, the shapes inside its Area on the nested board that holds it. They then keep only
 * shapes whose flag actually needs to change, set or clear the flag, and pass the changed leaves
 * and containers to NotifySelectionChanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace App.Diagram
{
	public class SelectionPropagator : SelectionTracker
	{
		public virtual void Select(WorldState state)
		{
			SelectItems(new Shape[1]
			{
				state
			});
		}

		public virtual void Deselect(WorldState state)
		{
			DeselectItems(new Shape[1]
			{
				state
			});
		}

		public virtual void Select(ColoredShape container)
		{
			SelectItems(new Shape[1]
			{
				container
			});
		}

		public virtual void Deselect(ColoredShape container)
		{
			DeselectItems(new Shape[1]
			{
				container
			});
		}

		public virtual void Select(Shape shape)
		{
			SelectItems(new Shape[1]
			{
				shape
			});
		}

		public virtual void Deselect(Shape shape)
		{
			DeselectItems(new Shape[1]
			{
				shape
			});
		}

		public virtual void Select(IEnumerable<WorldState> states)
		{
			SelectItems(states.Cast<Shape>());
		}

		public virtual void Deselect(IEnumerable<WorldState> states)
		{
			DeselectItems(states.Cast<Shape>());
		}

		public virtual void Select2(IEnumerable<ColoredShape> containers)
		{
			SelectItems(containers.Cast<Shape>());
		}

		public virtual void Deselect2(IEnumerable<ColoredShape> containers)
		{
			DeselectItems(containers.Cast<Shape>());
		}

		public virtual void SelectItems(IEnumerable<Shape> items)
		{
			// Already-visible shapes are dropped, so selecting the same items twice changes
			// nothing and sends no command the second time. Leaves are also filtered by
			// SourceIsActive, but containers are kept whatever their state.
			List<Shape> list = ExpandWithContainers(items).Where((Shape shape) => !shape.IsVisible).ToList();
			List<WorldState> leaves = new List<WorldState>(list.OfType<WorldState>().Where((WorldState state) => state.SourceIsActive));
			List<ColoredShape> containers = new List<ColoredShape>(list.OfType<ColoredShape>());
			leaves.ForEach(SetLeafSelected);
			containers.ForEach(SetContainerSelected);
			NotifySelectionChanged(leaves, containers);
		}

		public virtual void DeselectItems(IEnumerable<Shape> items)
		{
			// This mirrors SelectItems: only shapes that are visible now are cleared, and inactive
			// leaves are left untouched.
			List<Shape> list = ExpandWithContainers(items).Where((Shape shape) => shape.IsVisible).ToList();
			List<WorldState> leaves = new List<WorldState>(list.OfType<WorldState>().Where((WorldState state) => state.SourceIsActive));
			List<ColoredShape> containers = new List<ColoredShape>(list.OfType<ColoredShape>());
			leaves.ForEach(ClearLeafSelected);
			containers.ForEach(ClearContainerSelected);
			NotifySelectionChanged(leaves, containers);
		}

		protected virtual void SetLeafSelected(WorldState state)
		{
			((Shape)state).IsVisible = true;
		}

		protected virtual void ClearLeafSelected(WorldState state)
		{
			((Shape)state).IsVisible = false;
		}

		protected virtual void SetContainerSelected(ColoredShape container)
		{
			container.IsVisible = true;
		}

		protected virtual void ClearContainerSelected(ColoredShape container)
		{
			container.IsVisible = false;
		}

		protected IEnumerable<Shape> ExpandWithContainers(IEnumerable<Shape> items)
		{
			// For example, with items [A, B], where A is a ColoredShape whose area holds B and C,
			// the concatenation is A, B, B, C and Distinct reduces it to A, B, C.
			return items.Concat(items.OfType<ColoredShape>().SelectMany(EntriesFor)).Distinct();
		}

		protected void NotifySelectionChanged(List<WorldState> leaves, List<ColoredShape> containers)
		{
			// A change of two or more items sends a single RefreshMany command carrying the list,
			// one item sends Refresh for that item, and zero items sends nothing.
			if (leaves.Count > 1)
			{
				CommandBus.Execute(new NodeNameCommand(NodeAction.RefreshMany, leaves));
			}
			else if (leaves.Count == 1)
			{
				CommandBus.Execute(new NodeNameCommand(NodeAction.Refresh, leaves[0]));
			}
			if (containers.Count > 1)
			{
				CommandBus.Execute(new GroupCommand2(GroupAction.RefreshMany, containers));
			}
			else if (containers.Count == 1)
			{
				CommandBus.Execute(new GroupCommand2(GroupAction.Refresh, containers[0]));
			}
		}

		protected Board FindHierarchyFor(ColoredShape container)
		{
			// First throws InvalidOperationException when no nested board contains the container's
			// marker.
			return RootBoard.NestedBoards.First((Board board) => board.ContainsMarker(container));
		}

		/// <summary>
		/// The document's board, whose nested boards hold every group.
		/// </summary>
		protected Board RootBoard => CurrentBoard;

		/// <summary>
		/// The bus is resolved from the ServiceLocator on every access rather than stored.
		/// </summary>
		protected ICommandBus CommandBus => ServiceLocator.Resolve<ICommandBus>();

		private IEnumerable<Shape> EntriesFor(ColoredShape container)
		{
			return FindHierarchyFor(container).EntriesIn(container.Area);
		}
	}
}

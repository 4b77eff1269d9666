/*
 * Keeps a shared selection, held in a SelectionHolder from the ServiceLocator, and mirrors it onto
 * the shapes' IsMarked flags and the slot regions' marks. The Add, Remove and Expand methods never
 * edit a selection in place. They build a new value (null, one Shape or a ShapeCollection) and
 * assign it through Selection. OnSelectionChanged, subscribed in the constructor and removed in
 * Dispose, unflags the old value and flags the new one, but only for selections that belong to
 * CurrentBoard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using MoreLinq;

namespace App.Diagram
{
	public class SelectionTracker : GroupHolder, IDisposable
	{
		protected ns1.SelectionHolder selectionHolder;

		public SelectionTracker()
		{
			selectionHolder = ServiceLocator.Resolve<ns1.SelectionHolder>();
			selectionHolder.SelectionChanged += OnSelectionChanged;
		}

		public virtual void Dispose()
		{
			selectionHolder.SelectionChanged -= OnSelectionChanged;
		}

		public bool ContainsItem(ns1.ISelection selection)
		{
			// A single Shape is matched with ==, while a collection is matched only when the
			// argument is itself a Shape.
			if (Selection is Shape)
			{
				return (Shape)Selection == selection;
			}
			return Selection is ShapeCollection && selection is Shape && ((ShapeCollection)Selection).Items.Contains<ns1.ISelection>(selection);
		}

		public virtual void AddItem(Shape shape)
		{
			if (Selection == null)
			{
				Selection = shape;
				return;
			}
			if (Selection is Shape)
			{
				Shape current = (Shape)Selection;
				// The new shape joins the current one only when that one belongs to CurrentBoard;
				// otherwise it replaces the selection. An empty collection is also replaced.
				if (SelectionScope.BelongsTo(current, CurrentBoard))
				{
					Selection = new ShapeCollection(new List<Shape>
                    {
                        (Shape)Selection,
                        shape
                    });
				}
				else
				{
					Selection = shape;
				}
				return;
			}
			if (Selection is ShapeCollection)
			{
				List<Shape> list = new List<Shape>(((ShapeCollection)Selection).Items);
				if (list.Count > 0 && SelectionScope.BelongsTo(list.First(), CurrentBoard))
				{
					list.Add(shape);
					Selection = new ShapeCollection(list);
				}
				else
				{
					Selection = shape;
				}
			}
		}

		public virtual void AddItems(IEnumerable<Shape> shapes)
		{
			// Unlike AddItem, this skips the board check and keeps duplicates, and a null
			// selection becomes a collection even when shapes is empty.
			if (Selection == null)
			{
				Selection = new ShapeCollection(shapes);
				return;
			}
			if (Selection is Shape)
			{
				List<Shape> list = new List<Shape> { (Shape)Selection };
				list.AddRange(shapes);
				Selection = new ShapeCollection(list);
				return;
			}
			if (Selection is ShapeCollection)
			{
				List<Shape> list2 = new List<Shape>(((ShapeCollection)Selection).Items);
				list2.AddRange(shapes);
				Selection = new ShapeCollection(list2);
			}
		}

		public virtual void AddContainer(ColoredShape container)
		{
			// The container's entries replace the whole selection. When its area is empty, the
			// selection is left unchanged.
			List<Shape> list = CurrentBoard.EntriesIn(container.Area);
			if (list.Count > 1)
			{
				Selection = new ShapeCollection(list);
			}
			else if (list.Count == 1)
			{
				Selection = list.First();
			}
		}

		public virtual void RemoveItem(Shape shape)
		{
			if (Selection is Shape && Selection == shape)
			{
				Selection = null;
				return;
			}
			if (Selection is ShapeCollection)
			{
				ReadOnlyCollection<Shape> items = ((ShapeCollection)Selection).Items;
				if (items.Contains(shape))
				{
					List<Shape> list = new List<Shape>(items);
					list.Remove(shape);
					// A collection collapses as it shrinks. For example, removing B from [A, B, C]
					// leaves the collection [A, C], and removing B from [A, B] leaves just A.
					if (list.Count > 1)
					{
						Selection = new ShapeCollection(list);
						return;
					}
					Selection = list.Count == 1 ? list[0] : null;
				}
			}
		}

		public virtual void RemoveItems(IEnumerable<Shape> shapes)
		{
			if (Selection is Shape && shapes.Contains(Selection as Shape))
			{
				Selection = null;
				return;
			}
			if (Selection is ShapeCollection)
			{
				ReadOnlyCollection<Shape> items = ((ShapeCollection)Selection).Items;
				HashSet<Shape> hashSet = new HashSet<Shape>(items);
				foreach (Shape item in shapes)
				{
					if (hashSet.Contains(item))
					{
						hashSet.Remove(item);
					}
				}
				// If nothing was removed, the selection is left as is. If the old items held
				// duplicates, the counts differ and the selection is rebuilt without them, in
				// HashSet order.
				if (hashSet.Count == items.Count)
				{
					return;
				}
				if (hashSet.Count > 1)
				{
					Selection = new ShapeCollection(new List<Shape>(hashSet));
				}
				else if (hashSet.Count == 1)
				{
					Selection = hashSet.ElementAt(0);
				}
				else
				{
					Selection = null;
				}
			}
		}

		public virtual void RemoveLink(SlotPair slotPair)
		{
			if (Selection is SlotPair && (SlotPair)Selection == slotPair)
			{
				Selection = null;
			}
		}

		public ns1.ISelection ExpandSelection(ns1.ISelection selection)
		{
			if (selection is ShapeCollection)
			{
				List<Shape> list = new List<Shape>(((ShapeCollection)selection).Items);
				HashSet<Shape> hashSet = new HashSet<Shape>(list);
				List<ColoredShape> source = new List<ColoredShape>(list.OfType<ColoredShape>());
				foreach (ColoredShape item in source)
				{
					// The hash set keeps each appended entry unique, and the original order is
					// kept with new entries at the end. A new collection is returned even when
					// nothing was added.
					foreach (Shape item2 in CurrentBoard.EntriesIn(item.Area).Where((Shape shape) => !hashSet.Contains(shape)))
					{
						list.Add(item2);
						hashSet.Add(item2);
					}
				}
				return new ShapeCollection(list);
			}
			return selection;
		}

		public ns1.ISelection Selection
		{
			get
			{
				return selectionHolder.Selection;
			}
			set
			{
				selectionHolder.Selection = value;
			}
		}

		public ns1.ISelection SelectedItem { get => Selection; set => Selection = value; }

		public List<WorldState> SelectedLeaves
		{
			get
			{
				// Only works when Selection is a ShapeCollection holding nothing but WorldState
				// items; any other value makes a cast throw.
				ReadOnlyCollection<Shape> items = ((ShapeCollection)Selection).Items;
				return new List<WorldState>(items.Select((Shape shape) => (WorldState)shape));
			}
		}

		protected virtual void SetLeafFlagged(WorldState state)
		{
			state.IsMarked = true;
		}

		protected virtual void ClearLeafFlagged(WorldState state)
		{
			state.IsMarked = false;
		}

		protected virtual void SetContainerFlagged(ColoredShape container)
		{
			container.IsMarked = true;
		}

		protected virtual void ClearContainerFlagged(ColoredShape container)
		{
			container.IsMarked = false;
		}

		protected virtual void FlagGroup(ShapeCollection group)
		{
			group.Items.ForEach(FlagItem);
		}

		protected virtual void UnflagGroup(ShapeCollection group)
		{
			group.Items.ForEach(UnflagItem);
		}

		protected virtual void SelectAtIndex(Slot slot)
		{
			slot.Region.Mark(slot.Index);
		}

		protected virtual void DeselectAtIndex(Slot slot)
		{
			slot.Region.Unmark(slot.Index);
		}

		protected virtual void SyncGroups(ShapeCollection newGroup, ShapeCollection oldGroup)
		{
			// For example, going from old [A, B] to new [B, C] unflags A and flags C. B stays
			// flagged throughout.
			HashSet<Shape> hashSet = new HashSet<Shape>(oldGroup.Items);
			HashSet<Shape> hashSet2 = new HashSet<Shape>(newGroup.Items);
			foreach (Shape item in oldGroup.Items)
			{
				if (!hashSet2.Contains(item))
				{
					UnflagItem(item);
				}
			}
			foreach (Shape item2 in newGroup.Items)
			{
				if (!hashSet.Contains(item2))
				{
					FlagItem(item2);
				}
			}
		}

		protected bool AllLeavesFlagged
		{
			get
			{
				if (!(Selection is ShapeCollection))
				{
					return false;
				}
				ReadOnlyCollection<Shape> items = ((ShapeCollection)Selection).Items;
				// Checks item types only, not IsMarked; an empty collection yields true.
				return items.All((Shape shape) => shape is WorldState);
			}
		}

		private void OnSelectionChanged(ns1.ISelection oldSelection, ns1.ISelection newSelection)
		{
			if (CurrentBoard == null)
			{
				return;
			}
			// Selections from another board are treated as absent, so they are neither unflagged
			// nor flagged.
			if (!SelectionScope.BelongsTo(oldSelection, CurrentBoard))
			{
				oldSelection = null;
			}
			if (!SelectionScope.BelongsTo(newSelection, CurrentBoard))
			{
				newSelection = null;
			}
			if (oldSelection == null && newSelection == null)
			{
				return;
			}
			if (oldSelection is Shape)
			{
				UnflagItem(oldSelection as Shape);
			}
			else if (oldSelection is ShapeCollection && !(newSelection is ShapeCollection))
			{
				UnflagGroup(oldSelection as ShapeCollection);
			}
			else if (oldSelection is Slot)
			{
				DeselectAtIndex(oldSelection as Slot);
			}
			if (newSelection is WorldState)
			{
				SetLeafFlagged(newSelection as WorldState);
			}
			else if (newSelection is ShapeCollection)
			{
				if (oldSelection is ShapeCollection)
				{
					SyncGroups(newSelection as ShapeCollection, oldSelection as ShapeCollection);
				}
				else
				{
					FlagGroup(newSelection as ShapeCollection);
				}
			}
			else if (newSelection is Slot)
			{
				SelectAtIndex(newSelection as Slot);
			}
			else if (newSelection is ColoredShape)
			{
				SetContainerFlagged(newSelection as ColoredShape);
			}
		}

		/// <summary>
		/// Any Shape that is not a WorldState is cast to ColoredShape, so other shape kinds throw
		/// InvalidCastException.
		/// </summary>
		private void FlagItem(Shape shape)
		{
			if (shape is WorldState)
			{
				SetLeafFlagged((WorldState)shape);
			}
			else
			{
				SetContainerFlagged((ColoredShape)shape);
			}
		}

		private void UnflagItem(Shape shape)
		{
			if (shape is WorldState)
			{
				ClearLeafFlagged((WorldState)shape);
			}
			else
			{
				ClearContainerFlagged((ColoredShape)shape);
			}
		}
	}
}

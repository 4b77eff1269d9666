/*
 * Drags every item of a multi-item selection by the same deltas, then records one move for all of
 * them. HandleMouse rejects a press on an item outside the selection when the selection is a
 * collection. It also requires the controller to expand the selection into a collection. The first
 * item's position then serves as the reference for the whole drag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
	internal sealed class MultiMoveTool : ToolBase
	{
		private List<DiagramItemBase> items;

		private Vector2 startPosition;

		public override bool HandleMouse(IDiagramItem hitItem, IDiagramItem selectedItem, Vector2 position, MouseEventArgs e, Keys modifiers, ClickMode clickMode)
		{
			MultiMoveTool.ItemMatcher matcher = new MultiMoveTool.ItemMatcher();
			matcher.target = hitItem;
			if (clickMode != ClickMode.Normal)
			{
				return false;
			}
			if (e.Button != MouseButtons.Left)
			{
				return false;
			}
			ItemCollection collection = selectedItem as ItemCollection;
			if (collection != null && !collection.Items.Any(new Func<DiagramItemBase, bool>(matcher.Matches)))
			{
				return false;
			}
			IDiagramItem resolved = this.Controller.ExpandSelection(selectedItem);
			if (resolved is ItemCollection)
			{
				this.items = new List<DiagramItemBase>(((ItemCollection)resolved).Items);
				// Only the first item is tracked, so the expanded collection must hold at least
				// one item.
				this.startPosition = this.items[0].Position;
				return true;
			}
			return false;
		}

		public override void UpdateBounds(ref RectF viewport, Vector2 position, Vector2 delta, IDiagramItem hitItem)
		{
			foreach (DiagramItemBase item in this.items)
			{
				DiagramItemBase moved = item;
				moved.Position = Vector2.Add(moved.Position, delta);
			}
		}

		public override void Begin(IDiagramItem target)
		{
			if (Vector2.NotEqual(this.items[0].Position, this.startPosition))
			{
				// AddDelta.Shift subtracts the net delta, putting every item back at its start
				// before MoveItems receives that delta. For example, a first item moved from (0,0)
				// to (30,-10) gives (30,-10), which is taken back off each item.
				MultiMoveTool.AddDelta shift = new MultiMoveTool.AddDelta();
				shift.delta = Vector2.Subtract(this.items[0].Position, this.startPosition);
				this.items.ForEach(new Action<DiagramItemBase>(shift.Shift));
				this.Controller.MoveItems(this.items, shift.delta);
			}
		}

		public override bool IsActive
		{
			get
			{
				return true;
			}
		}

		public override bool CanUndo
		{
			get
			{
				return true;
			}
		}

		private sealed class ItemMatcher
		{
			public IDiagramItem target;

			internal bool Matches(DiagramItemBase item)
			{
				return item.Equals(this.target);
			}
		}

		private sealed class AddDelta
		{
			public Vector2 delta;

			internal void Shift(DiagramItemBase item)
			{
				item.Position = Vector2.Subtract(item.Position, this.delta);
			}
		}
	}
}

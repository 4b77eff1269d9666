/*
 * Drags a group by its header together with the diagram entries inside its area, then records the
 * result as one group move. HandleMouse captures the entries in the group's area when the press
 * lands in the header. UpdateBounds adds each delta to all of them. Begin undoes the accumulated
 * shift and hands the net offset to the controller's MoveGroup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
	internal sealed class GroupResizeTool : ToolBase
	{
		private GroupItem group;

		private Vector2 startPosition;

		private List<DiagramItemBase> items;

		public override bool HandleMouse(IDiagramItem hitItem, IDiagramItem selectedItem, Vector2 position, MouseEventArgs e, Keys modifiers, ClickMode clickMode)
		{
			if (clickMode != ClickMode.Normal)
			{
				return false;
			}
			if (e.Button != MouseButtons.Left)
			{
				return false;
			}
			if (selectedItem is GroupItem)
			{
				this.group = (GroupItem)selectedItem;
				this.startPosition = this.group.Position;
				if (!this.group.HeaderArea.Contains(position))
				{
					return false;
				}
				// The entry list is fixed when the press is claimed, so entries that come into the
				// area during the drag are not moved.
				this.items = new List<DiagramItemBase>(this.Controller.CurrentBoard.EntriesIn(this.group.Area));
				return true;
			}
			return false;
		}

		public override void UpdateBounds(ref RectF viewport, Vector2 position, Vector2 delta, IDiagramItem hitItem)
		{
			GroupResizeTool.AddOffset shift = new GroupResizeTool.AddOffset();
			shift.offset = delta;
			this.items.ForEach(new Action<DiagramItemBase>(shift.Apply));
		}

		public override void Begin(IDiagramItem target)
		{
			// The net move is read from the group's own Position, so it is seen only when the
			// group is among the captured entries.
			if (Vector2.NotEqual(this.group.Position, this.startPosition))
			{
				Vector2 current = this.group.Position;
				// Items return to their start positions before MoveGroup receives the offset. For
				// example, a start of (10,20) and a current position of (25,20) give (15,0), which
				// is subtracted from every item.
				this.RevertOffset();
				Vector2 offset = Vector2.Subtract(current, this.startPosition);
				this.Controller.MoveGroup(this.group, offset);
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

		private void RevertOffset()
		{
			GroupResizeTool.SubtractOffset shift = new GroupResizeTool.SubtractOffset();
			shift.offset = Vector2.Subtract(this.group.Position, this.startPosition);
			this.items.ForEach(new Action<DiagramItemBase>(shift.Apply));
		}

		private sealed class AddOffset
		{
			public Vector2 offset;

			internal void Apply(DiagramItemBase item)
			{
				item.Position = Vector2.Add(item.Position, this.offset);
			}
		}

		private sealed class SubtractOffset
		{
			public Vector2 offset;

			internal void Apply(DiagramItemBase item)
			{
				item.Position = Vector2.Subtract(item.Position, this.offset);
			}
		}
	}
}

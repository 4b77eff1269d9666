/*
 * Resizes a group by dragging its border band, the region inside its outer area but outside its
 * inner area. HandleMouse records the start position and size and uses DetectEdges to note which
 * sides the press lies beyond. UpdateBounds moves those edges by each delta while keeping the
 * group at least DefaultNodeSize. Begin restores the start position and passes the old and new
 * bounds to ResizeGroup.
 */
using System;
using System.Windows.Forms;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
	internal sealed class ResizeTool : ToolBase
	{
		private GroupItem group;

		private Vector2 startPosition;

		private Vector2 startSize;

		/// <summary>
		/// Set when a step would shrink the width below the minimum. While set, horizontal deltas
		/// are ignored until the cursor passes back beyond the group's edge on the dragged side.
		/// </summary>
		private bool lockHorizontal;

		private bool lockVertical;

		private ResizeTool.ResizeEdges edges;

		public override bool HandleMouse(IDiagramItem hitItem, IDiagramItem selectedItem, Vector2 position, MouseEventArgs e, Keys modifiers, ClickMode clickMode)
		{
			if (clickMode != ClickMode.Normal)
			{
				return false;
			}
			if (e.Button == MouseButtons.Left && selectedItem is GroupItem)
			{
				GroupItem candidate = (GroupItem)selectedItem;
				if (!candidate.InnerArea.Contains(position))
				{
					if (candidate.OuterArea.Contains(position))
					{
						this.group = candidate;
						this.startPosition = this.group.Position;
						this.startSize = this.group.Size;
						this.DetectEdges(position);
						return true;
					}
				}
				return false;
			}
			return false;
		}

		public override void UpdateBounds(ref RectF viewport, Vector2 position, Vector2 delta, IDiagramItem hitItem)
		{
			Vector2 oldPosition = this.group.Position;
			Vector2 oldSize = this.group.Size;
			if (!this.lockHorizontal)
			{
				// Moving the left edge shifts the position and shrinks the size by the same delta,
				// so the right edge stays where it is.
				if ((this.edges & ResizeTool.ResizeEdges.Left) == ResizeTool.ResizeEdges.Left)
				{
					this.group.Position = Vector2.Add(this.group.Position, new Vector2(delta.X, 0f));
					this.group.Size = Vector2.Subtract(this.group.Size, new Vector2(delta.X, 0f));
				}
				if ((this.edges & ResizeTool.ResizeEdges.Right) == ResizeTool.ResizeEdges.Right)
				{
					this.group.Size = Vector2.Add(this.group.Size, new Vector2(delta.X, 0f));
				}
			}
			else
			{
				this.lockHorizontal = !this.PassedHorizontalLimit(position);
			}
			if (!this.lockVertical)
			{
				if ((this.edges & ResizeTool.ResizeEdges.Top) == ResizeTool.ResizeEdges.Top)
				{
					this.group.Position = Vector2.Add(this.group.Position, new Vector2(0f, delta.Y));
					this.group.Size = Vector2.Subtract(this.group.Size, new Vector2(0f, delta.Y));
				}
				if ((this.edges & ResizeTool.ResizeEdges.Bottom) == ResizeTool.ResizeEdges.Bottom)
				{
					this.group.Size = Vector2.Add(this.group.Size, new Vector2(0f, delta.Y));
				}
			}
			else
			{
				this.lockVertical = !this.PassedVerticalLimit(position);
			}
			// Each axis is checked after the step, and an undersized axis is restored to its
			// values from before this update and then locked. For example, a left-edge delta of
			// +15 on a group only 10 wider than the minimum is rolled back.
			if (this.group.Size.X < ModelConstants.DefaultNodeSize.X)
			{
				this.group.Position = new Vector2(oldPosition.X, this.group.Position.Y);
				this.group.Size = new Vector2(oldSize.X, this.group.Size.Y);
				this.lockHorizontal = true;
			}
			if (this.group.Size.Y < ModelConstants.DefaultNodeSize.Y)
			{
				this.group.Position = new Vector2(this.group.Position.X, oldPosition.Y);
				this.group.Size = new Vector2(this.group.Size.X, oldSize.Y);
				this.lockVertical = true;
			}
		}

		public override void Begin(IDiagramItem target)
		{
			if (Vector2.NotEqual(this.group.Size, this.startSize))
			{
				// Only the position is reset here. The new size stays on the group and goes to
				// ResizeGroup along with both positions.
				Vector2 newPosition = this.group.Position;
				this.group.Position = this.startPosition;
				this.Controller.ResizeGroup(this.group, this.startPosition, newPosition, this.startSize, this.group.Size);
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

		private void DetectEdges(Vector2 position)
		{
			// A corner press sets two flags, for example Top and Left.
			this.edges = ResizeTool.ResizeEdges.None;
			if (position.Y < this.group.InnerArea.Top)
			{
				this.edges |= ResizeTool.ResizeEdges.Top;
			}
			if (position.Y > this.group.InnerArea.Bottom)
			{
				this.edges |= ResizeTool.ResizeEdges.Bottom;
			}
			if (position.X < this.group.InnerArea.Left)
			{
				this.edges |= ResizeTool.ResizeEdges.Left;
			}
			if (position.X > this.group.InnerArea.Right)
			{
				this.edges |= ResizeTool.ResizeEdges.Right;
			}
		}

		private bool PassedHorizontalLimit(Vector2 position)
		{
			// Right is tested before Left. The lock lifts only once the cursor is past the group's
			// current Area edge on that side.
			if ((this.edges & ResizeTool.ResizeEdges.Right) != ResizeTool.ResizeEdges.None)
			{
				return position.X > this.group.Area.Right;
			}
			if ((this.edges & ResizeTool.ResizeEdges.Left) != ResizeTool.ResizeEdges.None)
			{
				return position.X < this.group.Area.Left;
			}
			return false;
		}

		private bool PassedVerticalLimit(Vector2 position)
		{
			if ((this.edges & ResizeTool.ResizeEdges.Top) != ResizeTool.ResizeEdges.None)
			{
				return position.Y < this.group.Area.Top;
			}
			if ((this.edges & ResizeTool.ResizeEdges.Bottom) != ResizeTool.ResizeEdges.None)
			{
				return position.Y > this.group.Area.Bottom;
			}
			return false;
		}

		[Flags]
		public enum ResizeEdges
		{
			None = 0,
			Top = 1,
			Right = 2,
			Left = 4,
			Bottom = 8
		}
	}
}

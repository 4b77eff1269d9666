/*
 * Moves a single selected node by dragging and then records the move through the document
 * controller. HandleMouse must claim the press first, because it sets node and startPosition,
 * which UpdateBounds and Begin read. UpdateBounds shifts the node live by each delta. Begin
 * compares the node's position with its start and, only if it moved, passes both positions to the
 * controller: as a connector move when the provided connection passes its check, otherwise as a
 * plain node move.
 */
using System;
using System.Windows.Forms;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
	internal class DeferredLinkTool : ToolBase
	{
		private Func<ConnectionItem> connectionProvider;

		protected NodeItem node;

		protected Vector2 startPosition;

		public DeferredLinkTool(Func<ConnectionItem> connectionProvider)
		{
			this.connectionProvider = connectionProvider;
		}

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
			if (hitItem == null)
			{
				return false;
			}
			// Only a press on the item that is already selected starts the drag.
			if (!hitItem.Equals(selectedItem))
			{
				return false;
			}
			if (selectedItem is NodeItem)
			{
				this.node = (NodeItem)selectedItem;
				this.startPosition = this.node.Position;
				return true;
			}
			return false;
		}

		public override void UpdateBounds(ref RectF viewport, Vector2 position, Vector2 delta, IDiagramItem hitItem)
		{
			NodeItem moved = this.node;
			moved.Position = Vector2.Add(moved.Position, delta);
		}

		public override void Begin(IDiagramItem target)
		{
			// With no net movement, nothing is passed to the controller.
			if (Vector2.NotEqual(this.node.Position, this.startPosition))
			{
				EventBus.Resolve<CommandExecutor>();
				ConnectionItem connection = this.connectionProvider();
				if (ConnectionItem.smethod_1(connection, null))
				{
					this.Controller.MoveConnector(this.node, connection, this.startPosition, this.node.Position);
					return;
				}
				this.Controller.MoveNode(this.node, this.startPosition, this.node.Position);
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
	}
}

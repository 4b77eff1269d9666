/*
 * Drags from a connection endpoint to create, reroute or restore links. A press on a filled
 * endpoint of a non-output vertex starts Link mode, which takes hold of that existing link and
 * anchors the drawn line at its other end. Any other endpoint starts Move mode, anchored at the
 * pressed endpoint. The held link is disconnected only once UpdateBounds sees the cursor leave the
 * press point. Begin then connects, restores or reroutes according to the endpoint under the
 * cursor, posting each link change as a NodeChangeEvent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
	internal sealed class ItemDragTool : ToolBase
	{
		private Vector2 cursorPosition;

		public MouseButtons Button = MouseButtons.Left;

		/// <summary>
		/// Defaults to Keys.None and is compared with Control.ModifierKeys rather than the
		/// modifiers argument, so by default only a press with no modifier key held qualifies.
		/// </summary>
		public Keys Modifier;

		private EndpointModel endpoint;

		private ItemDragTool.LinkMode linkMode;

		private ConnectionItem connection;

		/// <summary>
		/// True from a Link-mode press until the cursor first moves. While set, the held link is
		/// still connected, Paint draws nothing and Begin does nothing.
		/// </summary>
		private bool pendingDetach;

		private bool followCursor;

		private Vector2 startPosition;

		private bool active;

		/// <summary>
		/// Claims a left-button press on an endpoint whose owner passes its check; an endpoint of a
		/// connected, non-output item starts a relink, any other starts a plain link drag.
		/// </summary>
		public override bool HandleMouse(IDiagramItem hitItem, IDiagramItem selectedItem, Vector2 position, MouseEventArgs e, Keys modifiers, ClickMode clickMode)
		{
			if (clickMode != ClickMode.Normal)
			{
				return false;
			}
			if (e.Button != this.Button)
			{
				return false;
			}
			if (Control.ModifierKeys != this.Modifier)
			{
				return false;
			}
			if (!(hitItem is EndpointModel))
			{
				return false;
			}
			EndpointModel hit = (EndpointModel)hitItem;
			if (!hit.Vertex.IsPinned)
			{
				return false;
			}
			if (hit.IsFilled && hit.Vertex.Kind != ItemKind.Output)
			{
				this.linkMode = ItemDragTool.LinkMode.Link;
				// The held link joins the pressed endpoint to the first link found on its edge at
				// its index; its other end becomes the anchor.
				this.connection = new ConnectionItem(hit, hit.Edge.FindFirstLink<int>(hit.Index));
				this.Endpoint = this.connection.GetOther(hit);
				this.pendingDetach = true;
			}
			else
			{
				this.linkMode = ItemDragTool.LinkMode.Move;
				this.Endpoint = hit;
				this.pendingDetach = false;
			}
			this.startPosition = position;
			this.CursorPosition = position;
			this.followCursor = true;
			this.active = true;
			return true;
		}

		public override void Begin(IDiagramItem target)
		{
			this.active = false;
			// A press without movement never detached the link, so there is nothing to commit.
			if (this.pendingDetach)
			{
				return;
			}
			if (target is EndpointModel)
			{
				EndpointModel other = target as EndpointModel;
				// Only a target accepted by CompareRanges is connected; any other target falls
				// through to the handling below.
				if (this.Controller.CompareRanges(this.Endpoint, other))
				{
					ConnectionItem link = new ConnectionItem(this.Endpoint, other);
					// A filled, non-output target already holds a link, rebuilt here as
					// chainedLink so that it can be replaced.
					bool chained = other.IsFilled && other.Vertex.Kind != ItemKind.Output;
					bool hasChain = chained;
					ConnectionItem chainedLink = chained ? new ConnectionItem(other, new EndpointModel(other.Edge.FindFirstLink<int>(other.Index))) : null;
					if (this.linkMode == ItemDragTool.LinkMode.Move)
					{
						if (hasChain && this.SameEndpoints(link, chainedLink))
						{
							return;
						}
						if (hasChain)
						{
							chainedLink.Disconnect();
							this.PostCommand(NodeChangeKind.LinkRemoved, chainedLink);
							this.Controller.ConnectPorts(link, chainedLink);
							return;
						}
						this.Controller.SelectPort(link);
						return;
					}
					else
					{
						// Dropping the held link back on its original endpoints reconnects it and
						// posts LinkAdded, which undoes the detach.
						if (this.SameEndpoints(link, this.connection))
						{
							this.connection.Connect();
							this.PostCommand(NodeChangeKind.LinkAdded, this.connection);
							return;
						}
						if (hasChain)
						{
							chainedLink.Disconnect();
							this.PostCommand(NodeChangeKind.LinkRemoved, chainedLink);
							this.Controller.ConnectThreePorts(this.connection, link, chainedLink);
							return;
						}
						this.Controller.ConnectPortPair(this.connection, link);
						return;
					}
				}
			}
			// With no accepted target, Link mode passes the held link to SetPortDirection, while
			// Move mode only freezes the highlight at its last point.
			if (this.linkMode == ItemDragTool.LinkMode.Link)
			{
				this.Controller.SetPortDirection(this.connection);
				return;
			}
			if (this.linkMode != ItemDragTool.LinkMode.Move)
			{
				return;
			}
			this.followCursor = false;
		}

		public override void Cancel()
		{
			// Only a Link-mode drag that has already detached its link has anything to restore;
			// that link is reconnected and announced as added.
			if (this.linkMode != ItemDragTool.LinkMode.Link || this.pendingDetach)
			{
				return;
			}
			this.connection.Connect();
			this.PostCommand(NodeChangeKind.LinkAdded, this.connection);
		}

		public override void Paint(SceneRenderer renderer, Point location)
		{
			if (this.pendingDetach)
			{
				return;
			}
			if (this.followCursor)
			{
				this.CursorPosition = new Vector2(location);
			}
			renderer.DrawHighlight(this.Endpoint, this.CursorPosition);
		}

		public override void UpdateBounds(ref RectF viewport, Vector2 position, Vector2 delta, IDiagramItem hitItem)
		{
			// The first update away from the press point detaches the held link and posts
			// LinkRemoved. Later updates skip this step because the flag has been cleared.
			if (this.pendingDetach && Vector2.NotEqual(position, this.startPosition))
			{
				this.connection.Disconnect();
				this.PostCommand(NodeChangeKind.LinkRemoved, this.connection);
				this.pendingDetach = false;
			}
			if (hitItem is EndpointModel)
			{
				EndpointModel other = hitItem as EndpointModel;
				if (other.Vertex.IsPinned && !(this.Endpoint).Equals(other) && !this.Controller.CompareRanges(this.Endpoint, other))
				{
					Cursor.Current = Cursors.No;
					return;
				}
			}
			Cursor.Current = Cursors.Default;
		}

		public override bool CanApply(IDiagramItem item)
		{
			return item is EndpointModel;
		}

		public override bool IsActive
		{
			get
			{
				return this.active;
			}
		}

		public Vector2 CursorPosition
		{
			get
			{
				return this.cursorPosition;
			}
			set
			{
				this.cursorPosition = value;
			}
		}

		public override EndpointModel Endpoint
		{
			get
			{
				return this.endpoint;
			}
			protected set
			{
				this.endpoint = value;
			}
		}

		public override bool IsDragging
		{
			get
			{
				return true;
			}
		}

		public override bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		public void PostCommand(NodeChangeKind kind, ConnectionItem link)
		{
			IChangeNotifier notifier = EventBus.Resolve<IChangeNotifier>();
			notifier.imethod_0(new NodeChangeEvent(kind, link));
		}

		private bool SameEndpoints(ConnectionItem first, ConnectionItem second)
		{
			// Compares the ends position by position, so the same two endpoints in swapped order
			// do not count as equal.
			return EndpointModel.smethod_2(first.PipeSegment1, second.PipeSegment1) && EndpointModel.smethod_2(first.PipeSegment2, second.PipeSegment2);
		}

		private enum LinkMode
		{
			Move,
			Link
		}
	}
}

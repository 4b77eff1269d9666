/*
 * Shows one diagram document in a Windows Forms control and maps between client pixels and graph
 * coordinates through the viewArea rectangle and the viewport transforms inherited from
 * ViewerControl. The constructor subscribes to graph and selection events through EventBus.
 * OnGraphChanged filters these events to the current document, passes selection and removal on to
 * the controller, keeps anchorItem from pointing at removed items and then repaints. Painting
 * fills the background and hands a SceneRenderer to the active tool. FitToDocument sets the view
 * area when a document is loaded, AdjustAspect reshapes it on resize, and a ViewportAnimator moves
 * it to bring an added node into view; after each change, RecalculateTransforms must run before
 * any coordinate conversion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MoreLinq;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
	public sealed class GraphView : DiagramCanvas
	{
		/// <summary>
		/// Share of the view area used in two places: the clamp limit in ScrollToCursor, and the
		/// divisor that sizes the view when FocusNode resets the zoom.
		/// </summary>
		private const float ViewFillRatio = 0.9f;

		/// <summary>
		/// FocusNode compares these two bounds with control width divided by view-area width, which
		/// is pixels per graph unit horizontally. For example, 800 px over a 1000-unit view gives
		/// 0.8, which is in range; a 2000-unit view gives 0.4, which is too far out.
		/// </summary>
		private const float MinZoomRatio = 0.59999996f;

		private const float MaxZoomRatio = 1.3499999f;

		private readonly Vector2 defaultDocumentSize = new Vector2(500f, 300f);

		private readonly float documentMargin = 0.3f;

		/// <summary>
		/// Given to GetSubRect in FocusNode to pick the region of the target view that a node's
		/// bounds must fit inside; if the node falls outside it, the view is recentred on the node.
		/// </summary>
		private readonly RectF focusArea = new RectF(0.25f, 0.1f, 0.5f, 0.8f);

		private bool paintSuspended;

		private ViewportAnimator animator;

		private IContainer components;

		/// <summary>
		/// Used to coalesce repaints while nodes move: each Moving change restarts the timer, and
		/// the tick invalidates once and then stops it.
		/// </summary>
		private RepaintTimer repaintTimer = new RepaintTimer(16);

		public bool CanUndo => ((ViewController)this.controller).CanUndo;

		public bool IsEditable => ((LayoutController)this.controller).IsEditable;

		public bool CanRedo => ((ViewController)this.controller).CanRedo;

		public LayoutController.InteractionMode Mode => ((LayoutController)this.controller).Mode;

		public bool CanCopy => ((LayoutController)this.controller).IsMovable;

		public bool CanPaste => ((LayoutController)this.controller).CurrentCategory != LayoutController.SelectionCategory.None;

		public RectF VisibleArea => this.inverseViewport.TransformRect(new RectF(base.ClientRectangle));

		/// <summary>
		/// While painting is suspended, double buffering is off and GraphView_Paint returns at
		/// once; clearing the flag invalidates so that the whole view is redrawn.
		/// </summary>
		public bool PaintSuspended
		{
			get
			{
				return this.paintSuspended;
			}
			set
			{
				this.paintSuspended = value;
				base.DoubleBuffered = !value;
				if (!value)
				{
					base.Invalidate();
				}
			}
		}

		public event Action BeforePaint;

		public event Action AfterPaint;

		/// <summary>
		/// The handlers subscribed here stay attached for the life of the control, so events for
		/// any document reach OnGraphChanged and OnItemChanged, which then filter by the current
		/// document.
		/// </summary>
		public GraphView(DocumentController controller, LayoutSettings layoutSettings, RenderSettings renderSettings, ViewConfig viewConfig) : base(controller, layoutSettings, renderSettings, viewConfig)
		{
			this.InitializeComponent();
			base.DoubleBuffered = true;
			EventBus.Get<IChangeNotifier>().CommandPublished += OnGraphChanged;
			EventBus.Get<ViewportEventSource>().SelectionChanged += OnItemChanged;
			this.repaintTimer.Elapsed += OnRepaintTimerTick;
		}

		/// <summary>
		/// Null is allowed: FitToDocument is skipped because it calls ComputeBounds on the
		/// document. Anchor and selection are cleared in every case, and each renderer tool is
		/// rebound to the new document and the controller.
		/// </summary>
		public void SetDocument(DiagramModel document)
		{
			this.document = document;
			if (this.document != null)
			{
				this.FitToDocument();
			}
			base.Invalidate();
			this.anchorItem = null;
			((DiagramModel2)this.controller).Selection = null;
			((DocumentEditor)this.controller).CurrentBoard = document;
			foreach (IInputTool tool in this.renderers)
			{
				tool.Model = document;
				tool.Controller = this.controller;
			}
		}

		public void RunAutoLayout()
		{
			((LayoutController)this.controller).ResetSelection();
		}

		public void ResetView()
		{
			((ViewController)this.controller).ExecuteForItem();
		}

		/// <summary>
		/// Converts the cursor to graph coordinates and clamps it to the area from
		/// viewArea.Position to Position plus 90% of Size. For example, a view at (0,0) of size
		/// 1000x500 limits the point to 0..900 by 0..450.
		/// </summary>
		public void ScrollToCursor()
		{
			Vector2 cursor = this.inverseViewport.TransformPoint(new Vector2(base.PointToClient(System.Windows.Forms.Cursor.Position)));
			cursor = Vector2.Clamp(cursor, this.viewArea.Position, Vector2.Add(this.viewArea.Position, Vector2.Multiply(this.viewArea.Size, ViewFillRatio)));
			((LayoutController)this.controller).MoveSelection(cursor);
		}

		/// <summary>
		/// Refits the view to the whole document; this requires a non-null document, because
		/// FitToDocument dereferences it.
		/// </summary>
		public void ResetSelection()
		{
			this.FitToDocument();
			this.anchorItem = null;
			base.Invalidate();
		}

		/// <summary>
		/// Branches on the selection type. A NodeItem and an ItemCollection are handled explicitly,
		/// and any other selection is cast to GroupItem, so a selection of another non-null type
		/// throws InvalidCastException.
		/// </summary>
		public void RemoveSelected()
		{
			IDiagramItem selection = ((DiagramModel2)this.controller).Selection;
			if (selection is NodeItem)
			{
				((NodeEditor)this.controller).Select((NodeItem)selection);
				return;
			}
			// Enables only the items that are disabled, while the path below disables only the
			// enabled ones.
			if (selection is ItemCollection)
			{
				IList<DiagramItemBase> items = ((ItemCollection)selection).Items;
				((NodeEditor)this.controller).SelectItems(from item in items
				where !item.IsEnabled
				select item);
				return;
			}
			((NodeEditor)this.controller).Select((GroupItem)selection);
		}

		/// <summary>
		/// Follows the same type dispatch as RemoveSelected, calling the Deselect counterparts
		/// instead of the Select ones.
		/// </summary>
		public void CollapseSelected()
		{
			IDiagramItem selection = ((DiagramModel2)this.controller).Selection;
			if (selection is NodeItem)
			{
				((NodeEditor)this.controller).Deselect((NodeItem)selection);
				return;
			}
			if (selection is ItemCollection)
			{
				IList<DiagramItemBase> items = ((ItemCollection)selection).Items;
				((NodeEditor)this.controller).DeselectItems(from item in items
				where item.IsEnabled
				select item);
				return;
			}
			((NodeEditor)this.controller).Deselect((GroupItem)selection);
		}

		/// <summary>
		/// The selection must be a NodeItem (or null) for the cast to succeed; the only difference
		/// from HideComments is which field the comments form focuses.
		/// </summary>
		public void ShowComments()
		{
			NodeItem node = (NodeItem)((DiagramModel2)this.controller).Selection;
			this.OpenNodeComments(node, NodeCommentsForm.NodeCommentsFocus.Comment);
		}

		public void HideComments()
		{
			NodeItem node = (NodeItem)((DiagramModel2)this.controller).Selection;
			this.OpenNodeComments(node, NodeCommentsForm.NodeCommentsFocus.Name);
		}

		/// <summary>
		/// Takes screen coordinates, not client ones: the point is first made client-relative and
		/// then mapped through the inverse viewport.
		/// </summary>
		public Vector2 ClientPointToGraph(System.Drawing.Point screenPoint)
		{
			Point point = base.PointToClient(screenPoint);
			return this.inverseViewport.TransformPoint(new Vector2(point));
		}

		/// <summary>
		/// Stopping the animator keeps OnAnimationStep from changing viewArea and invalidating
		/// after the handle is gone.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			if (this.controller.IsMovable)
			{
				((DiagramModel2)this.controller).Dispose();
			}
			if (this.animator != null)
			{
				this.animator.SetRunning(false);
				this.animator = null;
			}
		}

		/// <summary>
		/// Only changes that ItemMatcher ties to the current document are handled. Removal cases
		/// also clear anchorItem when it refers to the removed item. Moving returns early so that
		/// repaints are left to the timer, and Hovered is passed to ShouldInvalidate without a case
		/// of its own.
		/// </summary>
		private void OnGraphChanged(IGraphChange change)
		{
			if (this.document != null && ItemMatcher.MatchesReference(change, this.document))
			{
				if (change is NodeChangeEvent)
				{
					NodeChangeEvent nodeChange = change as NodeChangeEvent;
					switch (nodeChange.Kind)
					{
					case NodeChangeKind.ConnectionRemoved:
						((DiagramModel2)this.controller).RemoveLink(nodeChange.Connection);
						this.ClearAnchorForConnection(nodeChange.Connection);
						break;
					case NodeChangeKind.ConnectionSelected:
						if (!nodeChange.IsSuppressed)
						{
							((DiagramModel2)this.controller).Selection = nodeChange.Connection;
						}
						break;
					case NodeChangeKind.Removed:
						((DiagramModel2)this.controller).RemoveItem(nodeChange.Node);
						this.ClearAnchorForNode(nodeChange.Node);
						break;
					case NodeChangeKind.Added:
						this.FocusNode(nodeChange.Node);
						break;
					case NodeChangeKind.MultiRemoved:
						((DiagramModel2)this.controller).RemoveItems(nodeChange.Nodes);
						this.ClearAnchorForNodes(nodeChange.Nodes);
						break;
					case NodeChangeKind.Moving:
						this.StartRepaintTimer();
						return;
					case NodeChangeKind.MultiSelected:
						this.SelectItems(nodeChange.Nodes, nodeChange.IsSuppressed, nodeChange.IsAdditive);
						break;
					case NodeChangeKind.Selected:
						this.SelectItem(nodeChange.Node, nodeChange.IsSuppressed, nodeChange.IsAdditive);
						break;
					}
				}
				else if (change is LinkChangeEvent)
				{
					LinkChangeEvent linkChange = change as LinkChangeEvent;
					switch (linkChange.Kind)
					{
					case LinkChangeKind.Selected:
						this.SelectItem(linkChange.Group, linkChange.IsSuppressed, linkChange.IsAdditive);
						break;
					case LinkChangeKind.MultiSelected:
						this.SelectItems(linkChange.Groups, linkChange.IsSuppressed, linkChange.IsAdditive);
						break;
					case LinkChangeKind.Removed:
						((DiagramModel2)this.controller).RemoveItem(linkChange.Group);
						this.ClearAnchorForGroup(linkChange.Group);
						break;
					case LinkChangeKind.MultiRemoved:
						((DiagramModel2)this.controller).RemoveItems(linkChange.Groups);
						MoreEnumerable.ForEach(linkChange.Groups, this.ClearAnchorForGroup);
						break;
					}
				}
				if (this.ShouldInvalidate(change))
				{
					base.Invalidate();
				}
			}
		}

		/// <summary>
		/// Hovered and Moving skip the immediate repaint; every other change kind, including link
		/// changes, triggers one.
		/// </summary>
		private bool ShouldInvalidate(IGraphChange change)
		{
			if (change is NodeChangeEvent nodeChange)
			{
				switch (nodeChange.Kind)
				{
				case NodeChangeKind.Hovered:
				case NodeChangeKind.Moving:
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Repaints when either the item losing selection or the item gaining it belongs to the
		/// shown document.
		/// </summary>
		private void OnItemChanged(IDiagramItem oldItem, IDiagramItem newItem)
		{
			if (this.document != null && (ItemMatcher.BelongsTo(oldItem, this.document) || ItemMatcher.BelongsTo(newItem, this.document)))
			{
				base.Invalidate();
			}
		}

		/// <summary>
		/// A suppressed change is ignored. An additive one adds to the selection, and any other
		/// replaces it. The anchor is recorded only when Control is the sole modifier held and the
		/// left mouse button is down, so Ctrl+Shift does not set it.
		/// </summary>
		private void SelectItem(DiagramItemBase item, bool suppressed, bool additive)
		{
			if (!suppressed)
			{
				if (additive)
				{
					((DiagramModel2)this.controller).AddItem(item);
					return;
				}
				((DiagramModel2)this.controller).Selection = item;
				if (ModifierKeys == Keys.Control && MouseButtons == MouseButtons.Left)
				{
					this.anchorItem = item;
				}
			}
		}

		private void SelectItems(IEnumerable<DiagramItemBase> items, bool suppressed, bool additive)
		{
			if (!suppressed)
			{
				if (additive)
				{
					((DiagramModel2)this.controller).AddItems(items);
					return;
				}
				((DiagramModel2)this.controller).Selection = new ItemCollection(items);
			}
		}

		/// <summary>
		/// The anchor may be the node itself or an endpoint on it; in both cases it is cleared when
		/// that node is removed.
		/// </summary>
		private void ClearAnchorForNode(NodeItem node)
		{
			if (this.anchorItem is NodeItem)
			{
				if (node == (NodeItem)this.anchorItem)
				{
					this.anchorItem = null;
				}
			}
			else if (this.anchorItem is EndpointModel)
			{
				EndpointModel endpoint = (EndpointModel)this.anchorItem;
				if (node == endpoint.Node)
				{
					this.anchorItem = null;
				}
			}
		}

		private void ClearAnchorForGroup(GroupItem group)
		{
			if (this.anchorItem is GroupItem && group == (GroupItem)this.anchorItem)
			{
				this.anchorItem = null;
			}
		}

		/// <summary>
		/// Works like ClearAnchorForNode, but for a set of removed nodes, and uses Contains to
		/// check membership.
		/// </summary>
		private void ClearAnchorForNodes(IEnumerable<NodeItem> nodes)
		{
			if (this.anchorItem is NodeItem)
			{
				if (nodes.Contains((NodeItem)this.anchorItem))
				{
					this.anchorItem = null;
				}
			}
			else if (this.anchorItem is EndpointModel)
			{
				EndpointModel endpoint = (EndpointModel)this.anchorItem;
				if (nodes.Contains(endpoint.Node))
				{
					this.anchorItem = null;
				}
			}
		}

		private void ClearAnchorForConnection(ConnectionItem connection)
		{
			if (this.anchorItem is ConnectionItem && (ConnectionItem)this.anchorItem == connection)
			{
				this.anchorItem = null;
			}
		}

		/// <summary>
		/// Calls AdjustAspect with fitBoth false, so the view keeps its width and only its height
		/// follows the new client aspect; the transforms are rebuilt before the repaint.
		/// </summary>
		private void GraphView_SizeChanged(object sender, EventArgs e)
		{
			this.AdjustAspect(false);
			this.RecalculateTransforms();
			base.Invalidate();
		}

		/// <summary>
		/// Left empty because GraphView_Paint fills the whole visible clip with AxisColor itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		private void StartRepaintTimer()
		{
			this.repaintTimer.Restart();
		}

		private void OnRepaintTimerTick(object sender, EventArgs e, float elapsed)
		{
			base.Invalidate();
			this.repaintTimer.Stop();
		}

		/// <summary>
		/// The refresh request read at the start is passed back to SetRefreshRequest after drawing.
		/// BeforePaint and AfterPaint are raised even when no document is loaded; in that case only
		/// the background is filled.
		/// </summary>
		private void GraphView_Paint(object sender, PaintEventArgs e)
		{
			if (this.PaintSuspended)
			{
				return;
			}
			bool refreshRequested = this.ConsumeRefreshRequest();
			this.BeforePaint?.Invoke();
			System.Drawing.Graphics graphics = e.Graphics;
			using (SolidBrush background = new SolidBrush(this.renderSettings.AxisColor))
			{
				graphics.FillRectangle(background, graphics.VisibleClipBounds);
			}
			if (this.document != null)
			{
				SceneRenderer renderer = new SceneRenderer(graphics, this.document, this.renderSettings, this.viewport, this.overlays, ((DiagramModel2)this.controller).Selection);
				Point point = base.PointToClient(System.Windows.Forms.Cursor.Position);
				// The active tool paints its overlay (rubber band, dragged link).
				this.activeTool.Paint(renderer, point);
			}
			this.AfterPaint?.Invoke();
			this.SetRefreshRequest(refreshRequested);
		}

		/// <summary>
		/// The Copy effect is offered only for data stored under NodeItem's full type name;
		/// otherwise the effect is left unchanged.
		/// </summary>
		private void GraphView_DragOver(object sender, DragEventArgs e)
		{
			if (e.Data.GetData(typeof(NodeItem).ToString()) != null)
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// The drop point arrives in screen coordinates and is converted to client coordinates and
		/// then to graph coordinates before it is assigned as the node position.
		/// </summary>
		private void GraphView_DragDrop(object sender, DragEventArgs e)
		{
			if (!(e.Data.GetData(typeof(NodeItem).ToString()) is NodeItem node))
			{
				return;
			}
			Point screenPoint = new Point(e.X, e.Y);
			Point clientPoint = base.PointToClient(screenPoint);
			((DiagramItemBase)node).Position = this.inverseViewport.TransformPoint(new Vector2(clientPoint));
			((LayoutController)this.controller).RemoveNode(node);
		}

		/// <summary>
		/// Example: control 800x450 with a 2000-unit-wide view gives a ratio of 0.4, which is out
		/// of range. The target becomes about 888.9x500 (size divided by 0.9), centred on the
		/// current view centre. If the node's bounds then lie outside the focus sub-rectangle, the
		/// target is recentred on the node. An animation from the current view starts only if
		/// either adjustment happened.
		/// </summary>
		private void FocusNode(NodeItem node)
		{
			float ratio = (float)base.Width / this.viewArea.Width;
			bool zoomOutOfRange = ratio < MinZoomRatio || ratio > MaxZoomRatio;
			RectF target = this.viewArea;
			if (zoomOutOfRange)
			{
				target.Size = new Vector2((float)base.Width / ViewFillRatio, (float)base.Height / ViewFillRatio);
				target.Position = Vector2.Subtract(this.viewArea.Center, Vector2.Divide(target.Size, 2f));
			}
			bool outOfFocus = !target.GetSubRect(this.focusArea).Contains(((DiagramItemBase)node).Bounds);
			if (outOfFocus)
			{
				target.Position = Vector2.Subtract(((DiagramItemBase)node).Bounds.Center, Vector2.Divide(target.Size, 2f));
			}
			if (zoomOutOfRange | outOfFocus)
			{
				if (this.animator != null)
				{
					this.animator.SetRunning(true);
				}
				this.animator = new ViewportAnimator(this.viewArea, target, OnAnimationStep, OnAnimationFinished);
			}
		}

		/// <summary>
		/// A document with zero-size bounds falls back to defaultDocumentSize. AdjustAspect must
		/// run before RecalculateTransforms because the transforms are derived from the final
		/// viewArea.
		/// </summary>
		private void FitToDocument()
		{
			RectF bounds = this.document.ComputeBounds();
			if (Vector2.AreEqual(bounds.Size, new Vector2(0f, 0f)))
			{
				bounds.Size = this.defaultDocumentSize;
			}
			// Grows the view by 30% of the bounds size. For example, 500x300 becomes 650x390.
			this.viewArea = bounds.Grow(Vector2.Multiply(bounds.Size, this.documentMargin));
			this.AdjustAspect(true);
			this.RecalculateTransforms();
		}

		/// <summary>
		/// Zero width or height leaves the view unchanged, which avoids division by zero. With
		/// fitBoth, the short side grows so the view contains the old area at the client's aspect:
		/// client 800x400 (aspect 2) and view 650x390 (aspect 1.667) give a width of 650*2/1.667 =
		/// 780. Without fitBoth, only the height is adjusted; for example, a 780x390 view in an
		/// 800x500 client becomes 780x487.5.
		/// </summary>
		private void AdjustAspect(bool fitBoth)
		{
			if (base.Width != 0 && base.Height != 0)
			{
				float clientAspect = (float)base.Width / (float)base.Height;
				float viewAspect = this.viewArea.Width / this.viewArea.Height;
				bool widen;
				bool heighten;
				if (fitBoth)
				{
					widen = clientAspect > viewAspect;
					heighten = clientAspect < viewAspect;
				}
				else
				{
					widen = false;
					heighten = true;
				}
				if (widen)
				{
					float x = this.viewArea.Width * clientAspect / viewAspect;
					this.viewArea = this.viewArea.Grow(new Vector2(x - this.viewArea.Width, 0f));
				}
				if (heighten)
				{
					float y = this.viewArea.Height * viewAspect / clientAspect;
					this.viewArea = this.viewArea.Grow(new Vector2(0f, y - this.viewArea.Height));
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			base.SuspendLayout();
			this.AllowDrop = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Name = "GraphView";
			base.SizeChanged += new System.EventHandler(GraphView_SizeChanged);
			base.DragDrop += new System.Windows.Forms.DragEventHandler(GraphView_DragDrop);
			base.DragOver += new System.Windows.Forms.DragEventHandler(GraphView_DragOver);
			base.Paint += new System.Windows.Forms.PaintEventHandler(GraphView_Paint);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Each animation frame replaces viewArea and rebuilds the transforms before the repaint,
		/// so hit-testing and drawing use the same mapping.
		/// </summary>
		private void OnAnimationStep(RectF area)
		{
			this.viewArea = area;
			this.RecalculateTransforms();
			base.Invalidate();
		}

		private void OnAnimationFinished()
		{
			this.animator = null;
		}
	}
}

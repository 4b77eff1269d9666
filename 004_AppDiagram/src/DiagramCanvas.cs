/*
 * A WinForms diagram canvas that turns mouse input into hit-testing, selection, tool drags,
 * panning, zooming, edge auto-scroll, hover highlights and tooltips. On a press, MouseDown picks
 * an input tool by asking an ordered list of tools, and MouseMove feeds drags to that tool. On
 * release, MouseUp hands the hovered item to the tool and returns to the default tool. The
 * handlers share the hovered item, the active tool, the last mouse position and the view
 * rectangle. MouseMove re-runs the hit test on every move, so the other handlers act on the item
 * found by the latest move. Two repaint timers drive auto-scroll and highlight fading. The public
 * events are raised for the host to act on.
 */
using ns1;
using ns3;
using ns5;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace App.Diagram
{
    public class DiagramCanvas : NodeGraphControl
    {
        #region Fields

        /// <summary>
        /// Backing delegate for BeforeMouseDown, invoked at the start of every mouse-down,
        /// including when no document is loaded.
        /// </summary>
        private Action beforeMouseDown;
        /// <summary>
        /// Backing delegate for NodeInsertRequested, invoked with a screen point when an endpoint
        /// drag ends over empty space.
        /// </summary>
        private Action<Point> nodeInsertRequested;
        /// <summary>
        /// Backing delegate for ObjectDropped, invoked by RaiseObjectDropped with the hovered item
        /// and the screen cursor position.
        /// </summary>
        private Action<IDiagramItem, Point> objectDropped;
        private const int AutoScrollInterval = 33; // 30 fps opti
        private const float AutoScrollSpeed = 20f;
        /// <summary>
        /// Height limits of the view rectangle in world units, used by HandleZoom: zooming in stops
        /// at or below 50 and zooming out stops at or above 20000.
        /// </summary>
        private const float MinViewSize = 50f;
        private const float MaxViewSize = 20000f;
        /// <summary>
        /// Share of the current view size added per wheel notch. Control uses the fast step and
        /// Shift uses the fine step.
        /// </summary>
        private const float ZoomStep = 0.15f;
        private const float FastZoomStep = 0.45f;
        private const float FineZoomStep = 0.05f;
        private const Keys FastZoomKey = Keys.Control;
        private const Keys FineZoomKey = Keys.Shift;
        private readonly RepaintTimer autoScrollTimer;
        private readonly RepaintTimer fadeTimer;
        private readonly InteractionController interaction;
        private readonly ToolTip toolTip;
        private readonly Cursor panCursor;
        private readonly Cursor insertNodeCursor;
        /// <summary>
        /// Client-area position of the previous mouse move; MouseMove measures its deltas from it
        /// before overwriting it.
        /// </summary>
        private Point lastMousePosition;
        /// <summary>
        /// Set when a left-button drag actually moves and reset on each mouse-down; MouseUp treats
        /// the release as a click only while it is false.
        /// </summary>
        private bool mouseMoved;
        /// <summary>
        /// Read-once flag behind SelectionSuppressed.
        /// </summary>
        private bool selectionSuppressed;
        /// <summary>
        /// Set when a node editor is opened; it stops the following mouse-up from changing the
        /// selection and is cleared at the end of every mouse-up.
        /// </summary>
        private bool editorOpened;
        /// <summary>
        /// Records whether the endpoint picked on mouse-down was already connected; MouseUp uses it
        /// to decide whether dropping the endpoint on empty space requests a node insert.
        /// </summary>
        private bool endpointConnected;
        /// <summary>
        /// While true, tooltips stay hidden; it is set when the context menu opens and cleared when
        /// the mouse re-enters the control.
        /// </summary>
        private bool contextMenuShown;
        /// <summary>
        /// World-space offset that each auto-scroll tick adds to the view position; zero while the
        /// pointer is inside the scroll margin.
        /// </summary>
        private Vector2 autoScrollDelta;
        private readonly int fadeInterval = 17; // 60 fps opti
        /// <summary>
        /// Item hovered at the last left press; a zero-length move only picks a tool in alternate
        /// mode while the hovered item is still this one.
        /// </summary>
        private IDiagramItem mouseDownItem;
        /// <summary>
        /// Press stored on Mono only, to be replayed as a move at the pressed point before the next
        /// real move.
        /// </summary>
        private MouseEventArgs pressedPoint;

        // The names these handlers give to the fields of ViewerControl.
        private DiagramModel graph => document;
        private IDiagramItem hoveredItem { get => anchorItem; set => anchorItem = value; }
        private Viewport screenToWorld => inverseViewport;
        private Viewport worldToScreen => viewport;
        /// <summary>
        /// Returned by reference, so the Position and Size writes and the ref argument to
        /// UpdateBounds reach viewArea itself.
        /// </summary>
        private ref RectF viewRect => ref viewArea;

        #endregion

        #region Constructors

        public DiagramCanvas(DocumentController documentController, LayoutSettings layoutSettings, RenderSettings renderSettings, ViewConfig viewConfig) : base(documentController, layoutSettings, renderSettings)
        {
            // Fallback tool, active whenever no tool in the list claims a press.
            defaultTool = new ToolBase();
            activeTool = defaultTool;
            // Handlers are attached here, so they run inside the base OnMouseX calls. The
            // overrides below can therefore inject a move before the handlers see the real one.
            MouseDoubleClick += DiagramCanvas_MouseDoubleClick;
            MouseDown += DiagramCanvas_MouseDown;
            MouseMove += DiagramCanvas_MouseMove;
            MouseUp += DiagramCanvas_MouseUp;
            MouseWheel += DiagramCanvas_MouseWheel;
            MouseEnter += DiagramCanvas_MouseEnter;
            MouseLeave += DiagramCanvas_MouseLeave;
            // Pan and secondary drags both go through HandleDrag, so the active tool receives the
            // move. Wheel input goes through HandleZoom.
            interaction = new InteractionController(new DefaultInputBindings(), viewConfig);
            interaction.Panning += HandleDrag;
            interaction.SecondaryDragging += HandleDrag;
            interaction.WheelScrolled += HandleZoom;
            // SelectTool asks these tools in list order and the first that accepts the press wins.
            // The Ctrl-click and deferred-link tools are therefore tried before moves, resizes and
            // rubber-band selection, and panning is tried last.
            renderers.AddRange(new IInputTool[]
            {
                new CtrlClickTool(GetInsertableConnection, RaiseObjectDropped),
                new DeferredLinkTool(GetInsertableConnection),
                new MultiMoveTool(),
                new GroupResizeTool(),
                new ResizeTool(),
                new RubberBandSelectTool(interaction),
                new ItemDragTool(),
                new PanTool(interaction),
            });
            // One timer steps auto-scroll while a tool drags near an edge. The other steps the
            // highlight fade, and HasPendingFade starts and stops it.
            autoScrollTimer = new RepaintTimer(AutoScrollInterval);
            autoScrollTimer.Elapsed += OnAutoScrollTick;
            fadeTimer = new RepaintTimer(fadeInterval);
            fadeTimer.Elapsed += OnFadeTick;
            toolTip = new ToolTip
            {
                AutomaticDelay = 200,
                AutoPopDelay = 10000,
                InitialDelay = 200,
                ReshowDelay = 40,
                ShowAlways = true
            };
            // Both cursors are built from the icon handles of bitmap resources.
            panCursor = new Cursor(CursorResources.PanCursor.GetHicon());
            insertNodeCursor = new Cursor(CursorResources.InsertNodeCursor.GetHicon());
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only reports whether the interaction controller counts the keys as navigation keys;
        /// nothing is changed here.
        /// </summary>
        public bool HandleKeyPress(Keys keys)
        {
            return interaction.IsNavigationKey(keys);
        }

        #endregion

        /// <summary>
        /// A drag's first move comes after a move to the pressed point, which the tools wait for (a
        /// Ctrl-drag starts on it, a drag measures from it); X11 sends none, so it is raised here
        /// before the first move. A click without a move gets none: it stays a click.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Type.GetType returns non-null for this name only under the Mono runtime, so the
            // press is kept for replay there alone.
            if (Type.GetType("Mono.Runtime") != null)
            {
                pressedPoint = e;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The stored press is cleared before it is replayed, so it reaches the handlers at
            // most once, always ahead of the real move.
            var pressed = pressedPoint;
            pressedPoint = null;
            if (pressed != null)
            {
                base.OnMouseMove(pressed);
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Clearing it here means a click that never moves gets no injected move and still ends
            // as a plain click.
            pressedPoint = null;
            base.OnMouseUp(e);
        }

        #region Public Events

        public event Action BeforeMouseDown
        {
            // Lock-free subscribe: the new list is swapped in only if the field still holds the
            // list that was read; otherwise the loop retries with the newer list. Concurrent
            // subscribers are therefore not lost.
            add
            {
                var current = beforeMouseDown;
                Action previous;
                do
                {
                    previous = current;
                    var combined = (Action)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref beforeMouseDown, combined, previous);
                }
                while (current != previous);
            }
            // Same compare-and-swap loop as add, using Delegate.Remove; removing a handler that is
            // not subscribed leaves the list unchanged.
            remove
            {
                var current = beforeMouseDown;
                Action previous;
                do
                {
                    previous = current;
                    var combined = (Action)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref beforeMouseDown, combined, previous);
                } while (current != previous);
            }
        }

        public event Action<Point> NodeInsertRequested
        {
            add
            {
                // Same retrying compare-and-swap pattern as BeforeMouseDown, applied to
                // nodeInsertRequested.
                var current = nodeInsertRequested;
                Action<Point> previous;
                do
                {
                    previous = current;
                    var combined = (Action<Point>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref nodeInsertRequested, combined, previous);
                } while (current != previous);
            }
            remove
            {
                var current = nodeInsertRequested;
                Action<Point> previous;
                do
                {
                    previous = current;
                    var combined = (Action<Point>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref nodeInsertRequested, combined, previous);
                } while (current != previous);
            }
        }

        public event Action<IDiagramItem, Point> ObjectDropped
        {
            add
            {
                // Same retrying compare-and-swap pattern as BeforeMouseDown, applied to
                // objectDropped.
                var current = objectDropped;
                Action<IDiagramItem, Point> previous;
                do
                {
                    previous = current;
                    var combined = (Action<IDiagramItem, Point>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref objectDropped, combined, previous);
                } while (current != previous);
            }
            remove
            {
                var current = objectDropped;
                Action<IDiagramItem, Point> previous;
                do
                {
                    previous = current;
                    var combined = (Action<IDiagramItem, Point>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref objectDropped, combined, previous);
                } while (current != previous);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns whether the fade timer was running and stops it, so a second call in a row
        /// returns false.
        /// </summary>
        protected bool ConsumeRefreshRequest()
        {
            var requested = fadeTimer.IsRunning;
            fadeTimer.IsRunning = false;
            return requested;
        }

        /// <summary>
        /// Starts or stops the fade timer directly; the next MouseMove or fade tick sets it again
        /// from HasPendingFade.
        /// </summary>
        protected void SetRefreshRequest(bool requested)
        {
            fadeTimer.IsRunning = requested;
        }

        #endregion

        #region Private Methods

        private void DiagramCanvas_MouseDown(object sender, MouseEventArgs e)
        {
            // Raised before the null-document check, so subscribers hear about every press.
            beforeMouseDown?.Invoke();
            if (graph == null)
            {
                return;
            }
            interaction.OnMouseDown(this, e);
            // The hovered node, or the node owning a hovered endpoint, is raised before any
            // selection or tool choice.
            BringHoveredNodeToFront();
            if (e.Button == MouseButtons.Left)
            {
                mouseDownItem = hoveredItem;
                // An exact Control modifier toggles membership in the multi-selection and returns
                // before SelectTool. No tool is chosen on the press itself; the zero-length move
                // in MouseMove may choose one in alternate mode.
                if (ModifierKeys == Keys.Control)
                {
                    ToggleSelection();
                    return;
                }
                var overGroup = IsOverGroup(e.Location);
                var overGroupHeader = IsOverGroupHeader(e.Location);
                var overGroupBorder = IsOverGroupBorder(e.Location);
                if (ModifierKeys == Keys.None || ModifierKeys == Keys.Shift)
                {
                    // Inside a group's body, away from its header and border, the selection is
                    // left alone. Presses on a group's header or border, or anywhere outside a
                    // group, select the hovered item unless the press lands on a node's enable
                    // toggle.
                    if (!overGroup || overGroupBorder || overGroupHeader)
                    {
                        if (!IsOverToggleButton(hoveredItem, e.Location))
                        {
                            SelectHoveredItem();
                        }
                        else
                        {
                            // The toggle click returns here, so no tool becomes active and no
                            // repaint or mouseMoved reset happens on this path.
                            ToggleNodeEnabled(hoveredItem, e.Location);
                            return;
                        }
                    }
                }
            }
            // Every other press, including those from non-left buttons, picks a tool for the drag
            // that may follow.
            SelectTool(e, ClickMode.Normal);
            Invalidate();
            mouseMoved = false;
        }

        private void DiagramCanvas_MouseUp(object sender, MouseEventArgs e)
        {
            if (graph == null)
            {
                return;
            }
            // The interaction controller sees the release first, so its HasMoved value below
            // describes the finished gesture.
            interaction.OnMouseUp(this, e);
            if (e.Button == MouseButtons.Left)
            {
                autoScrollTimer.Stop();
                var hasHoveredItem = hoveredItem != null;
                // An endpoint drag released over empty space. An output endpoint, or any endpoint
                // that was not connected when pressed, asks the host to insert a node at the
                // release point in screen coordinates.
                if (activeTool is ItemDragTool && !hasHoveredItem && ((DiagramModel2)controller).SelectedItem is EndpointModel)
                {
                    var endpoint = ((DiagramModel2)controller).SelectedItem as EndpointModel;
                    if (endpoint.Pin.Kind == ItemKind.Output || !endpointConnected)
                    {
                        var dragTool = (ItemDragTool)activeTool;
                        dragTool.CursorPosition = new Vector2(e.Location);
                        dragTool.Begin(hoveredItem);
                        nodeInsertRequested(PointToScreen(e.Location));
                    }
                }
                // Each left release passes the hovered item, which may be null, to the active
                // tool's Begin and then returns to the default tool.
                activeTool.Begin(hoveredItem);
                activeTool = defaultTool;
                // A release counts as a click only when neither this control nor the interaction
                // controller saw movement.
                if (!mouseMoved && !interaction.HasMoved)
                {
                    if (hoveredItem == null)
                    {
                        ((DiagramModel2)controller).SelectedItem = null;
                    }
                    else if (ModifierKeys != Keys.Control && !editorOpened)
                    {
                        // SelectionSuppressed is read last, so its one-shot flag is only consumed
                        // when every earlier condition holds.
                        var overToggleButton = IsOverToggleButton(hoveredItem, e.Location);
                        if (IsSelectable(hoveredItem) && !overToggleButton && !SelectionSuppressed)
                        {
                            ((DiagramModel2)controller).SelectedItem = hoveredItem;
                        }
                    }
                }
            }
            else if (e.Button == MouseButtons.Middle)
            {
                // A middle release cancels the current tool rather than committing it.
                activeTool.Cancel();
                activeTool = defaultTool;
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (activeTool == defaultTool)
                {
                    // The context menu opens only from the default tool and only while the left
                    // button is not held.
                    var leftPressed = MouseButtons == MouseButtons.Left;
                    if (graph != null && !leftPressed)
                    {
                        SelectForContextMenu();
                        contextMenuShown = true;
                        ShowContextMenu(e.Location);
                    }
                }
                else
                {
                    activeTool.Cancel();
                    activeTool = defaultTool;
                }
            }
            Invalidate();
            // Reset after every release, so the editor flag only affects the release that follows
            // the double-click that opened it.
            editorOpened = false;
        }

        private void DiagramCanvas_MouseEnter(object sender, EventArgs e)
        {
            contextMenuShown = false;
            // Forced, so the tooltip reappears even when its text matches what the tooltip already
            // holds.
            UpdateToolTip(lastMousePosition, true);
        }

        private void DiagramCanvas_MouseLeave(object sender, EventArgs e)
        {
            HideToolTip();
            // Replays a button-less move at the current cursor position, which lies outside the
            // client area. MouseMove then clears the hovered item and lets its highlight fade out.
            var point = PointToClient(Cursor.Position);
            var mouseArgs = new MouseEventArgs(MouseButtons.None, 0, point.X, point.Y, 0);
            DiagramCanvas_MouseMove(sender, mouseArgs);
        }

        private void DiagramCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (graph == null)
            {
                return;
            }
            if (activeTool == defaultTool)
            {
                float deltaX = e.Location.X - lastMousePosition.X;
                float deltaY = e.Location.Y - lastMousePosition.Y;
                var delta = new Vector2(deltaX, deltaY);
                // A zero-length move while the hovered item is still the pressed one, such as the
                // move at the pressed point, picks a tool in alternate mode.
                var unmoved = delta == default(Vector2);
                if (unmoved && mouseDownItem == hoveredItem)
                {
                    SelectTool(e, ClickMode.Alternate);
                }
            }
            if (activeTool != defaultTool && (interaction.CanStartPan(e) || interaction.CanStartSecondary(e)))
            {
                // startDrag is true until the tool reports that it is dragging, so the interaction
                // controller knows the first move of a drag.
                var startDrag = !activeTool.IsDragging;
                interaction.OnMouseMove(this, e, startDrag);
                var connection = GetConnectionUnderCursor();
                if (activeTool is DeferredLinkTool && connection != null)
                {
                    // While the deferred-link tool hovers a connection, the cursor shows whether
                    // the selected node can be inserted into it.
                    if (CanInsertIntoConnection(connection))
                    {
                        Cursor.Current = insertNodeCursor;
                    }
                    else
                    {
                        Cursor.Current = Cursors.No;
                    }
                }
            }
            else if (e.Button == MouseButtons.Left && activeTool != defaultTool)
            {
                // Left-drags that the interaction controller does not take are applied here,
                // measured from the last recorded position.
                float moveX = e.Location.X - lastMousePosition.X;
                float moveY = e.Location.Y - lastMousePosition.Y;
                var move = new Vector2(moveX, moveY);
                Cursor.Current = panCursor;
                mouseMoved |= moveX != 0f || moveY != 0f;
                HandleDrag(e.Location, move);
                Invalidate();
            }
            else
            {
                Cursor.Current = Cursors.Default;
            }
            // Auto-scroll is only checked while a tool is active, so the default tool never
            // scrolls.
            if (activeTool.IsActive)
            {
                UpdateAutoScroll(e.Location);
            }
            // Stored before the hit test, so auto-scroll ticks and the next move both start from
            // this position.
            lastMousePosition = e.Location;
            // Hit testing happens only inside the client rectangle; outside it, including the
            // replay from MouseLeave, nothing is hovered.
            if (new RectF(ClientRectangle).Contains(new Vector2(e.Location)))
            {
                var worldPoint = screenToWorld.TransformPoint(new Vector2(e.Location));
                hoveredItem = HitTest(worldPoint);
            }
            else
            {
                hoveredItem = null;
            }
            if (hoveredItem != null)
            {
                AddHighlight(hoveredItem);
                UpdateGroupCursor(e);
            }
            // Runs on every move, so the fade restarts as soon as the hover changes.
            fadeTimer.IsRunning = HasPendingFade();
            UpdateToolTip(e.Location);
        }

        private void DiagramCanvas_MouseWheel(object sender, MouseEventArgs e)
        {
            interaction.OnMouseWheel(this, e);
        }

        private void DiagramCanvas_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var overToggleButton = IsOverToggleButton(hoveredItem, e.Location);
            // A node click on its toggle button is left to the click handling. Otherwise, a
            // disabled node asks the user to enable it before its editor opens.
            if (hoveredItem is NodeItem)
            {
                if (overToggleButton)
                {
                    return;
                }
                var node = hoveredItem as NodeItem;
                if (node.IsEnabled)
                {
                    OpenNodeEditor(node);
                }
                else
                {
                    ConfirmEnableAndOpenNode(node);
                }
            }
            if (hoveredItem is GroupItem)
            {
                var group = hoveredItem as GroupItem;
                ((DiagramModel2)controller).AddContainer(group);
                // The double-click's own release would otherwise select the group; the one-shot
                // flag blocks that single selection.
                SelectionSuppressed = true;
            }
        }

        private void OnAutoScrollTick(object sender, EventArgs e, float elapsed)
        {
            // Each tick shifts the view by the world-space delta. The tool gets the same delta at
            // the last pointer position, so a dragged item follows the scroll.
            viewRect.Position = Vector2.Add(viewRect.Position, autoScrollDelta);
            var mousePosition = screenToWorld.TransformPoint(new Vector2(lastMousePosition));
            activeTool.UpdateBounds(ref viewRect, mousePosition, autoScrollDelta, hoveredItem);
            RecalculateTransforms();
            Invalidate();
        }

        private void OnFadeTick(object sender, EventArgs e, float elapsed)
        {
            var expired = new List<TaggedValue>();
            // The hovered item's highlight grows toward full weight and every other highlight
            // shrinks. For example, a weight of 0.9 plus a step of 0.25 is capped at 1.
            foreach (var highlight in overlays)
            {
                if (hoveredItem != null && hoveredItem.Equals(highlight.Value))
                {
                    highlight.Weight = Math.Min(highlight.Weight + (elapsed * layoutSettings.ScrollStep), 1f);
                }
                else
                {
                    highlight.Weight -= elapsed * layoutSettings.ScrollStep;
                    if (highlight.Weight <= 0f)
                    {
                        expired.Add(highlight);
                    }
                }
            }
            // Expired highlights are removed after the loop, so the list is not changed while it
            // is being enumerated.
            foreach (var highlight in expired)
            {
                overlays.Remove(highlight);
            }
            Invalidate();
            // The timer stops once HasPendingFade finds nothing left to animate.
            fadeTimer.IsRunning = HasPendingFade();
        }

        private void HandleDrag(Point location, Vector2 delta)
        {
            // The location and delta are converted to world space. UpdateBounds takes the view
            // rectangle by reference, so a pan tool can move the view before the transforms are
            // rebuilt.
            var worldPoint = screenToWorld.TransformPoint(new Vector2(location));
            var worldDelta = screenToWorld.TransformVector(delta);
            activeTool.UpdateBounds(ref viewRect, worldPoint, worldDelta, hoveredItem);
            RecalculateTransforms();
        }

        private void HandleZoom(Point location, Vector2 delta)
        {
            var worldPoint = screenToWorld.TransformPoint(new Vector2(location));
            // The cursor's position as a fraction of the view. It is kept fixed so the world point
            // under the cursor stays put.
            var relativePoint = Vector2.Divide(Vector2.Subtract(worldPoint, viewRect.Position), viewRect.Size);
            var step = ModifierKeys == Keys.Control ? FastZoomStep : ModifierKeys == Keys.Shift ? FineZoomStep : ZoomStep;
            // Negative wheel Y grows the view, which zooms out. Example: view at (0,0), size
            // 1000x800, cursor at world (250,200), so the relative point is (0.25,0.25). A plain
            // step of 0.15 gives a change of (150,120). The position moves by (37.5,30) to
            // (-37.5,-30) and the size becomes 1150x920, so (250+37.5)/1150 is still 0.25.
            var zoom = delta.Y < 0f ? step : -step;
            // Only the height is checked, and the check is made before the change, so a single
            // step may overshoot a limit.
            var tooSmall = zoom < 0f && viewRect.Size.Y <= MinViewSize;
            var tooLarge = zoom > 0f && viewRect.Size.Y >= MaxViewSize;
            if (tooSmall || tooLarge)
            {
                return;
            }
            var sizeChange = Vector2.Multiply(viewRect.Size, zoom);
            viewRect.Position = Vector2.Subtract(viewRect.Position, Vector2.Scale(sizeChange, relativePoint));
            viewRect.Size = Vector2.Add(viewRect.Size, sizeChange);
            RecalculateTransforms();
        }

        private void SelectTool(MouseEventArgs mouseArgs, ClickMode clickMode)
        {
            var location = mouseArgs.Location;
            var worldPoint = screenToWorld.TransformPoint(new Vector2(location));
            // Cleared first, so the null check below detects that no tool accepted the press.
            activeTool = null;
            // The first tool whose HandleMouse returns true becomes active. The tools after it are
            // not asked.
            foreach (var tool in renderers)
            {
                if (!tool.HandleMouse(hoveredItem, ((DiagramModel2)controller).SelectedItem, worldPoint, mouseArgs, ModifierKeys, clickMode))
                {
                    continue;
                }
                activeTool = tool;
                break;
            }
            if (activeTool == null)
            {
                activeTool = defaultTool;
                // With no tool chosen, any drag the interaction controller had begun is cancelled.
                interaction.CancelDrag();
            }
        }

        private void SelectForContextMenu()
        {
            IDiagramItem target = hoveredItem;
            var item = target as DiagramItemBase;
            if (item != null)
            {
                IDiagramItem selected = ((DiagramModel2)controller).SelectedItem;
                var collection = selected as ItemCollection;
                // Right-clicking an item that is already inside the selected collection keeps the
                // whole collection selected for the menu. Any other item replaces the selection.
                if (!(collection != null && collection.Items.Contains(item)))
                {
                    ((DiagramModel2)controller).SelectedItem = item;
                    return;
                }
            }
            else
            {
                target = hoveredItem;
                var endpoint = target as EndpointModel;
                // A right-clicked endpoint selects its owning node instead.
                if (endpoint != null)
                {
                    ((DiagramModel2)controller).SelectedItem = endpoint.Node;
                    return;
                }
                ((DiagramModel2)controller).SelectedItem = hoveredItem;
            }
        }

        private IDiagramItem HitTest(Vector2 point)
        {
            // The endpoint search radius grows as the view zooms out. With a title font of 12
            // drawn 6 pixels wide and a factor of 2, scale is max(1, 12/6*2) = 4, so the radius is
            // 48 world units.
            var radiusFactor = activeTool.IsReadOnly ? layoutSettings.ZoomRatio : layoutSettings.MinZoomStep;
            var fontSize = layoutSettings.TitleFontSize;
            var screenSize = worldToScreen.TransformVector(new Vector2(fontSize, 0f));
            var screenWidth = screenSize.X;
            var scale = Math.Max(1f, fontSize / screenWidth * radiusFactor);
            var radius = fontSize * scale;
            // Endpoints are only tried when titles are drawn wider than the subtitle font size, or
            // while a read-only tool runs. In that second case the search is limited to endpoints
            // that CanConnectTo accepts.
            if (screenWidth > layoutSettings.SubtitleFontSize || activeTool.IsReadOnly)
            {
                Predicate<EndpointModel> filter = CanConnectTo;
                var endpoint = graph.FindNearestSlot(point, radius, activeTool.IsReadOnly ? filter : null);
                if (endpoint != null && activeTool.CanApply(endpoint))
                {
                    return endpoint;
                }
            }
            // Priority order is endpoint, then node, then connection, then group, and each
            // candidate must also pass the active tool's CanApply.
            var node = graph.FindRegionAt(point);
            if (node != null && activeTool.CanApply(node))
            {
                return node;
            }
            Func<ConnectionItem, Vector2, bool> nearTest = IsNearConnection;
            var connection = graph.FindPairWhere(point, nearTest);
            if (connection != null && activeTool.CanApply(connection))
            {
                return connection;
            }
            var group = graph.FindNearestMarker(point);
            if (group != null && activeTool.CanApply(group))
            {
                return group;
            }
            return null;
        }

        private void HideToolTip()
        {
            toolTip.SetToolTip(this, "");
            toolTip.Hide(this);
        }

        private void UpdateToolTip(Point location, bool force = false)
        {
            // Tooltips stay hidden while the active tool reports it can undo, and while a context
            // menu is open.
            if (!activeTool.CanUndo && !contextMenuShown)
            {
                var text = GetToolTipText(location);
                // Re-shown only when the text changes or a refresh is forced, so moving over the
                // same item does not show it again.
                if (text != toolTip.GetToolTip(this) || force)
                {
                    toolTip.SetToolTip(this, text);
                    var textSize = TextRenderer.MeasureText(text, SystemInformation.MenuFont);
                    var displayRectangle = Screen.GetWorkingArea(this);
                    var workingArea = new RectF(displayRectangle);
                    location = PointToScreen(location);
                    // The tooltip sits 10,15 pixels from the cursor and flips to the other side if
                    // it would cross the working area. Example: cursor at x 1900, width 150, right
                    // edge 1920 gives 1910, which crosses, so x becomes 1910-150-40 = 1720.
                    var x = location.X + 10;
                    var y = location.Y + 15;
                    if (x + textSize.Width >= workingArea.Right)
                    {
                        x = x - textSize.Width - 40;
                    }
                    if (y + textSize.Height >= workingArea.Bottom)
                    {
                        y = y - textSize.Height - 40;
                    }
                    // 32767 ms is the display time passed to ToolTip.Show.
                    toolTip.Show(text, this, PointToClient(new Point(x, y)), 32767);
                }
            }
            else
            {
                HideToolTip();
            }
        }

        private string GetToolTipText(Point location)
        {
            var text = "";
            if (hoveredItem is EndpointModel endpoint)
            {
                text = endpoint.Pin.Description;
            }
            else if (hoveredItem is NodeItem)
            {
                var node = hoveredItem as NodeItem;
                // The toggle button text depends on the cursor position, not just the hovered
                // node.
                if (IsOverToggleButton(hoveredItem, location))
                {
                    text = CursorResources.DisableButtonTooltip + " ";
                    text += node.IsEnabled ? CursorResources.ObjectIsEnabled : CursorResources.ObjectIsDisabled;
                }
                else
                {
                    text = node.Tooltip;
                }
            }
            else if (hoveredItem is GroupItem)
            {
                var group = hoveredItem as GroupItem;
                var count = graph.RegionsIn(group.Bounds).Count;
                // Singular or plural wording is chosen from the count of nodes inside the group's
                // bounds; a count of 0 or 1 uses the singular format.
                var format = count > 1 ? CursorResources.GroupToolTipNodes : CursorResources.GroupToolTipNode;
                text = group.Name;
                if (!group.IsEnabled)
                {
                    text = text + " " + CursorResources.ObjectIsDisabled;
                }
                text = text + "\n" + string.Format(format + "\n", count);
                text += group.Description;
            }
            return text;
        }

        private void BringHoveredNodeToFront()
        {
            if (hoveredItem is NodeItem)
            {
                graph.MoveRegionToTop(hoveredItem as NodeItem);
                return;
            }
            // A hovered endpoint raises the node it belongs to.
            if (hoveredItem is EndpointModel)
            {
                var endpoint = hoveredItem as EndpointModel;
                graph.MoveRegionToTop(endpoint.Node);
            }
        }

        private void ToggleSelection()
        {
            if (!IsSelectable(hoveredItem))
            {
                return;
            }
            // Only nodes and groups can be added to or removed from a multi-selection.
            if (!(hoveredItem is NodeItem || hoveredItem is GroupItem))
            {
                return;
            }
            // Membership is only toggled when the current selection is empty, a node, a collection
            // or a group. With any other selection the Control-click does nothing.
            switch (((DiagramModel2)controller).SelectedItem)
            {
                case null:
                case NodeItem _:
                case ItemCollection _:
                case GroupItem _:
                    if (hoveredItem is DiagramItemBase)
                    {
                        var item = (DiagramItemBase)hoveredItem;
                        if (((DiagramModel2)controller).ContainsItem(item))
                        {
                            ((DiagramModel2)controller).RemoveItem(item);
                            return;
                        }
                        ((DiagramModel2)controller).AddItem(item);
                    }
                    break;
            }
        }

        private void AddHighlight(object item)
        {
            // Only one highlight entry is kept for each item. A new one starts at the
            // SelectionPadding weight, and OnFadeTick then fades it.
            var highlight = overlays.Find((x) => x.Value == item);
            if (highlight == null)
            {
                overlays.Add(new TaggedValue(item, layoutSettings.SelectionPadding));
            }
        }

        private void SelectHoveredItem()
        {
            if (!IsSelectable(hoveredItem))
            {
                return;
            }
            // Reset on each selectable press and set below only for an endpoint that is already
            // connected.
            endpointConnected = false;
            if (hoveredItem is DiagramItemBase && ((DiagramModel2)controller).SelectedItem is ItemCollection)
            {
                var item = (DiagramItemBase)hoveredItem;
                var collection = ((DiagramModel2)controller).SelectedItem as ItemCollection;
                // Pressing a member of the selected collection keeps the collection, so a
                // following drag can still act on all members.
                if (collection.Items.Contains(item))
                {
                    return;
                }
            }
            if (hoveredItem != null)
            {
                ((DiagramModel2)controller).SelectedItem = hoveredItem;
                if (hoveredItem is EndpointModel)
                {
                    var endpoint = hoveredItem as EndpointModel;
                    if (endpoint.IsConnected)
                    {
                        endpointConnected = true;
                    }
                }
            }
        }

        private void UpdateAutoScroll(Point location)
        {
            var mousePoint = new Vector2(location);
            autoScrollDelta = default(Vector2);
            var area = new RectF(ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, ClientRectangle.Height);
            // The scroll margin is 4 pixels inside each client edge. Beyond it, the view scrolls
            // on each axis the pointer has passed, so a corner scrolls diagonally.
            area = area.Inflate(new Vector2(-4f, -4f));
            if (!area.Contains(mousePoint))
            {
                // The fixed screen speed is converted to world units, so the on-screen scroll rate
                // is the same at any zoom.
                var speed = screenToWorld.TransformLength(AutoScrollSpeed);
                if (mousePoint.X < area.Left)
                {
                    autoScrollDelta = Vector2.Add(autoScrollDelta, new Vector2(-speed, 0f));
                }
                if (mousePoint.Y < area.Top)
                {
                    autoScrollDelta = Vector2.Add(autoScrollDelta, new Vector2(0f, -speed));
                }
                if (mousePoint.X > area.Right)
                {
                    autoScrollDelta = Vector2.Add(autoScrollDelta, new Vector2(speed, 0f));
                }
                if (mousePoint.Y > area.Bottom)
                {
                    autoScrollDelta = Vector2.Add(autoScrollDelta, new Vector2(0f, speed));
                }
                if (!autoScrollTimer.IsRunning)
                {
                    autoScrollTimer.StartTimer();
                    return;
                }
            }
            else if (area.Contains(mousePoint) && autoScrollTimer.IsRunning)
            {
                autoScrollTimer.Stop();
            }
        }

        private void ConfirmEnableAndOpenNode(NodeItem node)
        {
            var messageBox = EventBus.Resolve<IMessageBoxService>();
            var owner = EventBus.Resolve<IMainWindow>().MainForm;
            var dialogResult = messageBox.Show(owner, CursorResources.EnableNodeText, CursorResources.EnableNodeTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (dialogResult == DialogResult.Yes)
            {
                ((NodeEditor)controller).Select(node);
                OpenNodeEditor(node);
            }
        }

        private void OpenNodeEditor(NodeItem node)
        {
            ((LayoutController)controller).AttachControl(node, EventBus.Resolve<IMainWindow>().MainForm);
            // Read by the following mouse-up so the double-click does not also change the
            // selection.
            editorOpened = true;
        }

        private void UpdateGroupCursor(MouseEventArgs mouseArgs)
        {
            // No cursor change for a plain left click or for a group inside the selected
            // collection. Otherwise the header shows a move cursor and the band between the inner
            // and outer bounds shows a resize cursor.
            if (hoveredItem is GroupItem && !interaction.IsPlainClick(mouseArgs, MouseButtons.Left))
            {
                var group = hoveredItem as GroupItem;
                var worldPoint = screenToWorld.TransformPoint(new Vector2(mouseArgs.Location));
                if (((DiagramModel2)controller).SelectedItem is ItemCollection)
                {
                    var collection = ((DiagramModel2)controller).SelectedItem as ItemCollection;
                    if (collection.Items.Contains(group))
                    {
                        return;
                    }
                }
                if (group.HeaderBounds.Contains(worldPoint))
                {
                    Cursor.Current = Cursors.SizeAll;
                    return;
                }
                if (!group.InnerBounds.Contains(worldPoint))
                {
                    if (group.OuterBounds.Contains(worldPoint))
                    {
                        Cursor.Current = GetResizeCursor(worldPoint, group);
                    }
                }
            }
        }

        private bool IsOverToggleButton(IDiagramItem item, Point location)
        {
            if (item is NodeItem)
            {
                var node = item as NodeItem;
                if (!node.HasToggleButton)
                {
                    return false;
                }
                var bounds = node.Bounds;
                // Hit-testing the button needs the button's screen size: the source's width ratio
                // is multiplied by the current horizontal screen scale.
                var buttonScale = node.Source.GInterface31_0.WidthRatio * worldToScreen.scale.X;
                var maxWidth = layoutSettings.MaxNodeWidth;
                var screenSize = worldToScreen.TransformVector(new Vector2(maxWidth, 0f));
                var screenWidth = screenSize.X;
                // The button only counts when the node's maximum width is drawn wider than the
                // grid spacing, so it cannot be hit at far zoom-out.
                if (screenWidth > layoutSettings.GridSpacing)
                {
                    var buttonRect = RectLayout.ComputeEndRect(worldToScreen.TransformRect(bounds), renderSettings, buttonScale);
                    if (buttonRect.Contains(new Vector2(location)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void ToggleNodeEnabled(IDiagramItem item, Point location)
        {
            // Only called after IsOverToggleButton returned true, which requires a NodeItem, so
            // the cast succeeds.
            var node = item as NodeItem;
            if (node.IsEnabled)
            {
                ((NodeEditor)controller).Deselect(node);
            }
            else
            {
                ((NodeEditor)controller).Select(node);
            }
            Invalidate();
        }

        private bool IsNearConnection(ConnectionItem connection, Vector2 point)
        {
            // Tolerance in screen pixels: the screen length of ZoomLimit, but never less than
            // MaxVisibleRows.
            var tolerance = worldToScreen.TransformLength(layoutSettings.ZoomLimit);
            tolerance = Math.Max(tolerance, layoutSettings.MaxVisibleRows);
            LinkRenderer.ComputeEndpoints(connection, worldToScreen, out Vector2 start, out Vector2 end, out Vector2 startTangent, out Vector2 endTangent);
            var screenPoint = worldToScreen.TransformPoint(point);
            var startExtent = new Vector2(Math.Abs(startTangent.X), Math.Abs(startTangent.Y));
            var endExtent = new Vector2(Math.Abs(endTangent.X), Math.Abs(endTangent.Y));
            var startBounds = new RectF(Vector2.Subtract(start, startExtent), Vector2.Multiply(2f, startExtent));
            var endBounds = new RectF(Vector2.Subtract(end, endExtent), Vector2.Multiply(2f, endExtent));
            var bounds = RectF.Union(startBounds, endBounds);
            // Cheap rejection first: the box around both endpoints and their tangent extents,
            // grown by the tolerance.
            bounds = bounds.Inflate(new Vector2(tolerance, tolerance));
            if (!bounds.Contains(screenPoint))
            {
                return false;
            }
            var length = Vector2.Distance(start, end);
            var maxSegments = 100;
            // One segment per 2 pixels of straight-line length, at most 100. For example, 150 px
            // gives 75 segments. Links shorter than 4 px give fewer than 2 segments and are never
            // hit.
            var segments = Math.Min((int)length / 2, maxSegments);
            if (segments < 2)
            {
                return false;
            }
            var toleranceSquared = tolerance * tolerance;
            var curve = new BezierCurve(start, Vector2.Add(start, startTangent), Vector2.Add(end, endTangent), end, segments);
            for (var i = 1; i < segments; i++)
            {
                var segmentStart = curve.Points[i - 1];
                var segmentEnd = curve.Points[i];
                // A hit is any flattened segment within the tolerance, compared squared to avoid a
                // square root.
                if (!(Vector2.DistanceToSegmentSquared(screenPoint, segmentStart, segmentEnd) > toleranceSquared))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsSelectable(object item)
        {
            // Only endpoints whose pin is not interactive are rejected; everything else, including
            // null, counts as selectable.
            if (item is EndpointModel)
            {
                var endpoint = (EndpointModel)item;
                if (!endpoint.Pin.IsInteractive)
                {
                    return false;
                }
            }
            return true;
        }

        private Cursor GetResizeCursor(Vector2 point, GroupItem group)
        {
            var left = point.X < group.InnerBounds.Left;
            var right = point.X > group.InnerBounds.Right;
            var top = point.Y < group.InnerBounds.Top;
            var bottom = point.Y > group.InnerBounds.Bottom;
            // Sides are judged against the inner bounds. Example: a point above and left of them
            // is top-left, giving the NW-SE cursor. A point inside on both axes keeps the current
            // cursor.
            if ((top && right) || (bottom && left))
            {
                return Cursors.SizeNESW;
            }
            if ((top && left) || (bottom && right))
            {
                return Cursors.SizeNWSE;
            }
            if (top || bottom)
            {
                return Cursors.SizeNS;
            }
            if (left || right)
            {
                return Cursors.SizeWE;
            }
            return Cursor.Current;
        }

        private bool HasPendingFade()
        {
            // More than one highlight means one is still fading. A single highlight is finished
            // only when it belongs to the hovered item and is at full weight.
            if (overlays.Count > 1)
            {
                return true;
            }
            if (overlays.Count == 1)
            {
                return !(overlays[0].Value == hoveredItem && overlays[0].Weight == 1f);
            }
            return false;
        }

        private bool IsOverGroup(Point location)
        {
            // The location is not used; the answer comes from the item found by the latest hit
            // test.
            return hoveredItem is GroupItem;
        }

        private bool IsOverGroupHeader(Point location)
        {
            if (!IsOverGroup(location))
            {
                return false;
            }
            var group = hoveredItem as GroupItem;
            var worldPoint = screenToWorld.TransformPoint(new Vector2(location));
            return group.HeaderBounds.Contains(worldPoint);
        }

        private bool IsOverGroupBorder(Point location)
        {
            if (!IsOverGroup(location))
            {
                return false;
            }
            var group = hoveredItem as GroupItem;
            var worldPoint = screenToWorld.TransformPoint(new Vector2(location));
            // The border is the band inside the outer bounds but outside the inner bounds.
            return !group.InnerBounds.Contains(worldPoint) && group.OuterBounds.Contains(worldPoint);
        }

        private ConnectionItem GetConnectionUnderCursor()
        {
            // Uses the live cursor position rather than an event location, so it can be called
            // from tool callbacks.
            var worldPoint = screenToWorld.TransformPoint(new Vector2(PointToClient(Cursor.Position)));
            return ((DocumentEditor)controller).CurrentBoard.FindPairWhere(worldPoint, IsNearConnection);
        }

        private ConnectionItem GetInsertableConnection()
        {
            // A connection is returned only when the selected node can be inserted into it; this
            // is the callback handed to the Ctrl-click and deferred-link tools.
            var connection = GetConnectionUnderCursor();
            if (!CanInsertIntoConnection(connection))
            {
                return null;
            }
            return GetConnectionUnderCursor();
        }

        private void RaiseObjectDropped()
        {
            // The position is the cursor in screen coordinates, not a client point.
            objectDropped(hoveredItem, Cursor.Position);
        }

        private bool CanInsertIntoConnection(ConnectionItem connection)
        {
            var node = ((DiagramModel2)controller).SelectedItem as NodeItem;
            if (connection == null)
            {
                return false;
            }
            // The node fits into the link only when it has a free input that can take the link's
            // start and a free output that can feed its end, and only while the deferred-link tool
            // is active.
            var inputMatches = node.ForwardNodes.Any((pin) => !node.ContainsLinks(pin.Index) && EndpointModel.AreOpposed(connection.PipeSegment1, new EndpointModel(node, pin.Index)));
            var outputMatches = node.ForwardNodesKind1.Any((pin) => !node.ContainsLinks(pin.Index) && EndpointModel.AreOpposed(new EndpointModel(node, pin.Index), connection.PipeSegment2));
            return activeTool is DeferredLinkTool && inputMatches && outputMatches;
        }

        private bool SelectionSuppressed
        {
            // Reading returns the flag and clears it, so each set blocks exactly one selection.
            get
            {
                var suppressed = selectionSuppressed;
                selectionSuppressed = false;
                return suppressed;
            }
            set
            {
                selectionSuppressed = value;
            }
        }

        private bool CanConnectTo(EndpointModel endpoint)
        {
            // Filter used by HitTest while a read-only tool runs; it compares the tool's own
            // endpoint with each candidate.
            return ((LayoutController)controller).CompareRanges(activeTool.Endpoint, endpoint);
        }

        #endregion
    }
}

/*
 * Turns mouse presses, moves and wheel turns on a control into pan, rotate, zoom and secondary
 * drag events, choosing the drag kind from the pressed button and the exact modifier keys in
 * MouseNavigationBindings. The host forwards its OnMouseDown, OnMouseMove, OnMouseUp and
 * OnMouseWheel calls. A move with no active drag tries to start one, and later moves raise the
 * drag event with the offset from an anchor point. Rotate and zoom warp the system cursor back to
 * the anchor on each move and show a floating cursor form while the real cursor is hidden. When a
 * drag ends with inertia enabled, a timer keeps raising the same event with a smoothed velocity
 * that decays until its length drops below 1.
 */
using ns1;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LightingControls
{
	public sealed class MouseNavigator : IDisposable
	{
		public ChoiceKind InertiaMode
		{
			get
			{
				return this.inertiaMode;
			}
			set
			{
				this.inertiaMode = value;
			}
		}

		public bool HasMoved
		{
			get
			{
				return this.moved;
			}
		}

		public bool IsCursorHidden
		{
			get
			{
				return this.cursorHidden;
			}
			set
			{
				this.cursorHidden = value;
			}
		}

		public IInputState InputState
		{
			get
			{
				return this.inputState;
			}
		}

		/// <summary>
		/// Each handler receives the pointer location and the movement delta. The CanStart methods
		/// require a subscriber, and RaiseDrag invokes handlers without a null check, so a drag
		/// only starts for an event that has one.
		/// </summary>
		public event PointerMovementHandler Panning;

		public event PointerMovementHandler SecondaryDragging;

		public event PointerMovementHandler Rotating;

		public event PointerMovementHandler Zooming;

		public event PointerMovementHandler WheelScrolled;

		public MouseNavigator(IInputState inputState, MouseNavigationBindings bindings)
		{
			this.bindings = bindings;
			this.inputState = inputState;
			this.panCursor = new Cursor(CursorResources.PanCursor.GetHicon());
			this.rotateCursor = new Cursor(CursorResources.RotateCursor.GetHicon());
			this.zoomCursor = new Cursor(CursorResources.ZoomCursor.GetHicon());
			// Default means no inertia: EndDrag starts the inertia timer only for the other
			// choices.
			this.InertiaMode = ChoiceKind.Default;
			this.inertiaTimer.Event_0 += this.OnInertiaTick;
		}

		public void Dispose()
		{
			this.inertiaTimer.Event_0 -= this.OnInertiaTick;
			this.cursorForm.Hide();
		}

		/// <summary>
		/// Clears the active drag without delivering a final movement, starting inertia or
		/// restoring a hidden cursor.
		/// </summary>
		public void CancelDrag()
		{
			this.dragMode = MouseNavigator.DragMode.None;
		}

		public void StopInertia()
		{
			if (this.inertiaDragMode != MouseNavigator.DragMode.None)
			{
				this.inertiaTimer.Stop();
				this.inertiaDragMode = MouseNavigator.DragMode.None;
			}
		}

		/// <summary>
		/// True only when no modifier key is held and the event's button is the requested one.
		/// </summary>
		public bool IsPlainClick(MouseEventArgs e, MouseButtons button)
		{
			return this.inputState.PressedKeys == Keys.None && e.Button == button;
		}

		public bool CanStartRotate(MouseEventArgs e)
		{
			return this.Rotating != null && this.GetDragMode(e) == MouseNavigator.DragMode.Rotate;
		}

		public bool CanStartPan(MouseEventArgs e)
		{
			return this.Panning != null && this.GetDragMode(e) == MouseNavigator.DragMode.Pan;
		}

		public bool CanStartSecondary(MouseEventArgs e)
		{
			return this.SecondaryDragging != null && this.GetDragMode(e) == MouseNavigator.DragMode.Secondary;
		}

		public bool CanStartZoom(MouseEventArgs e)
		{
			return this.Zooming != null && this.GetDragMode(e) == MouseNavigator.DragMode.Zoom;
		}

		public void OnMouseDown(Control control, MouseEventArgs e)
		{
			this.moved = false;
		}

		/// <summary>
		/// The cursor is restored first, even when no drag is active. ApplyMovement then runs
		/// before EndDrag so that the last offset is delivered and the velocity is updated before
		/// inertia starts from it.
		/// </summary>
		public void OnMouseUp(Control control, MouseEventArgs e)
		{
			if (this.IsCursorHidden)
			{
				this.IsCursorHidden = false;
				Cursor.Show();
				this.cursorForm.Hide();
			}
			if (this.dragMode == MouseNavigator.DragMode.None)
			{
				return;
			}
			this.ApplyMovement(control, e);
			this.EndDrag(control, e);
			// ApplyMovement may have just set this flag by warping the cursor. Clearing it keeps
			// the first move of the next interaction from being dropped.
			this.ignoreNextMove = false;
		}

		public void OnMouseMove(Control control, MouseEventArgs e, bool setCursor = true)
		{
			// ApplyMovement sets this flag after warping the cursor back to the anchor, so the
			// next move event is skipped instead of being treated as movement.
			if (this.ignoreNextMove)
			{
				this.ignoreNextMove = false;
				return;
			}
			// Pan keeps the real cursor visible and shows the pan cursor. Passing setCursor as
			// false lets the caller keep its own cursor.
			if (this.dragMode == MouseNavigator.DragMode.Pan)
			{
				this.RestoreCursor();
				if (setCursor)
				{
					Cursor.Current = this.panCursor;
				}
			}
			if (this.dragMode != MouseNavigator.DragMode.None)
			{
				// The first move that recentres the cursor hides the system cursor and shows the
				// floating form at the anchor. Later moves find the cursor already hidden and skip
				// this step.
				if (this.ApplyMovement(control, e) == MouseNavigator.MoveResult.Recentred && !this.IsCursorHidden)
				{
					this.HideCursor();
					this.ShowCursorForm(control);
				}
				// The drag ends when the current button and keys no longer map to the active mode,
				// for example when Shift is released during a Shift-bound pan. The movement has
				// already been applied at this point.
				if (this.HasDragEnded(e))
				{
					this.EndDrag(control, e);
					return;
				}
			}
			else
			{
				// With no drag active but the cursor still hidden, the cursor is put back at the
				// anchor's screen position before being shown, so it reappears where the drag held
				// it.
				if (this.IsCursorHidden)
				{
					Point screen = control.PointToScreen(this.anchor);
					Cursor.Position = screen;
					this.RestoreCursor();
				}
				this.TryBeginDrag(control, e);
			}
		}

		public void OnMouseWheel(Control control, MouseEventArgs e)
		{
			// Only the vertical component carries the wheel delta. For example, e.Delta 120 gives
			// (0, 120), or (0, -120) when InvertZoomY is set. ZoomSpeed is not applied here.
			Vector2D delta = new Vector2D(0f, (float)e.Delta);
			if (this.bindings.InvertZoomY)
			{
				delta = Vector2D.Negate(delta);
			}
			if (this.WheelScrolled != null)
			{
				this.WheelScrolled(e.Location, delta);
				control.Invalidate();
			}
		}

		private void ShowCursorForm(Control control)
		{
			// The form is shown owned by the main window and placed so that its Point_0 offset
			// sits on the anchor. Focus is then returned to the owner.
			Form owner = ServiceLocator.Resolve<IMainWindow>().MainForm;
			this.cursorForm.Show(owner);
			this.UpdateCursorImage();
			Point screen = control.PointToScreen(this.anchor);
			screen.X -= this.cursorForm.Point_0.X;
			screen.Y -= this.cursorForm.Point_0.Y;
			this.cursorForm.Location = screen;
			owner.Focus();
		}

		private bool HasDragEnded(MouseEventArgs e)
		{
			return this.dragMode != MouseNavigator.DragMode.None && this.GetDragMode(e) != this.dragMode;
		}

		private void TryBeginDrag(Control control, MouseEventArgs e)
		{
			bool started = false;
			// GetDragMode yields at most one mode, so at most one branch can match. Any other case
			// resets the cursor to the default.
			if (this.CanStartRotate(e) && this.Rotating != null)
			{
				this.dragMode = MouseNavigator.DragMode.Rotate;
				started = true;
				Cursor.Current = this.rotateCursor;
				this.UpdateCursorImage();
			}
			else if (this.CanStartPan(e) && this.Panning != null)
			{
				this.dragMode = MouseNavigator.DragMode.Pan;
				started = true;
			}
			else if (this.CanStartZoom(e) && this.Zooming != null)
			{
				this.dragMode = MouseNavigator.DragMode.Zoom;
				started = true;
				Cursor.Current = this.zoomCursor;
				this.UpdateCursorImage();
			}
			else if (this.CanStartSecondary(e) && this.SecondaryDragging != null)
			{
				this.dragMode = MouseNavigator.DragMode.Secondary;
				started = true;
			}
			else
			{
				Cursor.Current = Cursors.Default;
			}
			// Starting a drag cancels running inertia and resets the anchor and the timestamp, so
			// the first delta and the velocity are measured from this event.
			if (started)
			{
				this.StopInertia();
				this.anchor = e.Location;
				this.lastMoveTime = DateTime.Now;
				this.moved = false;
			}
		}

		private void EndDrag(Control control, MouseEventArgs e)
		{
			bool dragging = false;
			if (this.dragMode != MouseNavigator.DragMode.None)
			{
				dragging = true;
			}
			if (dragging)
			{
				// The control is kept so that timer ticks can repaint it after the mouse is
				// released.
				if (this.InertiaMode != ChoiceKind.Default)
				{
					this.inertiaDragMode = this.dragMode;
					this.inertiaControl = control;
					this.inertiaTimer.StartTimer();
				}
				this.dragMode = MouseNavigator.DragMode.None;
				Cursor.Current = Cursors.Default;
			}
		}

		private MouseNavigator.MoveResult ApplyMovement(Control control, MouseEventArgs e)
		{
			MouseNavigator.MoveResult result = MouseNavigator.MoveResult.Moved;
			// The delta is measured from the anchor. Pan and secondary drags then move the anchor
			// to the new location, while rotate and zoom keep it fixed because the cursor is
			// warped back to it.
			float dx = (float)(e.Location.X - this.anchor.X);
			float dy = (float)(e.Location.Y - this.anchor.Y);
			Vector2D delta = new Vector2D(dx, dy);
			float seconds = (float)(DateTime.Now - this.lastMoveTime).TotalSeconds;
			// The velocity is computed from the raw delta, before RaiseDrag applies any inversion,
			// lock or speed factor, so inertia ticks get the same adjustments as live moves.
			this.velocity = this.SmoothVelocity(delta, seconds);
			this.lastMoveTime = DateTime.Now;
			this.RaiseDrag(this.dragMode, e.Location, delta);
			if (this.KeepsCursorAnchored())
			{
				this.ignoreNextMove = true;
				Point position = control.PointToScreen(this.anchor);
				Cursor.Position = position;
				result = MouseNavigator.MoveResult.Recentred;
			}
			else
			{
				this.anchor = e.Location;
			}
			// Stays true for the rest of the press once any nonzero offset is seen. OnMouseDown
			// and the start of a drag reset it.
			this.moved |= (dx != 0f || dy != 0f);
			control.Invalidate();
			return result;
		}

		/// <summary>
		/// Blends the old velocity with the new delta over a 0.2 s window: v' = (v·(0.2 − t) +
		/// delta) / 0.2, with t capped at 0.2. For example, v = (100, 0), t = 0.05 and delta = (10,
		/// 0) give (15 + 10) / 0.2 = 125. After a pause of 0.2 s or more the old velocity drops
		/// out, so a delta of 10 gives 50.
		/// </summary>
		private Vector2D SmoothVelocity(Vector2D delta, float seconds)
		{
			float elapsed = Math.Min(seconds, SmoothingWindow);
			Vector2D previous = Vector2D.Multiply(this.velocity, SmoothingWindow - elapsed);
			Vector2D result = Vector2D.Divide(Vector2D.Add(previous, delta), SmoothingWindow);
			return result;
		}

		private bool KeepsCursorAnchored()
		{
			return this.dragMode == MouseNavigator.DragMode.Rotate || this.dragMode == MouseNavigator.DragMode.Zoom;
		}

		/// <summary>
		/// Each tick moves the view by velocity × elapsed at the anchor, then decays the velocity
		/// by 2^(−elapsed / halfLife). For example, with elapsed 0.016 and halfLife 0.05 the factor
		/// is about 0.80. A longer half-life keeps the motion going longer.
		/// </summary>
		private void OnInertiaTick(object sender, EventArgs e, float elapsed)
		{
			Vector2D step = Vector2D.Multiply(this.velocity, elapsed);
			this.RaiseDrag(this.inertiaDragMode, this.anchor, step);
			this.inertiaControl.Invalidate();
			float halfLife = 0f;
			switch (this.InertiaMode)
			{
			case ChoiceKind.Alternate:
				halfLife = 0.025f;
				break;
			case ChoiceKind.Extended:
				halfLife = 0.05f;
				break;
			case ChoiceKind.Custom:
				halfLife = 0.1f;
				break;
			}
			this.velocity = Vector2D.Multiply(this.velocity, (float)Math.Pow(2.0, (double)(-elapsed / halfLife)));
			// Inertia stops once the velocity's length falls below 1, and inertiaDragMode is
			// cleared so StopInertia becomes a no-op.
			if (this.velocity.Length() < 1f)
			{
				this.inertiaTimer.Stop();
				this.inertiaDragMode = MouseNavigator.DragMode.None;
			}
		}

		/// <summary>
		/// True when the keys do not include ControlKey and include a non-empty pan, zoom or rotate
		/// key set whose bound button is currently the exact set of held buttons. Unlike
		/// GetDragMode, this uses HasFlag rather than exact equality.
		/// </summary>
		public bool IsNavigationKey(Keys keys)
		{
			return !keys.HasFlag(Keys.ControlKey) && ((this.bindings.ZoomKeys != Keys.None && keys.HasFlag(this.bindings.ZoomKeys) && this.inputState.PressedButtons == this.bindings.ZoomButton) || ((this.bindings.PanKeys != Keys.None && keys.HasFlag(this.bindings.PanKeys) && this.inputState.PressedButtons == this.bindings.PanButton) || (this.bindings.RotateKeys != Keys.None && keys.HasFlag(this.bindings.RotateKeys) && this.inputState.PressedButtons == this.bindings.RotateButton)));
		}

		/// <summary>
		/// The checks run in the order pan, zoom, rotate, secondary. If two modes share the same
		/// button and keys, the earlier one wins; for example, pan takes precedence over the
		/// secondary drag.
		/// </summary>
		private MouseNavigator.DragMode GetDragMode(MouseEventArgs e)
		{
			Keys pressed = this.inputState.PressedKeys;
			if (e.Button == this.bindings.PanButton && this.KeysMatch(pressed, this.bindings.PanKeys, this.bindings.PanAlternateKeys))
			{
				return MouseNavigator.DragMode.Pan;
			}
			if (e.Button == this.bindings.ZoomButton && this.KeysMatch(pressed, this.bindings.ZoomKeys, this.bindings.ZoomAlternateKeys))
			{
				return MouseNavigator.DragMode.Zoom;
			}
			if (e.Button == this.bindings.RotateButton && this.KeysMatch(pressed, this.bindings.RotateKeys, this.bindings.RotateAlternateKeys))
			{
				return MouseNavigator.DragMode.Rotate;
			}
			if (e.Button == this.bindings.SecondaryButton && this.KeysMatch(pressed, this.bindings.SecondaryKeys, this.bindings.SecondaryAlternateKeys))
			{
				return MouseNavigator.DragMode.Secondary;
			}
			return MouseNavigator.DragMode.None;
		}

		/// <summary>
		/// Exact equality: with PanKeys set to None, a pan starts only when no modifier is held.
		/// </summary>
		private bool KeysMatch(Keys pressed, Keys keys, Keys? alternateKeys)
		{
			return pressed == keys || (alternateKeys != null && pressed == alternateKeys.Value);
		}

		/// <summary>
		/// All binding adjustments happen here, so live moves and inertia ticks are treated alike.
		/// </summary>
		private void RaiseDrag(MouseNavigator.DragMode mode, Point location, Vector2D delta)
		{
			if (mode == MouseNavigator.DragMode.Rotate)
			{
				if (this.bindings.InvertRotateX)
				{
					delta.X = -delta.X;
				}
				this.Rotating(location, delta);
				return;
			}
			if (mode == MouseNavigator.DragMode.Pan)
			{
				this.Panning(location, delta);
				return;
			}
			if (mode == MouseNavigator.DragMode.Secondary)
			{
				this.SecondaryDragging(location, delta);
				return;
			}
			if (mode == MouseNavigator.DragMode.Zoom)
			{
				if (this.bindings.InvertZoomX)
				{
					delta.X = -delta.X;
				}
				if (this.bindings.InvertZoomY)
				{
					delta.Y = -delta.Y;
				}
				// The lock is applied after inversion and before scaling. For example, delta (4,
				// −6) with InvertZoomY, LockZoomX and ZoomSpeed 0.5 becomes (0, 3).
				if (this.bindings.LockZoomX)
				{
					delta.X = 0f;
				}
				delta = Vector2D.Multiply(delta, this.bindings.ZoomSpeed);
				this.Zooming(location, delta);
			}
		}

		private void RestoreCursor()
		{
			if (this.IsCursorHidden)
			{
				this.IsCursorHidden = false;
				Cursor.Show();
				this.cursorForm.Hide();
			}
		}

		private void HideCursor()
		{
			if (!this.IsCursorHidden)
			{
				this.IsCursorHidden = true;
				Cursor.Hide();
			}
		}

		/// <summary>
		/// Only rotate and zoom set an image on the floating form; the other modes leave its
		/// previous image.
		/// </summary>
		private void UpdateCursorImage()
		{
			if (this.dragMode == MouseNavigator.DragMode.Rotate)
			{
				this.cursorForm.method_0(CursorResources.RotateCursor);
			}
			if (this.dragMode == MouseNavigator.DragMode.Zoom)
			{
				this.cursorForm.method_0(CursorResources.ZoomCursor);
			}
			this.cursorForm.Invalidate();
		}

		private ChoiceKind inertiaMode;

		private bool cursorHidden;

		private const float SmoothingWindow = 0.2f;

		/// <summary>
		/// Raises OnInertiaTick with the elapsed time between ticks while inertia runs.
		/// </summary>
		private RepaintTimer inertiaTimer = new RepaintTimer(16);

		private MouseNavigationBindings bindings;

		private MouseNavigator.DragMode dragMode;

		private MouseNavigator.DragMode inertiaDragMode;

		private bool ignoreNextMove;

		/// <summary>
		/// In the control's client coordinates; converted to screen coordinates whenever the cursor
		/// is warped or the form is placed.
		/// </summary>
		private Point anchor;

		private DateTime lastMoveTime;

		private Vector2D velocity;

		private Control inertiaControl;

		private bool moved;

		private Cursor panCursor;

		private Cursor rotateCursor;

		private Cursor zoomCursor;

		/// <summary>
		/// A single instance is reused across drags and only shown or hidden.
		/// </summary>
		private CursorForm cursorForm = new CursorForm(null);

		private IInputState inputState;

		private enum DragMode
		{
			None,
			Pan,
			Rotate,
			Zoom,
			Secondary
		}

		private enum MoveResult
		{
			Recentred,
			Moved
		}
	}
}

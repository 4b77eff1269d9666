/*
 * Holds the input bindings for mouse navigation: the modifier keys and mouse button that start
 * each drag kind (pan, rotate, zoom, secondary), an optional alternate key set for each, direction
 * flips for zoom and rotate, a lock on horizontal zoom, and a zoom speed factor. The class only
 * stores these values. MouseNavigator reads them on every press, move and wheel turn, so a change
 * here takes effect on the next event.
 */
using System.Windows.Forms;

namespace LightingControls
{
	public sealed class MouseNavigationBindings
	{
		public MouseNavigationBindings(Keys panKeys, MouseButtons panButton, Keys rotateKeys, MouseButtons rotateButton, Keys zoomKeys, MouseButtons zoomButton)
		{
			// The secondary drag defaults to Shift with the left button. SetBindings never touches
			// these, so they keep their defaults until the properties are set directly.
			this.SecondaryKeys = Keys.Shift;
			this.SecondaryButton = MouseButtons.Left;
			this.SetBindings(panKeys, panButton, rotateKeys, rotateButton, zoomKeys, zoomButton);
		}

		/// <summary>
		/// Replaces only the primary keys and buttons. Alternate keys, inversion flags, the zoom
		/// lock and the zoom speed keep their current values.
		/// </summary>
		public void SetBindings(Keys panKeys, MouseButtons panButton, Keys rotateKeys, MouseButtons rotateButton, Keys zoomKeys, MouseButtons zoomButton)
		{
			this.PanKeys = panKeys;
			this.PanButton = panButton;
			this.RotateKeys = rotateKeys;
			this.RotateButton = rotateButton;
			this.ZoomKeys = zoomKeys;
			this.ZoomButton = zoomButton;
		}

		public Keys SecondaryKeys
		{
			get
			{
				return this.secondaryKeys;
			}
			set
			{
				this.secondaryKeys = value;
			}
		}

		/// <summary>
		/// Null means only SecondaryKeys can match. Keys are compared for exact equality, so with
		/// Shift bound, holding Shift and Control together matches neither set.
		/// </summary>
		public Keys? SecondaryAlternateKeys
		{
			get
			{
				return this.secondaryAlternateKeys;
			}
			set
			{
				this.secondaryAlternateKeys = value;
			}
		}

		public MouseButtons SecondaryButton
		{
			get
			{
				return this.secondaryButton;
			}
			set
			{
				this.secondaryButton = value;
			}
		}

		public Keys PanKeys
		{
			get
			{
				return this.panKeys;
			}
			set
			{
				this.panKeys = value;
			}
		}

		public Keys? PanAlternateKeys
		{
			get
			{
				return this.panAlternateKeys;
			}
			set
			{
				this.panAlternateKeys = value;
			}
		}

		public MouseButtons PanButton
		{
			get
			{
				return this.panButton;
			}
			set
			{
				this.panButton = value;
			}
		}

		public Keys RotateKeys
		{
			get
			{
				return this.rotateKeys;
			}
			set
			{
				this.rotateKeys = value;
			}
		}

		public Keys? RotateAlternateKeys
		{
			get
			{
				return this.rotateAlternateKeys;
			}
			set
			{
				this.rotateAlternateKeys = value;
			}
		}

		public MouseButtons RotateButton
		{
			get
			{
				return this.rotateButton;
			}
			set
			{
				this.rotateButton = value;
			}
		}

		public Keys ZoomKeys
		{
			get
			{
				return this.zoomKeys;
			}
			set
			{
				this.zoomKeys = value;
			}
		}

		public Keys? ZoomAlternateKeys
		{
			get
			{
				return this.zoomAlternateKeys;
			}
			set
			{
				this.zoomAlternateKeys = value;
			}
		}

		public MouseButtons ZoomButton
		{
			get
			{
				return this.zoomButton;
			}
			set
			{
				this.zoomButton = value;
			}
		}

		/// <summary>
		/// Negates the horizontal component of zoom drags.
		/// </summary>
		public bool InvertZoomX
		{
			get
			{
				return this.invertZoomX;
			}
			set
			{
				this.invertZoomX = value;
			}
		}

		/// <summary>
		/// Negates vertical zoom drags and also the mouse wheel delta; MouseNavigator applies it in
		/// both places.
		/// </summary>
		public bool InvertZoomY
		{
			get
			{
				return this.invertZoomY;
			}
			set
			{
				this.invertZoomY = value;
			}
		}

		public bool InvertRotateX
		{
			get
			{
				return this.invertRotateX;
			}
			set
			{
				this.invertRotateX = value;
			}
		}

		/// <summary>
		/// Zeroes the horizontal zoom component after any inversion, so only vertical motion zooms.
		/// </summary>
		public bool LockZoomX
		{
			get
			{
				return this.lockZoomX;
			}
			set
			{
				this.lockZoomX = value;
			}
		}

		/// <summary>
		/// Scales zoom drag deltas only; wheel deltas are not multiplied by it.
		/// </summary>
		public float ZoomSpeed
		{
			get
			{
				return this.zoomSpeed;
			}
			set
			{
				this.zoomSpeed = value;
			}
		}

		private Keys secondaryKeys;

		private Keys? secondaryAlternateKeys;

		private MouseButtons secondaryButton;

		private Keys panKeys;

		private Keys? panAlternateKeys;

		private MouseButtons panButton;

		private Keys rotateKeys;

		private Keys? rotateAlternateKeys;

		private MouseButtons rotateButton;

		private Keys zoomKeys;

		private Keys? zoomAlternateKeys;

		private MouseButtons zoomButton;

		private bool invertZoomX;

		private bool invertZoomY;

		private bool invertRotateX;

		private bool lockZoomX;

		/// <summary>
		/// Defaults to 1, so zoom drags pass through unscaled until it is set.
		/// </summary>
		private float zoomSpeed = 1f;
	}
}

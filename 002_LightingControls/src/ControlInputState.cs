/*
 * Reports the current modifier keys and mouse buttons from the static Control state through
 * IInputState; both setters throw NotSupportedException, so the state is read-only.
 */
using System;
using System.Windows.Forms;

namespace LightingControls
{
	public sealed class ControlInputState : IInputState
	{
		Keys IInputState.PressedKeys
		{
			get
			{
				return Control.ModifierKeys;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		MouseButtons IInputState.PressedButtons
		{
			get
			{
				return Control.MouseButtons;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
	}
}

/*
 * Holds the keyboard keys and mouse buttons recorded as pressed, both settable.
 */
using System.Windows.Forms;

namespace LightingControls
{
	public interface IInputState
	{
		Keys PressedKeys { get; set; }

		MouseButtons PressedButtons { get; set; }
	}
}

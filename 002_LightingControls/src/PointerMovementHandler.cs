using ns1;
using System.Drawing;

namespace LightingControls
{
	/// <summary>
	/// Carries the pointer location together with a movement vector.
	/// </summary>
	public delegate void PointerMovementHandler(Point mouseLocation, Vector2D movement);
}

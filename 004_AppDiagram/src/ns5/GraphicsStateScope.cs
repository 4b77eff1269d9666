using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ns5
{
	/// <summary>
	/// Saves the state of a Graphics (transform, clip, quality settings) and restores it when
	/// disposed, so drawing code can change them inside a using block.
	/// </summary>
	public sealed class GraphicsStateScope : IDisposable
	{
		private readonly Graphics graphics;

		private readonly GraphicsState state;

		public GraphicsStateScope(Graphics graphics)
		{
			this.graphics = graphics;
			state = graphics.Save();
		}

		public void Dispose()
		{
			graphics.Restore(state);
		}
	}
}

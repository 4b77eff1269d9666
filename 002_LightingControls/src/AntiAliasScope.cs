/*
 * Switches a Graphics object to anti-aliased smoothing when constructed and restores its previous
 * smoothing mode on Dispose, so a using block scopes the change.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LightingControls
{
	public sealed class AntiAliasScope : IDisposable
	{
		public AntiAliasScope(Graphics graphics)
		{
			this.graphics = graphics;
			this.previousMode = graphics.SmoothingMode;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
		}

		public void Dispose()
		{
			this.graphics.SmoothingMode = this.previousMode;
		}

		private Graphics graphics;

		private SmoothingMode previousMode;
	}
}

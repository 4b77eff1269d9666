using System.Drawing;
using System.Globalization;
using System.Resources;

namespace App.Diagram
{
	/// <summary>
	/// The cursors and texts of the canvas and its controls (002 calls it Class29).
	/// </summary>
	internal static class CursorResources
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("App.Diagram.CursorResources", typeof(CursorResources).Assembly));

		internal static CultureInfo Culture { get; set; }

		internal static Bitmap PanCursor => (Bitmap)ResourceManager.GetObject("PanCursor", Culture);

		internal static Bitmap RotateCursor => (Bitmap)ResourceManager.GetObject("RotateCursor", Culture);

		internal static Bitmap ZoomCursor => (Bitmap)ResourceManager.GetObject("ZoomCursor", Culture);
	}
}

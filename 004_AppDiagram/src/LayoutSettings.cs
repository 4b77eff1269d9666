/*
 * Holds layout and zoom tuning values as mutable public fields; the ViewerControl.LayoutSettings
 * setter invalidates the control when the instance is replaced.
 */
using ns1;

namespace App.Diagram
{
	public sealed class LayoutSettings
	{
		public float TitleFontSize = 13.5f;

		public float SubtitleFontSize = 5.5f;

		public float MinZoomStep = 0.1f;

		public float ZoomRatio = 0.8f;

		public float MaxNodeWidth = 44f;

		public int GridSpacing = 20;

		public float SelectionPadding = 0.2f;

		public float ScrollStep = 5f;

		public float ZoomLimit = 2.1f;

		public int MaxVisibleRows = 5;
	}
}

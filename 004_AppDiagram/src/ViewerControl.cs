/*
 * Base control holding the document, the controller, the settings, the tools and the view area
 * that GraphView builds on.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
	public class ViewerControl : UserControl
	{
		protected readonly DocumentController controller;

		protected DiagramModel document;

		protected LayoutSettings layoutSettings;

		protected RenderSettings renderSettings;

		protected IInputTool activeTool;

		protected IInputTool defaultTool;

		/// <summary>
		/// Set in GraphView by a Ctrl-click selection and cleared there when the referenced item is
		/// removed.
		/// </summary>
		protected IDiagramItem anchorItem;

		protected readonly List<IInputTool> renderers = new List<IInputTool>();

		protected List<TaggedValue> overlays = new List<TaggedValue>();

		protected RectF viewArea;

		protected ns1.Viewport viewport = new ns1.Viewport();

		protected ns1.Viewport inverseViewport = new ns1.Viewport();

		public LayoutSettings LayoutSettings
		{
			get
			{
				return this.layoutSettings;
			}
			set
			{
				this.layoutSettings = value;
				base.Invalidate();
			}
		}

		public RenderSettings RenderSettings
		{
			set
			{
				this.renderSettings = value;
				base.Invalidate();
			}
		}

		public ViewerControl(DocumentController controller, LayoutSettings layoutSettings, RenderSettings renderSettings)
		{
			this.controller = controller;
			this.layoutSettings = layoutSettings;
			this.renderSettings = renderSettings;
			// This starts the view area at the control's size at construction; GraphView replaces
			// it when a document is loaded.
			this.viewArea = new RectF(0f, 0f, (float)base.Width, (float)base.Height);
		}

		/// <summary>
		/// Scale is client size divided by view-area size per axis; for example, an 800x400 client
		/// over a 1000x500 view gives 0.8 on both axes. The translation is set so that
		/// viewArea.Position maps to the client origin, and the inverse is rebuilt so that client
		/// points can be mapped back to graph coordinates.
		/// </summary>
		protected void RecalculateTransforms()
		{
			Vector2 scale = Vector2.DivideComponents(new Vector2((float)base.Width, (float)base.Height), this.viewArea.Size);
			this.viewport.SetScale(scale);
			this.viewport.Translation = Vector2.Negate(this.viewport.Apply(this.viewArea.Position));
			this.inverseViewport = this.viewport.Invert();
		}
	}
}

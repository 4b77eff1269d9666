/*
 * Contract for an interactive diagram tool: it takes mouse input together with the hovered and
 * pressed items, can begin on an item or be cancelled, reports its state, and paints itself
 * through a SceneRenderer.
 */
using ns1;
using ns3;
using System.Drawing;
using System.Windows.Forms;

namespace App.Diagram
{
	public interface IInputTool
	{
		DiagramModel Model
		{
			get;
			set;
		}

		DocumentController Controller
		{
			get;
			set;
		}

		bool IsActive
		{
			get;
		}

		EndpointModel Endpoint
		{
			get;
		}

		bool IsDragging
		{
			get;
		}

		bool CanUndo
		{
			get;
		}

		bool IsReadOnly
		{
			get;
		}

		bool HandleMouse(IDiagramItem hoveredItem, IDiagramItem pressedItem, Vector2 position, MouseEventArgs e, Keys modifiers, ClickMode mode);

		void Begin(IDiagramItem item);

		void Cancel();

		/// <summary>
		/// The bounds argument is passed by ref, so an implementation can change the caller's
		/// rectangle in place.
		/// </summary>
		void UpdateBounds(ref RectF bounds, Vector2 start, Vector2 end, IDiagramItem item);

		void Paint(SceneRenderer renderer, Point location);

		bool CanApply(IDiagramItem item);
	}
}

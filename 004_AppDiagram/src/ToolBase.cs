/*
 * Supplies inert defaults for diagram input tools: HandleMouse declines every press, the event
 * handlers do nothing, CanApply accepts any item, and every flag reports false. Subclasses
 * override only what they use. Model and Controller are assigned from outside, and several derived
 * tools call Controller without a null check, so it must be set before they handle input.
 */
using System.Drawing;
using System.Windows.Forms;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
	internal class ToolBase : IInputTool
	{
		private DiagramModel model;

		private DocumentController controller;

		private EndpointModel endpoint;

		public virtual bool HandleMouse(IDiagramItem hitItem, IDiagramItem selectedItem, Vector2 position, MouseEventArgs e, Keys modifiers, ClickMode clickMode)
		{
			return false;
		}

		public virtual void Begin(IDiagramItem target)
		{
		}

		public virtual void Cancel()
		{
		}

		public virtual void UpdateBounds(ref RectF viewport, Vector2 position, Vector2 delta, IDiagramItem hitItem)
		{
		}

		public virtual void Paint(SceneRenderer renderer, Point location)
		{
		}

		public virtual bool CanApply(IDiagramItem item)
		{
			return true;
		}

		public DiagramModel Model
		{
			get
			{
				return this.model;
			}
			set
			{
				this.model = value;
			}
		}

		public DocumentController Controller
		{
			get
			{
				return this.controller;
			}
			set
			{
				this.controller = value;
			}
		}

		public virtual bool IsActive
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsDragging
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Virtual so that a subclass, as ItemDragTool does, can back Endpoint with its own field.
		/// </summary>
		public virtual EndpointModel Endpoint
		{
			get
			{
				return this.endpoint;
			}
			protected set
			{
				this.endpoint = value;
			}
		}

		public virtual bool CanUndo
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsReadOnly
		{
			get
			{
				return false;
			}
		}
	}
}

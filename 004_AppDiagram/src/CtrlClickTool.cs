/*
 * Starts the node drag of DeferredLinkTool from a Ctrl+left-click in Alternate click mode rather
 * than a normal click, and runs the activation callback first.
 */
using System;
using System.Windows.Forms;
using ns1;
using ns3;
using ns5;

namespace App.Diagram
{
	internal sealed class CtrlClickTool : DeferredLinkTool
	{
		public CtrlClickTool(Func<ConnectionItem> connectionProvider, Action onActivate) : base(connectionProvider)
		{
			this.onActivate = onActivate;
		}

		public override bool HandleMouse(IDiagramItem hitItem, IDiagramItem selectedItem, Vector2 position, MouseEventArgs e, Keys modifiers, ClickMode clickMode)
		{
			if (clickMode != ClickMode.Alternate)
			{
				return false;
			}
			// Equality, not a flag test, so Ctrl held together with Shift or Alt is rejected.
			if (modifiers != Keys.Control)
			{
				return false;
			}
			if (e.Button != MouseButtons.Left)
			{
				return false;
			}
			if (hitItem is NodeItem)
			{
				// The callback runs before the selection is read, and the node is taken from the
				// viewport's current selection rather than from hitItem.
				this.onActivate();
				this.node = (NodeItem)EventBus.Resolve<ViewportEventSource>().Selection;
				this.startPosition = this.node.Position;
				return true;
			}
			return false;
		}

		private Action onActivate;
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Diagram;
using ns1;

namespace TerrainApp.Tests.Canvas
{
	/// <summary>
	/// The main window's canvas with a document of its own, and mouse events sent to it as the
	/// window system would.
	/// </summary>
	internal sealed class Canvas
	{
		/// <summary>
		/// The layout a node type gets from its factory (005's ConnectorLayout in the program).
		/// </summary>
		private sealed class Layout : IScale
		{
			public void Arrange(IEnumerable<ConnectorModel> connectors)
			{
			}

			public Point2 Size => new Point2(120f, 80f);

			public Bounds TopRegion => new Bounds(0f, 0f, 1f, 0.66f);

			public Bounds BottomRegion => new Bounds(0f, 0.66f, 1f, 0.34f);

			public Bounds PreviewRegion => new Bounds(0.1f, 0.1f, 0.8f, 0.5f);

			public Bounds BadgeRegion => new Bounds(0.85f, 0.85f, 0.15f, 0.15f);

			public float WidthRatio => 1f;

			public bool HasRightConnectors => false;
		}

		public readonly MainForm App = TestApp.Start();

		public readonly Board Board = new Board();

		public Canvas()
		{
			App.ClientSize = new Size(800, 600);
			App.CreateControl();
			foreach (int type in new[] { 101, 102 })
			{
				if (!App.NodeFactory.Contains(type))
				{
					App.NodeFactory.Add(Diagram.DiagramTests.Entry(NodeType(type)));
				}
			}
			App.SetDocument(Board, null);
			// Its nodes are plain graph nodes, which the terrain nodes' scheduler does not compute.
			App.Scheduler.Enabled = false;
		}

		public GraphView View => App.GraphView;

		public ConfigurableLayoutCommands Controller => App.Controller;

		/// <summary>
		/// Input 1 and output 2 on the type's channel (101: 0, 102: 5), parameter input 3 on 9.
		/// </summary>
		private static NodeBase NodeType(int id)
		{
			Layout layout = new Layout();
			NodeBase type = Diagram.DiagramTests.NodeType(id, id - 101);
			type.Position = layout.Size;
			type.GInterface31_0 = layout;
			type.GClass185_0 = new ElementVisual("Type" + id, layout.TopRegion, layout.BottomRegion, layout.PreviewRegion, null, 0f, Color.White);
			type.Color_0 = Color.Orange;
			return type;
		}

		public WorldState Node(float x, float y, int type = 101)
		{
			App.AddNode(type, new Point2(x, y), null);
			return Board.Regions[Board.Regions.Count - 1];
		}

		public SlotPair Wire(WorldState from, WorldState to)
		{
			SlotPair wire = new SlotPair(new Slot(from, 2), new Slot(to, 1));
			Controller.SelectPort(wire);
			return wire;
		}

		/// <summary>
		/// The client point of a graph point.
		/// </summary>
		public Point At(Point2 point) => Field<Viewport>("viewport").TransformPoint(point).ToPoint();

		public Point At(Shape shape) => At(shape.Bounds.Center);

		public Point At(Slot slot) => At(slot.Owner.Position + Point2.Multiply(slot.Owner.Size, slot.Pin.Position));

		public T Field<T>(string name) => (T)typeof(ViewerControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(View);

		public void SetField(string name, object value) => typeof(ViewerControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(View, value);

		private void Send(string handler, MouseButtons button, Point point, int delta = 0) =>
			typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(View, new object[] { new MouseEventArgs(button, 1, point.X, point.Y, delta) });

		public void Move(Point point, MouseButtons held = MouseButtons.None) => Send("OnMouseMove", held, point);

		public void Press(Point point, MouseButtons button = MouseButtons.Left)
		{
			Move(point);
			Send("OnMouseDown", button, point);
		}

		public void Release(Point point, MouseButtons button = MouseButtons.Left) => Send("OnMouseUp", button, point);

		public void Click(Point point, MouseButtons button = MouseButtons.Left)
		{
			Press(point, button);
			Release(point, button);
		}

		/// <summary>
		/// Does the action with Ctrl held in the key state X11 reports (Mono's keyboard table).
		/// </summary>
		public void WithCtrl(Action action)
		{
			Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
			object keyboard = x11.GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			byte[] keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(keyboard);
			keys[(int)Keys.ControlKey] |= 0x80;
			try
			{
				action();
			}
			finally
			{
				keys[(int)Keys.ControlKey] &= 0x7f;
			}
		}

		/// <summary>
		/// Press, move in steps (the navigator starts a drag on its first move), release.
		/// </summary>
		public void Drag(Point from, Point to, MouseButtons button = MouseButtons.Left)
		{
			Move(from);
			Send("OnMouseDown", button, from);
			for (int step = 0; step <= 4; step++)
			{
				Move(new Point(from.X + (to.X - from.X) * step / 4, from.Y + (to.Y - from.Y) * step / 4), button);
			}
			Release(to, button);
		}

		public void Wheel(Point point, int delta) => Send("OnMouseWheel", MouseButtons.None, point, delta);

		/// <summary>
		/// Clicks the menu entry once the idle window has enabled or disabled it; false if disabled.
		/// </summary>
		public bool Menu(string menu, string entry)
		{
			Application.RaiseIdle(EventArgs.Empty);
			ToolStripMenuItem top = App.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(item => item.Text.Replace("&", "") == menu);
			ToolStripItem item = top.DropDownItems.OfType<ToolStripMenuItem>().First(entryItem => entryItem.Text.Replace("&", "") == entry);
			item.PerformClick();
			return item.Enabled;
		}

		public Bitmap Paint()
		{
			Bitmap bitmap = new Bitmap(View.Width, View.Height);
			View.DrawToBitmap(bitmap, new Rectangle(0, 0, View.Width, View.Height));
			return bitmap;
		}
	}
}

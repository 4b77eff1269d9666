using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using App.Diagram;
using Core;
using ns1;
using Xunit;

namespace TerrainApp.Tests.Canvas
{
	/// <summary>
	/// The canvas of the main window, worked with the mouse and keys.
	/// </summary>
	public class CanvasTests
	{
		private readonly Canvas canvas = new Canvas();

		private CommandExecutor Executor => ServiceLocator.Resolve<CommandExecutor>();

		[Fact]
		public void NodesAreSelectedMovedWiredDeletedAndRestoredWithTheMouseAndKeys()
		{
			WorldState a = canvas.Node(0, 0), b = canvas.Node(300, 0);
			canvas.View.ResetSelection();
			Point2 scale = canvas.Field<Viewport>("viewport").scale;
			Assert.Equal(scale.X, scale.Y, 3);
			canvas.Click(canvas.At(a));
			Assert.Same(a, canvas.Controller.Selection);
			Point from = canvas.At(a);
			canvas.Drag(from, new Point(from.X + 40, from.Y + 30));
			Assert.True(a.Position.X > 20 && a.Position.Y > 20);
			canvas.Drag(canvas.At(new Slot(a, 2)), canvas.At(new Slot(b, 1)));
			SlotPair wire = new SlotPair(new Slot(a, 2), new Slot(b, 1));
			Assert.True(wire.IsLinked());
			canvas.Click(canvas.At(b));
			Assert.True(canvas.Menu("Edit", "Delete"));
			Assert.False(canvas.Board.ContainsRegion(b) || wire.IsLinked());
			Assert.True(canvas.Menu("Edit", "Undo"));
			Assert.True(canvas.Board.ContainsRegion(b) && wire.IsLinked());
			canvas.Paint().Dispose();
		}

		/// <summary>
		/// X11 sends no move at the pressed point: a drag whose first move is long still takes the
		/// node the whole way.
		/// </summary>
		[Fact]
		public void ANodeDraggedInOneMoveGoesTheWholeWay()
		{
			WorldState a = canvas.Node(0, 0);
			canvas.View.ResetSelection();
			Point from = canvas.At(a), to = new Point(from.X + 60, from.Y);
			canvas.Press(from);
			canvas.Move(to, MouseButtons.Left);
			canvas.Release(to);
			Assert.InRange(canvas.At(a).X, to.X - 1, to.X + 1);
		}

		[Fact]
		public void ACtrlClickAddsTheNodeToTheSelectionWithoutCopyingIt()
		{
			WorldState a = canvas.Node(0, 0), b = canvas.Node(300, 0);
			canvas.View.ResetSelection();
			canvas.Click(canvas.At(a));
			canvas.WithCtrl(() => canvas.Click(canvas.At(b)));
			Assert.Equal(new Shape[] { a, b }, ((ShapeCollection)canvas.Controller.Selection).Items);
			Assert.Equal(new[] { a, b }, canvas.Board.Regions);
		}

		[Fact]
		public void AClickInAGroupsEmptyBodySelectsTheGroup()
		{
			WorldState a = canvas.Node(0, 0), b = canvas.Node(300, 0);
			ColoredShape group = new ColoredShape();
			canvas.Controller.FitGroupToItems(group, default(Point2), new Shape[] { a, b });
			group.Size += new Point2(0, 200);
			canvas.View.ResetSelection();
			canvas.Click(canvas.At(new Point2(group.Bounds.Center.X, group.Bounds.Bottom - 40)));
			Assert.Same(group, canvas.Controller.Selection);
		}

		[Fact]
		public void ADeletedNodeLeavesTheSelectionAndUndoBringsItBackUnselected()
		{
			WorldState a = canvas.Node(0, 0);
			canvas.View.ResetSelection();
			canvas.Click(canvas.At(a));
			Assert.True(canvas.Menu("Edit", "Delete"));
			Assert.Null(canvas.Controller.Selection);
			canvas.Menu("Edit", "Undo");
			Assert.False(a.IsMarked);
		}

		[Fact]
		public void TheViewIsLockedToOneNodeWhichKeepsTheLockWhenDeletedAndRestored()
		{
			WorldState a = canvas.Node(0, 0), b = canvas.Node(300, 0);
			canvas.Click(canvas.At(a));
			canvas.View.LockViewAction();
			canvas.Menu("Edit", "Delete");
			canvas.Menu("Edit", "Undo");
			Assert.True(a.IsLocked && canvas.View.UnlockPermission());
			canvas.Click(canvas.At(b));
			canvas.View.LockViewAction();
			Assert.False(a.IsLocked);
			canvas.View.UnlockViewAction();
			Assert.False(b.IsLocked || canvas.View.UnlockPermission());
		}

		[Fact]
		public void AMovedSelectionMovesTogetherAndStaysSelected()
		{
			WorldState a = canvas.Node(0, 0), b = canvas.Node(300, 0);
			canvas.View.ResetSelection();
			ShapeCollection both = new ShapeCollection(new Shape[] { a, b });
			canvas.Controller.Selection = both;
			Point from = canvas.At(a);
			canvas.Drag(from, new Point(from.X, from.Y + 50));
			Assert.Equal(a.Position.Y, b.Position.Y);
			Assert.True(a.Position.Y > 20);
			Assert.Same(both, canvas.Controller.Selection);
		}

		/// <summary>
		/// The Ctrl-drag tool is handed the press as the canvas does (the window system reports the
		/// Ctrl key, which a test cannot hold).
		/// </summary>
		[Fact]
		public void ACtrlDragDragsACopyOfTheNodeWithItsInputAndOneUndoTakesItBack()
		{
			WorldState a = canvas.Node(0, 0), b = canvas.Node(300, 0);
			canvas.Wire(a, b);
			canvas.View.ResetSelection();
			canvas.Move(canvas.At(b));
			IInputTool tool = canvas.Field<System.Collections.Generic.List<IInputTool>>("renderers")[0];
			Assert.True(tool.HandleMouse(b, b, b.Position, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), Keys.Control, ClickMode.Alternate));
			Bounds view = canvas.Field<Bounds>("viewArea");
			tool.UpdateBounds(ref view, b.Position, new Point2(0, 150), null);
			tool.Begin(null);
			WorldState copy = canvas.Board.Regions[2];
			Assert.Equal(new Point2(300, 150), copy.Position);
			Assert.Equal(new Point2(300, 0), b.Position);
			Assert.True(new SlotPair(new Slot(a, 2), new Slot(copy, 1)).IsLinked());
			Executor.Undo();
			Assert.Equal(new[] { a, b }, canvas.Board.Regions);
		}

		[Theory]
		[InlineData("node", MouseButtons.Left, "DeferredLinkTool")]
		[InlineData("both", MouseButtons.Left, "MultiMoveTool")]
		[InlineData("pin", MouseButtons.Left, "ItemDragTool")]
		[InlineData("header", MouseButtons.Left, "GroupResizeTool")]
		[InlineData("border", MouseButtons.Left, "ResizeTool")]
		[InlineData("body", MouseButtons.Left, "RubberBandSelectTool")]
		[InlineData("empty", MouseButtons.Left, "RubberBandSelectTool")]
		[InlineData("empty", MouseButtons.Middle, "PanTool")]
		public void APressGoesToTheToolForWhatIsUnderIt(string target, MouseButtons button, string tool)
		{
			WorldState a = canvas.Node(0, 0), b = canvas.Node(300, 0);
			ColoredShape group = new ColoredShape();
			canvas.Controller.FitGroupToItems(group, default(Point2), new Shape[] { a, b });
			group.Size += new Point2(0, 200);
			canvas.View.ResetSelection();
			canvas.Click(canvas.At(a));
			Point2 groupLeft = new Point2(group.Bounds.Left + 5, group.Bounds.Center.Y);
			Point2 header = group.HeaderArea.Center;
			Point2 body = new Point2(group.Bounds.Center.X, group.Bounds.Bottom - 40);
			if (target == "both")
			{
				canvas.Controller.Selection = new ShapeCollection(new Shape[] { a, b });
			}
			Point point = target == "node" || target == "both" ? canvas.At(a) : target == "pin" ? canvas.At(new Slot(a, 2))
				: target == "header" ? canvas.At(header) : target == "border" ? canvas.At(groupLeft) : target == "body" ? canvas.At(body) : new Point(5, 5);
			canvas.Press(point, button);
			Assert.Equal(tool, canvas.Field<object>("activeTool").GetType().Name);
			canvas.Release(point, button);
		}

		[Fact]
		public void AWireIsNotDrawnToAPortThatCannotTakeIt()
		{
			WorldState a = canvas.Node(0, 0), b = canvas.Node(300, 0, 102);
			canvas.View.ResetSelection();
			canvas.Drag(canvas.At(new Slot(a, 2)), canvas.At(new Slot(b, 1)));
			Assert.False(new SlotPair(new Slot(a, 2), new Slot(b, 1)).IsLinked());
		}

		[Fact]
		public void AWireEndDraggedAwayIsRemovedAndUndoPutsItBack()
		{
			WorldState a = canvas.Node(0, 0), b = canvas.Node(300, 0);
			SlotPair wire = canvas.Wire(a, b);
			canvas.View.ResetSelection();
			canvas.Drag(canvas.At(new Slot(b, 1)), canvas.At(new Point2(250, 200)));
			Assert.False(wire.IsLinked());
			Executor.Undo();
			Assert.True(wire.IsLinked());
		}

		[Fact]
		public void ANodeDroppedOnAWireItCanFeedIsSplicedIn()
		{
			WorldState a = canvas.Node(0, 0), c = canvas.Node(400, 0), d = canvas.Node(200, 250);
			SlotPair wire = canvas.Wire(a, c);
			canvas.View.ResetSelection();
			canvas.Click(canvas.At(d));
			Point drop = canvas.At(new Point2(260, 40));
			Cursor.Position = canvas.View.PointToScreen(drop);
			canvas.Drag(canvas.At(d), drop);
			Assert.False(wire.IsLinked());
			Assert.True(new SlotPair(new Slot(a, 2), new Slot(d, 1)).IsLinked() && new SlotPair(new Slot(d, 2), new Slot(c, 1)).IsLinked());
		}

		[Fact]
		public void AnAutoScrollStepKeepsTheSelectionBandWhereThePointerIs()
		{
			WorldState a = canvas.Node(0, 0), b = canvas.Node(300, 0);
			canvas.View.ResetSelection();
			Point start = canvas.At(new Point2(-30, -30));
			canvas.Press(start);
			canvas.Move(new Point(start.X + 10, start.Y + 10), MouseButtons.Left);
			Point end = canvas.At(new Point2(200, 100));
			canvas.Move(end, MouseButtons.Left);
			typeof(DiagramCanvas).GetMethod("OnAutoScrollTick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(canvas.View, new object[] { null, EventArgs.Empty, 0.03f });
			Assert.Same(a, canvas.Controller.Selection);
			canvas.Release(end);
		}

		[Theory]
		[InlineData(50f, 120, 50f)]
		[InlineData(50f, -120, 57.5f)]
		[InlineData(20000f, -120, 20000f)]
		[InlineData(20000f, 120, 17000f)]
		public void TheWheelZoomsNoFurtherThanTheViewLimits(float height, int wheel, float expected)
		{
			canvas.SetField("viewArea", new Bounds(0, 0, height, height));
			typeof(ViewerControl).GetMethod("RecalculateTransforms", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(canvas.View, null);
			canvas.Wheel(new Point(100, 100), wheel);
			Assert.Equal(expected, canvas.Field<Bounds>("viewArea").Height, 2);
		}

		private sealed class Messages : IMessageBoxService
		{
			public int Shown;

			public DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
			{
				Shown++;
				return DialogResult.OK;
			}
		}

		[Theory]
		[InlineData("Ridge", true, "")]
		[InlineData("Valley", false, "Valley")]
		public void TheRenameDialogRefusesANameAnotherNodeHas(string name, bool refused, string result)
		{
			WorldState a = canvas.Node(0, 0), b = canvas.Node(300, 0);
			canvas.Controller.SetNodeText(a, "Ridge", "");
			Messages messages = new Messages();
			ServiceLocator.Register<IMessageBoxService>(messages);
			try
			{
				NodeCommentsForm form = new NodeCommentsForm(canvas.Controller, b, NodeCommentsForm.NodeCommentsFocus.Name);
				((TextBox)typeof(NodeCommentsForm).GetField("TextBoxName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Text = name;
				form.DialogResult = DialogResult.OK;
				FormClosingEventArgs closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
				typeof(NodeCommentsForm).GetMethod("NodeCommentsForm_FormClosing", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, closing });
				Assert.Equal(refused, closing.Cancel);
				Assert.Equal(refused ? 1 : 0, messages.Shown);
				Assert.Equal(result, b.Label);
			}
			finally
			{
				ServiceLocator.Register<IMessageBoxService>(new MessageBoxService());
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LightingControls;
using ns1;
using Xunit;

namespace TerrainApp.Tests.Controls
{
	public class NavigationTests
	{
		private sealed class InputState : IInputState
		{
			public Keys PressedKeys { get; set; }

			public MouseButtons PressedButtons { get; set; }
		}

		private readonly InputState input = new InputState();

		private readonly Panel view = new Panel { Size = new Size(200, 200) };

		private readonly List<string> raised = new List<string>();

		private MouseNavigator CreateNavigator()
		{
			TestApp.Start();
			view.CreateControl();
			MouseNavigationBindings bindings = new MouseNavigationBindings(Keys.None, MouseButtons.Middle, Keys.Alt, MouseButtons.Left, Keys.Alt, MouseButtons.Right);
			MouseNavigator navigator = new MouseNavigator(input, bindings);
			navigator.Panning += (p, d) => raised.Add("pan " + d);
			navigator.Rotating += (p, d) => raised.Add("rotate " + d);
			navigator.Zooming += (p, d) => raised.Add("zoom " + d);
			navigator.SecondaryDragging += (p, d) => raised.Add("secondary " + d);
			return navigator;
		}

		private static MouseEventArgs Mouse(MouseButtons button, int x, int y) => new MouseEventArgs(button, 1, x, y, 0);

		[Fact]
		public void EachBindingStartsItsOwnGesture()
		{
			MouseNavigator navigator = CreateNavigator();
			Assert.True(navigator.CanStartPan(Mouse(MouseButtons.Middle, 0, 0)));
			Assert.False(navigator.CanStartRotate(Mouse(MouseButtons.Left, 0, 0)));
			input.PressedKeys = Keys.Shift;
			Assert.True(navigator.CanStartSecondary(Mouse(MouseButtons.Left, 0, 0)));
			Assert.False(navigator.CanStartPan(Mouse(MouseButtons.Middle, 0, 0)));
			input.PressedKeys = Keys.Alt;
			Assert.True(navigator.CanStartRotate(Mouse(MouseButtons.Left, 0, 0)));
			Assert.True(navigator.CanStartZoom(Mouse(MouseButtons.Right, 0, 0)));
			Assert.False(navigator.IsPlainClick(Mouse(MouseButtons.Left, 0, 0), MouseButtons.Left));
			input.PressedKeys = Keys.None;
			Assert.True(navigator.IsPlainClick(Mouse(MouseButtons.Left, 0, 0), MouseButtons.Left));
		}

		[Fact]
		public void PanDragReportsEachMovementAndEndsOnRelease()
		{
			MouseNavigator navigator = CreateNavigator();
			navigator.OnMouseDown(view, Mouse(MouseButtons.Middle, 10, 10));
			navigator.OnMouseMove(view, Mouse(MouseButtons.Middle, 10, 10));
			navigator.OnMouseMove(view, Mouse(MouseButtons.Middle, 15, 12));
			navigator.OnMouseUp(view, Mouse(MouseButtons.Middle, 20, 12));
			navigator.OnMouseMove(view, Mouse(MouseButtons.None, 30, 30));
			Assert.Equal(new[] { "pan (5, 2)", "pan (5, 0)" }, raised);
			Assert.True(navigator.HasMoved);
		}

		[Fact]
		public void AZoomEndedByLettingGoOfItsKeyShowsTheCursorAgain()
		{
			MouseNavigator navigator = CreateNavigator();
			input.PressedKeys = Keys.Alt;
			navigator.OnMouseMove(view, Mouse(MouseButtons.Right, 10, 10));
			navigator.OnMouseMove(view, Mouse(MouseButtons.Right, 10, 14));
			input.PressedKeys = Keys.None;
			navigator.OnMouseMove(view, Mouse(MouseButtons.Right, 10, 10));
			navigator.OnMouseMove(view, Mouse(MouseButtons.Right, 10, 18));
			navigator.OnMouseMove(view, Mouse(MouseButtons.Right, 10, 10));
			navigator.OnMouseMove(view, Mouse(MouseButtons.Right, 30, 30));
			Assert.False(navigator.IsCursorHidden);
		}

		[Fact]
		public void ZoomDragScalesTheMovementBySpeed()
		{
			MouseNavigator navigator = CreateNavigator();
			input.PressedKeys = Keys.Alt;
			navigator.OnMouseMove(view, Mouse(MouseButtons.Right, 10, 10));
			navigator.OnMouseMove(view, Mouse(MouseButtons.Right, 10, 14));
			navigator.OnMouseUp(view, Mouse(MouseButtons.Right, 10, 10));
			Assert.Equal("zoom (0, 4)", raised[0]);
		}

		[Fact]
		public void ReleasedDragCoastsWithInertiaAndStops()
		{
			MouseNavigator navigator = CreateNavigator();
			navigator.InertiaMode = ChoiceKind.Alternate;
			navigator.OnMouseMove(view, Mouse(MouseButtons.Middle, 0, 0));
			navigator.OnMouseMove(view, Mouse(MouseButtons.Middle, 40, 0));
			navigator.OnMouseUp(view, Mouse(MouseButtons.Middle, 80, 0));
			int afterRelease = raised.Count;
			DateTime end = DateTime.Now.AddSeconds(2);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
			}
			Assert.True(raised.Count > afterRelease);
			int afterCoast = raised.Count;
			end = DateTime.Now.AddMilliseconds(200);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
			}
			Assert.Equal(afterCoast, raised.Count);
		}

		[Fact]
		public void WheelGivesZoomDeltaInY()
		{
			MouseNavigator navigator = CreateNavigator();
			Point2 delta = default(Point2);
			navigator.WheelScrolled += (p, d) => delta = d;
			navigator.OnMouseWheel(view, new MouseEventArgs(MouseButtons.None, 0, 5, 5, 120));
			Assert.Equal(120f, delta.Y);
		}
	}
}

/*
 * Animates a view rectangle toward a target on a 16 ms WinForms timer, passing each interpolated
 * frame to onUpdate and calling onFinished once progress reaches 1. The duration is fixed at
 * construction as the larger of a move time, from the cube root of the center distance, and a zoom
 * time, from the square root of the log of the width ratio. Each tick eases elapsed time with
 * smoothstep, moves the center linearly and scales width and height geometrically.
 */
using ns1;
using System;
using System.Windows.Forms;

namespace App.Diagram
{
    internal sealed class ViewportAnimator
	{
		private const float DistanceDivisor = 10f;

		private const float ZoomDivisor = 1.5f;

		private readonly RectF from;

		private readonly RectF to;

		private readonly DateTime startTime;

		private readonly TimeSpan duration;

		private readonly Action<RectF> onUpdate;

		private readonly Action onFinished;

		private readonly Timer timer;

		public ViewportAnimator(RectF from, RectF to, Action<RectF> onUpdate, Action onFinished)
		{
			this.from = from;
			this.to = to;
			startTime = DateTime.Now;
			duration = ComputeDuration();
			this.onUpdate = onUpdate;
			this.onFinished = onFinished;
			timer = new Timer
			{
				Enabled = true,
				Interval = 16
			};
			timer.Tick += timer_Tick;
		}

		/// <summary>
		/// True jumps to the final frame and runs onFinished; false only stops the timer, so
		/// onFinished is never called.
		/// </summary>
		public void SetRunning(bool complete = true)
		{
			if (complete)
			{
				ApplyProgress(1f);
			}
			else
			{
				timer.Stop();
			}
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			float fraction = ComputeProgress();
			ApplyProgress(fraction);
		}

		private void ApplyProgress(float progress)
		{
			Vector2 center = Vector2.Add(from.Center, Vector2.Multiply(Vector2.Subtract(to.Center, from.Center), progress));
			// Geometric interpolation: from a width of 100 to 400, progress 0.5 gives 200, so each
			// equal step in time zooms by the same factor.
			float width = from.Width * (float)Math.Pow(to.Width / from.Width, progress);
			float height = from.Height * (float)Math.Pow(to.Height / from.Height, progress);
			Vector2 size = new Vector2(width, height);
			RectF frame = new RectF(Vector2.Subtract(center, Vector2.Divide(size, 2f)), size);
			onUpdate(frame);
			// The exact comparison works because linear progress is clamped to 1, and smoothstep
			// gives 1 * 1 * (3 - 2) = 1.
			if (progress == 1f)
			{
				timer.Stop();
				onFinished();
			}
		}

		private TimeSpan ComputeDuration()
		{
			float distance = Vector2.Distance(from.Center, to.Center);
			// Example: a distance of 1000 gives 10 / 10 = 1 s; a width ratio of 4 gives sqrt(ln 4)
			// / 1.5 ≈ 0.78 s, so the duration is 1 s.
			float moveTime = (float)Math.Pow(distance, 0.3333333432674408) / DistanceDivisor;
			float zoomRatio = to.Width / from.Width;
			if (zoomRatio < 1f)
			{
				zoomRatio = 1f / zoomRatio;
			}
			float zoomTime = (float)Math.Sqrt(Math.Log(zoomRatio)) / ZoomDivisor;
			return TimeSpan.FromSeconds(Math.Max(moveTime, zoomTime));
		}

		private float ComputeProgress()
		{
			float linear = (float)((DateTime.Now - startTime).TotalSeconds / duration.TotalSeconds);
			linear = Math.Min(linear, 1f);
			float eased = linear * linear * (3f - 2f * linear);
			return eased;
		}
	}
}

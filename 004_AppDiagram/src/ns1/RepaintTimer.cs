using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ns1
{
	public delegate void TimerTickHandler(object sender, EventArgs e, float elapsed);

	/// <summary>
	/// A WinForms timer for repaints and animations; each tick passes the seconds elapsed since
	/// the previous one.
	/// </summary>
	public class RepaintTimer : IDisposable
	{
		private readonly Timer timer = new Timer();

		private readonly Stopwatch stopwatch = new Stopwatch();

		public event TimerTickHandler Elapsed;

		public event TimerTickHandler Event_0
		{
			add => Elapsed += value;
			remove => Elapsed -= value;
		}

		public RepaintTimer(int intervalMilliseconds)
		{
			timer.Interval = intervalMilliseconds;
			timer.Tick += OnTick;
		}

		/// <summary>
		/// Setting it starts or stops the timer.
		/// </summary>
		public bool IsRunning
		{
			get => timer.Enabled;
			set
			{
				if (value)
				{
					StartTimer();
				}
				else
				{
					Stop();
				}
			}
		}

		public void StartTimer()
		{
			if (!timer.Enabled)
			{
				stopwatch.Restart();
				timer.Start();
			}
		}

		/// <summary>
		/// Starts the interval anew, so a tick comes one interval after the last call.
		/// </summary>
		public void Restart()
		{
			Stop();
			StartTimer();
		}

		public void Stop()
		{
			timer.Stop();
			stopwatch.Stop();
		}

		public void Dispose()
		{
			timer.Dispose();
		}

		private void OnTick(object sender, EventArgs e)
		{
			float elapsed = (float)stopwatch.Elapsed.TotalSeconds;
			stopwatch.Restart();
			Elapsed?.Invoke(this, e, elapsed);
		}
	}
}

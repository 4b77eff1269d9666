/*
 * Keeps each TrackBar paired with a NumericUpDown, converting between track positions and values
 * through the pair's ValueScale. When either control changes, the other is rewritten. The shared
 * updating flag makes the ValueChanged events caused by those writes return early. Optional links
 * between two pairs keep the second value at least Gap above the first, by moving whichever
 * control can still move. After each outside change, the caller's handler runs once. Dispose
 * detaches from every bound control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LightingControls
{
	public sealed class ValueSynchronizer : IDisposable
	{
		/// <summary>
		/// Constraint between two bindings: First's value plus Gap must not exceed Second's value.
		/// The float gap is converted to decimal once, in the constructor.
		/// </summary>
		private sealed class SyncLink
		{
			public SyncBinding First { get; private set; }
			public SyncBinding Second { get; private set; }
			public decimal Gap { get; private set; }

			public SyncLink(SyncBinding first, SyncBinding second, float gap)
			{
				First = first;
				Second = second;
				Gap = (decimal) gap;
			}
		}

		/// <summary>
		/// One track bar and up/down pair plus the scale used to map between them; fixed after
		/// construction.
		/// </summary>
		public sealed class SyncBinding
		{
			private TrackBar trackBar;
			private NumericUpDown numericUpDown;
			private ValueScale scale;

			public TrackBar TrackBar
			{
				get { return trackBar; }
				private set { trackBar = value; }
			}

			public NumericUpDown NumericUpDown
			{
				get { return numericUpDown; }
				private set { numericUpDown = value; }
			}

			public ValueScale Scale
			{
				get { return scale; }
				private set { scale = value; }
			}

			public SyncBinding(TrackBar trackBar, NumericUpDown numericUpDown, ValueScale scale = ValueScale.Linear)
			{
				TrackBar = trackBar;
				NumericUpDown = numericUpDown;
				Scale = scale;
			}
		}

		private readonly EventHandler valueChanged;

		/// <summary>
		/// Set while this class writes to controls, so the ValueChanged events it triggers are
		/// ignored instead of recursing.
		/// </summary>
		private bool updating;

		private readonly List<SyncBinding> bindings = new List<SyncBinding>();
		private readonly List<SyncLink> links = new List<SyncLink>();

		public ValueSynchronizer(EventHandler valueChanged, TrackBar trackBar, NumericUpDown numericUpDown, ValueScale scale = ValueScale.Linear)
		{
			this.valueChanged = valueChanged;
			bindings.Add(new SyncBinding(trackBar, numericUpDown, scale));
			trackBar.ValueChanged += OnValueChanged;
			numericUpDown.ValueChanged += OnValueChanged;
		}

		public ValueSynchronizer(EventHandler valueChanged, List<SyncBinding> bindingList)
		{
			this.valueChanged = valueChanged;
			bindings.AddRange(bindingList);
			foreach (SyncBinding binding in bindingList)
			{
				binding.TrackBar.ValueChanged += OnValueChanged;
				binding.NumericUpDown.ValueChanged += OnValueChanged;
			}
		}

		/// <summary>
		/// Only removes the handlers; bindings and links stay in the lists.
		/// </summary>
		public void Dispose()
		{
			foreach (SyncBinding binding in bindings)
			{
				binding.TrackBar.ValueChanged -= OnValueChanged;
				binding.NumericUpDown.ValueChanged -= OnValueChanged;
			}
		}

		/// <summary>
		/// Enumerable.First throws InvalidOperationException if either track bar is not in a
		/// binding.
		/// </summary>
		public void AddLink(TrackBar first, TrackBar second, float gap)
		{
			SyncBinding firstBinding = bindings.First((SyncBinding binding) => binding.TrackBar == first);
			SyncBinding secondBinding = bindings.First((SyncBinding binding) => binding.TrackBar == second);
			links.Add(new SyncLink(firstBinding, secondBinding, gap));
		}

		/// <summary>
		/// Repositions the track bar from the up/down value and enforces its link, all under
		/// updating. The caller's handler is not invoked. The track bar must be bound, because Find
		/// returns null otherwise.
		/// </summary>
		public void RefreshTrackBar(TrackBar trackBar)
		{
			SyncBinding binding = bindings.Find((SyncBinding candidate) => candidate.TrackBar == trackBar);
			updating = true;
			binding.TrackBar.Value = ValueToTrackBar(binding.NumericUpDown.Value, binding);
			EnforceLink(binding);
			updating = false;
		}

		/// <summary>
		/// Bounds change with events suppressed; the track bar is then re-derived from the possibly
		/// adjusted up/down value.
		/// </summary>
		public void SetRange(TrackBar trackBar, decimal minimum, decimal maximum)
		{
			SyncBinding binding = bindings.Find((SyncBinding candidate) => candidate.TrackBar == trackBar);
			SetBounds(binding, minimum, maximum);
			RefreshTrackBar(trackBar);
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			if (updating)
			{
				return;
			}
			updating = true;
			// The sender is checked as a track bar first, then as an up/down. Each match copies
			// its mapped value to the partner and enforces the link.
			SyncBinding binding = bindings.Find((SyncBinding candidate) => candidate.TrackBar == sender);
			if (binding != null)
			{
				binding.NumericUpDown.Value = TrackBarToValue(binding.TrackBar.Value, binding);
				EnforceLink(binding);
			}
			binding = bindings.Find((SyncBinding candidate) => candidate.NumericUpDown == sender);
			if (binding != null)
			{
				binding.TrackBar.Value = ValueToTrackBar(binding.NumericUpDown.Value, binding);
				EnforceLink(binding);
			}
			updating = false;
			// Runs after updating is cleared and only for changes not made by this class, passing
			// the original sender.
			valueChanged(sender, e);
		}

		private void EnforceLink(SyncBinding binding)
		{
			// Only the first link that involves the binding is enforced.
			SyncLink link = links.Find((SyncLink candidate) => candidate.First == binding || candidate.Second == binding);
			if (link == null)
			{
				return;
			}
			if (binding == link.First)
			{
				EnforceFromFirst(link);
				return;
			}
			EnforceFromSecond(link);
		}

		/// <summary>
		/// Called when First changed. With gap 10, First at 95 and Second at 100 (max 100): 105
		/// exceeds the maximum, so First drops to 90 and Second stays at 100. If Second is
		/// disabled, First is pulled back instead. Otherwise Second is pushed up to First + gap.
		/// </summary>
		private void EnforceFromFirst(SyncLink link)
		{
			SyncBinding first = link.First;
			SyncBinding second = link.Second;
			decimal gap = link.Gap;
			if (first.NumericUpDown.Value + gap <= second.NumericUpDown.Value)
			{
				return;
			}
			if (!second.NumericUpDown.Enabled)
			{
				SetValue(first, second.NumericUpDown.Value - gap);
			}
			else if (first.NumericUpDown.Value + gap <= second.NumericUpDown.Maximum)
			{
				SetValue(second, first.NumericUpDown.Value + gap);
			}
			else
			{
				SetValue(first, second.NumericUpDown.Maximum - gap);
				SetValue(second, second.NumericUpDown.Maximum);
			}
		}

		/// <summary>
		/// Mirror case when Second changed. With gap 10, Second at 5 and First's minimum 0: 5 − 10
		/// &lt; 0, so Second rises to 10 and First drops to 0. A disabled First makes Second move
		/// back instead.
		/// </summary>
		private void EnforceFromSecond(SyncLink link)
		{
			SyncBinding first = link.First;
			SyncBinding second = link.Second;
			decimal gap = link.Gap;
			if (second.NumericUpDown.Value - gap >= first.NumericUpDown.Value)
			{
				return;
			}
			if (!first.NumericUpDown.Enabled)
			{
				SetValue(second, first.NumericUpDown.Value + gap);
			}
			else if (second.NumericUpDown.Value - gap >= first.NumericUpDown.Minimum)
			{
				SetValue(first, second.NumericUpDown.Value - gap);
			}
			else
			{
				SetValue(second, first.NumericUpDown.Minimum + gap);
				SetValue(first, first.NumericUpDown.Minimum);
			}
		}

		/// <summary>
		/// Writes both controls directly; callers hold updating, so the resulting events are
		/// ignored.
		/// </summary>
		private void SetValue(SyncBinding binding, decimal value)
		{
			binding.NumericUpDown.Value = value;
			binding.TrackBar.Value = ValueToTrackBar(value, binding);
		}

		/// <summary>
		/// Does not move the track bar; SetRange follows it with RefreshTrackBar.
		/// </summary>
		public void SetBounds(SyncBinding binding, decimal minimum, decimal maximum)
		{
			updating = true;
			binding.NumericUpDown.Minimum = minimum;
			binding.NumericUpDown.Maximum = maximum;
			updating = false;
		}

		/// <summary>
		/// Logarithmic uses MapExponential, which inverts MapLogarithmic. Any other non-linear
		/// scale uses MapPowerOfTen, which inverts MapLog10. The result is rounded to the up/down's
		/// decimal places.
		/// </summary>
		private decimal TrackBarToValue(int position, SyncBinding binding)
		{
			TrackBar trackBar = binding.TrackBar;
			NumericUpDown numericUpDown = binding.NumericUpDown;
			decimal value;
			switch (binding.Scale)
			{
				case ValueScale.Linear:
					value = MapLinear(position, trackBar.Minimum, trackBar.Maximum, numericUpDown.Minimum, numericUpDown.Maximum);
					break;
				case ValueScale.Logarithmic:
					value = MapExponential(position, trackBar.Minimum, trackBar.Maximum, numericUpDown.Minimum, numericUpDown.Maximum);
					break;
				default:
					value = MapPowerOfTen(position, trackBar.Minimum, trackBar.Maximum, numericUpDown.Minimum, numericUpDown.Maximum);
					break;
			}
			value = Math.Round(value, numericUpDown.DecimalPlaces);
			return value;
		}

		private int ValueToTrackBar(decimal value, SyncBinding binding)
		{
			TrackBar trackBar = binding.TrackBar;
			NumericUpDown numericUpDown = binding.NumericUpDown;
			decimal position;
			switch (binding.Scale)
			{
				case ValueScale.Linear:
					position = MapLinear(value, numericUpDown.Minimum, numericUpDown.Maximum, trackBar.Minimum, trackBar.Maximum);
					break;
				case ValueScale.Logarithmic:
					position = MapLogarithmic(value, numericUpDown.Minimum, numericUpDown.Maximum, trackBar.Minimum, trackBar.Maximum);
					break;
				default:
					position = MapLog10(value, numericUpDown.Minimum, numericUpDown.Maximum, trackBar.Minimum, trackBar.Maximum);
					break;
			}
			// The cast truncates toward zero.
			return (int) position;
		}

		/// <summary>
		/// Linear map clamped to the target range: 50 in 0–100 maps to 5 in 0–10. Equal source
		/// bounds cause a decimal divide-by-zero.
		/// </summary>
		private static decimal MapLinear(decimal value, decimal sourceMin, decimal sourceMax, decimal targetMin, decimal targetMax)
		{
			decimal factor = (targetMax - targetMin) / (sourceMax - sourceMin);
			decimal result = (value - sourceMin) * factor + targetMin;
			result = Math.Max(result, targetMin);
			result = Math.Min(result, targetMax);
			return result;
		}

		/// <summary>
		/// Fraction is ln(value / min) / ln(max / min). For 1–100, a value of 10 gives 0.5, the
		/// midpoint of the track. Requires a non-zero sourceMin. The result is clamped.
		/// </summary>
		private static decimal MapLogarithmic(decimal value, decimal sourceMin, decimal sourceMax, decimal targetMin, decimal targetMax)
		{
			decimal range = sourceMax / sourceMin;
			decimal ratio = value / sourceMin;
			decimal fraction = (decimal) (Math.Log((double) ratio) / Math.Log((double) range));
			decimal result = targetMin + fraction * (targetMax - targetMin);
			result = Math.Max(result, targetMin);
			result = Math.Min(result, targetMax);
			return result;
		}

		/// <summary>
		/// Inverse of MapLogarithmic: min × (max / min)^fraction. Position 50 on a 0–100 track with
		/// values 1–100 gives 10. The result is not clamped.
		/// </summary>
		private static decimal MapExponential(decimal value, decimal sourceMin, decimal sourceMax, decimal targetMin, decimal targetMax)
		{
			decimal fraction = (value - sourceMin) / (sourceMax - sourceMin);
			decimal range = targetMax / targetMin;
			decimal result = targetMin * (decimal) Math.Pow((double) range, (double) fraction);
			return result;
		}

		private static decimal MapPowerOfTen(decimal value, decimal sourceMin, decimal sourceMax, decimal targetMin, decimal targetMax)
		{
			decimal fraction = (value - sourceMin) / (sourceMax - sourceMin);
			// (10^f − 1) / 9 is 0 at f = 0 and 1 at f = 1; at f = 0.5 it is about 0.24.
			decimal scaled = ((decimal) Math.Pow(10.0, (double) fraction) - Decimal.One) / 9;
			decimal result = scaled * (targetMax - targetMin) + targetMin;
			return result;
		}

		private static decimal MapLog10(decimal value, decimal sourceMin, decimal sourceMax, decimal targetMin, decimal targetMax)
		{
			decimal fraction = (value - sourceMin) / (sourceMax - sourceMin);
			// Inverse of MapPowerOfTen: a fraction of about 0.24 gives log10(3.16) ≈ 0.5. The
			// result is not clamped.
			decimal scaled = (decimal) Math.Log10((double) fraction * 9.0 + 1.0);
			decimal result = scaled * (targetMax - targetMin) + targetMin;
			return result;
		}
	}
}

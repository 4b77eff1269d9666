/*
 * Gives the up/down control a step size that grows as its value rises: whenever the value changes,
 * Increment becomes BaseIncrement times a power of two.
 */
using System;
using System.Windows.Forms;

namespace LightingControls
{
	public sealed class AdaptiveNumericUpDown : NumericUpDown
	{
		private decimal thresholdFactor = new decimal(8);

		private decimal baseIncrement = Decimal.One;

		public decimal ThresholdFactor
		{
			get
			{
				return thresholdFactor;
			}
			set
			{
				thresholdFactor = value;
			}
		}

		public decimal BaseIncrement
		{
			get
			{
				return baseIncrement;
			}
			set
			{
				baseIncrement = value;
			}
		}

		public AdaptiveNumericUpDown()
		{
			ValueChanged += AdaptiveNumericUpDown_ValueChanged;
		}

		private void AdaptiveNumericUpDown_ValueChanged(object sender, EventArgs e)
		{
			decimal multiplier = Decimal.One;
			// Doubles the multiplier while the value is at least twice ThresholdFactor times it.
			// With ThresholdFactor 8 and Value 40, the multiplier goes 1, 2, 4 (40 < 64), so
			// Increment becomes BaseIncrement × 4. Any value below 16 keeps a multiplier of 1.
			while (Value >= ThresholdFactor * multiplier * new decimal(2))
			{
				multiplier *= new decimal(2);
			}
			Increment = BaseIncrement * multiplier;
		}
	}
}

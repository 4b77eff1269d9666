/*
 * Holds a linear map, value * Scale + Offset, together with the values that define its range.
 * SetRange maps min to 0 and max to 1. SetRangeBounds takes its scale from separate bounds but
 * keeps min and max as Values.
 */
namespace TerrainNodes
{
	internal sealed class LinearMapping
	{
		public LinearMapping()
		{
		}

		public void SetRange(float min, float max)
		{
			this.Scale = 1f / (max - min);
			this.Offset = -min * this.Scale;
			this.Values = new float[] { min, max };
		}

		public void SetRangeBounds(float min, float max, float lowerBound, float upperBound)
		{
			this.Scale = 1f / (upperBound - lowerBound);
			this.Offset = -lowerBound * this.Scale;
			this.Values = new float[] { min, max };
		}

		/// <summary>
		/// Scale maps min..max onto sample indices 0..count-1, and samples given in 0..1 are
		/// stretched into min..max. For example, min 10, max 20 and samples [0, 0.5, 1] give Scale
		/// 0.2, Offset -2 and Values [10, 15, 20], so 15 maps to index 1.
		/// </summary>
		public void SetSamples(float min, float max, float[] samples)
		{
			int count = samples.Length;
			this.Scale = (count - 1) / (max - min);
			this.Offset = -min * this.Scale;
			this.Values = new float[count];
			for (int i = 0; i < count; i++)
			{
				this.Values[i] = samples[i] * (max - min) + min;
			}
		}

		public float Scale
		{
			get;
			private set;
		}

		public float Offset
		{
			get;
			private set;
		}

		public float[] Values { get; private set; }
	}
}

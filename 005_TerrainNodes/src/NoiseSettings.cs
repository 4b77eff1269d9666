/*
 * Adds an on/off flag to the inherited noise parameters, shown under the UseSmoothNoise name; the
 * constructor sets the inherited values and turns the flag on.
 */
using Core;

namespace TerrainNodes
{
	public sealed class NoiseSettings : OctaveNoise, IBatchInfo, ICopyable, IGraphNode, IToggleable
	{
		private bool isEnabled;

		public NoiseSettings()
		{
			this.X = 0.01f;
			this.Y = 100f;
			this.Z = 0.5f;
			this.Index = 8;
			this.Red = 0f;
			this.Green = 0f;
			this.Blue = 0f;
			this.Seed = 0U;
			this.IsEnabled = true;
		}

		public NoiseSettings(NoiseSettings other)
		{
			this.CopyFrom(other);
		}

		[ConnectorName("use_smooth_noise")]
		[DisplayName("UseSmoothNoise")]
		[DefaultValue(false)]
		public bool IsEnabled
		{
			get
			{
				return this.isEnabled;
			}
			set
			{
				this.isEnabled = value;
			}
		}
	}
}

/*
 * Holds a slope mode and a minimum and maximum slope, with no grid size since it derives from
 * ParameterBase. The maximum starts as AngleConverter.DegreesToRadians(45f), so slopes are kept in
 * the unit that conversion returns.
 */
using Core;

namespace TerrainNodes
{
	public sealed class SlopeRangeModifier : ParameterBase, IBatchInfo, ICopyable, IGraphNode
	{
		private SlopeRangeModifier.SlopeMode mode;

		private float minSlope;

		private float maxSlope;

		public SlopeRangeModifier()
		{
			// Defaults to Secondary, whereas HeightRangeModifier defaults to Primary.
			this.Mode = SlopeRangeModifier.SlopeMode.Secondary;
			this.MinSlope = 0f;
			this.MaxSlope = AngleConverter.DegreesToRadians(45f);
		}

		public SlopeRangeModifier(SlopeRangeModifier other)
		{
			this.CopyFrom(other);
		}

		[DisplayName("Mode")]
		public SlopeRangeModifier.SlopeMode Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				this.mode = value;
			}
		}

		[DisplayName("MinSlope")]
		[ConnectorName("minimum_slope")]
		public float MinSlope
		{
			get
			{
				return this.minSlope;
			}
			set
			{
				this.minSlope = value;
			}
		}

		[DisplayName("MaxSlope")]
		[ConnectorName("maximum_slope")]
		public float MaxSlope
		{
			get
			{
				return this.maxSlope;
			}
			set
			{
				this.maxSlope = value;
			}
		}

		public enum SlopeMode
		{
			Primary,
			Secondary
		}
	}
}

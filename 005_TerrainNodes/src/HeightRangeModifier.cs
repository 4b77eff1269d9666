/*
 * Holds a height range mode, an automatic-range flag and a minimum and maximum height; it derives
 * from ParameterBase, so it has no grid size. Defaults are Primary mode, automatic range on, and a
 * range of 0 to 100.
 */
using Core;

namespace TerrainNodes
{
	public sealed class HeightRangeModifier : ParameterBase, IBatchInfo, ICopyable, IGraphNode
	{
		private HeightRangeModifier.HeightRangeMode mode;

		private bool automaticRange;

		private float minHeight;

		private float maxHeight;

		public HeightRangeModifier()
		{
			this.Mode = HeightRangeModifier.HeightRangeMode.Primary;
			this.AutomaticRange = true;
			this.MinHeight = 0f;
			this.MaxHeight = 100f;
		}

		public HeightRangeModifier(HeightRangeModifier other)
		{
			this.CopyFrom(other);
		}

		/// <summary>
		/// Mode has a display name but, unlike the three other properties, no connector name.
		/// </summary>
		[DisplayName("Mode")]
		public HeightRangeModifier.HeightRangeMode Mode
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

		[ConnectorName("automatic_range")]
		[DisplayName("AutomaticRange")]
		public bool AutomaticRange
		{
			get
			{
				return this.automaticRange;
			}
			set
			{
				this.automaticRange = value;
			}
		}

		[DisplayName("MinHeight")]
		[ConnectorName("minimum_height")]
		public float MinHeight
		{
			get
			{
				return this.minHeight;
			}
			set
			{
				this.minHeight = value;
			}
		}

		[DisplayName("MaxHeight")]
		[ConnectorName("maximum_height")]
		public float MaxHeight
		{
			get
			{
				return this.maxHeight;
			}
			set
			{
				this.maxHeight = value;
			}
		}

		/// <summary>
		/// Members take the default numbering, so Primary is 0 and Secondary is 1.
		/// </summary>
		public enum HeightRangeMode
		{
			Primary,
			Secondary
		}
	}
}

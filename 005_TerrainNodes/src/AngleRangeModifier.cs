/*
 * Holds the parameters of a grid node made of the inherited grid size plus a height range, a half
 * angle and an edition type. Both constructors run the base defaults first, and the copy
 * constructor then hands the source to CopyFrom.
 */
using Core;

namespace TerrainNodes
{
	public sealed class AngleRangeModifier : GridModifierBase, IBatchInfo, ICopyable, IGraphNode
	{
		private float minHeight;

		private float maxHeight;

		private float halfAngle;

		private AngleEdition editionType;

		public AngleRangeModifier()
		{
			this.Weight = 0f;
			this.MaxHeight = 0f;
			// 1.5707964f is the float closest to π/2.
			this.HalfAngle = 1.5707964f;
			this.EditionType = AngleEdition.Secondary;
		}

		public AngleRangeModifier(AngleRangeModifier other)
		{
			this.CopyFrom(other);
		}

		[DisplayName("MinHeight")]
		[ConnectorName("minimum_height")]
		public float Weight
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

		[ConnectorName("half_angle")]
		[DisplayName("HalfAngle")]
		public float HalfAngle
		{
			get
			{
				return this.halfAngle;
			}
			set
			{
				this.halfAngle = value;
			}
		}

		[DisplayName("EditionType")]
		public AngleEdition EditionType
		{
			get
			{
				return this.editionType;
			}
			set
			{
				this.editionType = value;
			}
		}
	}
}

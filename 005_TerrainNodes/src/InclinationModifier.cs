/*
 * Holds a height range, an inclination angle, a rotation angle and an edition type on top of the
 * inherited grid size. All numeric defaults are 0 and the edition type is Primary. The base
 * constructor runs first, so the grid starts at 1024 by 1024 with cell size 1.
 */
using Core;

namespace TerrainNodes
{
	public sealed class InclinationModifier : GridModifierBase, IBatchInfo, ICopyable, IGraphNode
	{
		private float minHeight;

		private float maxHeight;

		private float inclinationAngle;

		private SlopeEdition editionType;

		private float rotationAngle;

		public InclinationModifier()
		{
			this.Weight = 0f;
			this.MaxHeight = 0f;
			this.InclinationAngle = 0f;
			this.EditionType = SlopeEdition.Primary;
			this.RotationAngle = 0f;
		}

		public InclinationModifier(InclinationModifier other)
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

		[ConnectorName("inclination_angle")]
		[DisplayName("InclinationAngle")]
		public float InclinationAngle
		{
			get
			{
				return this.inclinationAngle;
			}
			set
			{
				this.inclinationAngle = value;
			}
		}

		[DisplayName("EditionType")]
		public SlopeEdition EditionType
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

		[ConnectorName("rotation_angle")]
		[DisplayName("RotationAngle")]
		public float RotationAngle
		{
			get
			{
				return this.rotationAngle;
			}
			set
			{
				this.rotationAngle = value;
			}
		}
	}
}

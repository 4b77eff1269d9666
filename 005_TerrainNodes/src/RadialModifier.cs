/*
 * Holds a radius and a height scale for a grid node, both 1 by default; Weight hides the inherited
 * Weight, so the radius and the base cell size are stored apart.
 */
using Core;

namespace TerrainNodes
{
	public sealed class RadialModifier : GridModifierBase, IBatchInfo, ICopyable, IGraphNode
	{
		private float radius;

		private float heightScale;

		public RadialModifier()
		{
			this.Weight = 1f;
			this.HeightScale = 1f;
		}

		public RadialModifier(RadialModifier other)
		{
			this.CopyFrom(other);
		}

		[DisplayName("Radius")]
		[ConnectorName("radius")]
		public float Weight
		{
			get
			{
				return this.radius;
			}
			set
			{
				this.radius = value;
			}
		}

		[ConnectorName("height_scale")]
		[DisplayName("HeightScale")]
		public float HeightScale
		{
			get
			{
				return this.heightScale;
			}
			set
			{
				this.heightScale = value;
			}
		}
	}
}

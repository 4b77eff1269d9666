/*
 * Holds one colour setting on top of the inherited grid size. A new instance starts with
 * DefaultColor, which each instance builds from its own hex string before the constructor body
 * runs.
 */
using Core;

namespace TerrainNodes
{
	public sealed class ColorSettings : GridModifierBase, IBatchInfo, ICopyable, IGraphNode, ILayoutTarget
	{
		private ColorRampEntry color;

		public readonly ColorRampEntry DefaultColor = new ColorRampEntry("#918063");

		public ColorSettings()
		{
			this.Color = this.DefaultColor;
		}

		public ColorSettings(ColorSettings other)
		{
			this.CopyFrom(other);
		}

		[ConnectorName("color")]
		[DisplayName("Color")]
		[System.ComponentModel.TypeConverter(typeof(ColorValueConverter))]
		public ColorRampEntry Color
		{
			get
			{
				return this.color;
			}
			set
			{
				this.color = value;
			}
		}
	}
}

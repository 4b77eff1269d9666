/*
 * Holds the parameters of a 2D transform as properties, each with a display name and a connector
 * name: two coefficients, an offset and a scale per axis, a rotation angle, color map blending
 * with its coefficient, and tiling flags per axis. The setters store values as given, without
 * checks.
 */
using Core;

namespace TerrainNodes
{
	public sealed class TransformSettings : ParameterBase, IBatchInfo, ICopyable, ITransformSource, IGraphNode
	{
		/// <summary>
		/// Defaults: scale 1 and offset 0 on both axes, rotation 0, both coefficients 1, blending
		/// off with coefficient 0.5, and tiling off on both axes.
		/// </summary>
		public TransformSettings()
		{
			this.Coefficient0 = 1f;
			this.Coefficient1 = 1f;
			this.OffsetX = 0f;
			this.OffsetY = 0f;
			this.ScaleX = 1f;
			this.ScaleY = 1f;
			this.RotationAngle = 0f;
			this.BlendColorMap = false;
			this.ColorMapBlendCoefficient = 0.5f;
			this.TileX = false;
			this.TileY = false;
		}

		/// <summary>
		/// The copy takes every value through CopyFrom instead of the defaults.
		/// </summary>
		public TransformSettings(TransformSettings other)
		{
			this.CopyFrom(other);
		}

		/// <summary>
		/// Connector names do not follow the property names, for example Coefficient0 is
		/// "first_coefficient", so keep both in step when renaming.
		/// </summary>
		[DisplayName("Coefficient0")]
		[ConnectorName("first_coefficient")]
		public float Coefficient0
		{
			get
			{
				return this.coefficient0;
			}
			set
			{
				this.coefficient0 = value;
			}
		}

		[ConnectorName("second_coefficient")]
		[DisplayName("Coefficient1")]
		public float Coefficient1
		{
			get
			{
				return this.coefficient1;
			}
			set
			{
				this.coefficient1 = value;
			}
		}

		[ConnectorName("offset_x")]
		[DisplayName("OffsetX")]
		public float OffsetX
		{
			get
			{
				return this.offsetX;
			}
			set
			{
				this.offsetX = value;
			}
		}

		[DisplayName("OffsetY")]
		[ConnectorName("offset_y")]
		public float OffsetY
		{
			get
			{
				return this.offsetY;
			}
			set
			{
				this.offsetY = value;
			}
		}

		[ConnectorName("scale_x")]
		[DisplayName("ScaleX")]
		public float ScaleX
		{
			get
			{
				return this.scaleX;
			}
			set
			{
				this.scaleX = value;
			}
		}

		[DisplayName("ScaleY")]
		[ConnectorName("scale_y")]
		public float ScaleY
		{
			get
			{
				return this.scaleY;
			}
			set
			{
				this.scaleY = value;
			}
		}

		[DisplayName("RotationAngle")]
		[ConnectorName("rotation_angle")]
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

		[DisplayName("BlendColorMap")]
		[ConnectorName("blend_color_map")]
		public bool BlendColorMap
		{
			get
			{
				return this.blendColorMap;
			}
			set
			{
				this.blendColorMap = value;
			}
		}

		/// <summary>
		/// This coefficient is stored and keeps its value whether or not BlendColorMap is set.
		/// </summary>
		[DisplayName("ColorMapBlendCoefficient")]
		[ConnectorName("color_map_blend_coefficient")]
		public float ColorMapBlendCoefficient
		{
			get
			{
				return this.colorMapBlendCoefficient;
			}
			set
			{
				this.colorMapBlendCoefficient = value;
			}
		}

		/// <summary>
		/// TileX and TileY are separate flags, so a tile can repeat along one axis only.
		/// </summary>
		[DisplayName("TileX")]
		[ConnectorName("tile_x")]
		public bool TileX
		{
			get
			{
				return this.tileX;
			}
			set
			{
				this.tileX = value;
			}
		}

		[ConnectorName("tile_y")]
		[DisplayName("TileY")]
		public bool TileY
		{
			get
			{
				return this.tileY;
			}
			set
			{
				this.tileY = value;
			}
		}

		private float coefficient0;

		private float coefficient1;

		private float offsetX;

		private float offsetY;

		private float scaleX;

		private float scaleY;

		private float rotationAngle;

		private bool blendColorMap;

		private float colorMapBlendCoefficient;

		private bool tileX;

		private bool tileY;
	}
}

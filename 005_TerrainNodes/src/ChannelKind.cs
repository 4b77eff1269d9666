/*
 * Image and raw file formats, each tagged with a Description equal to its member name; Bmp8, Tga8
 * and Exr32 alias existing members.
 */
using System.ComponentModel;

namespace TerrainNodes
{
	public enum ChannelKind
	{
		[Description("Bmp")]
		Bmp,
		[Description("Tga")]
		Tga,
		[Description("Png8")]
		Png8,
		[Description("Png16")]
		Png16,
		[Description("Tiff8")]
		Tiff8,
		[Description("Tiff16")]
		Tiff16,
		[Description("Tiff32")]
		Tiff32,
		[Description("Exr")]
		Exr,
		[Description("Raw16")]
		Raw16,
		[Description("Raw32")]
		Raw32,
		Bmp8 = Bmp,
		Tga8 = Tga,
		Exr32 = Exr
	}
}

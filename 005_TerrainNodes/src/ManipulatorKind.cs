/*
 * None or one of five transform axes; the Offset, Translate and Rotate names are aliases.
 */
namespace TerrainNodes
{
	public enum ManipulatorKind
	{
		None,
		TranslationX,
		TranslationY,
		ScaleX,
		ScaleY,
		Rotation,
		OffsetX = TranslationX,
		TranslateX = TranslationX,
		OffsetY = TranslationY,
		TranslateY = TranslationY,
		Rotate = Rotation
	}
}

/*
 * Nine distinct connector data types, numbered 0 to 8; the upper-case names and the later names
 * are aliases, so several names compare equal, for example Integer and Length both equal Float.
 */
namespace TerrainNodes
{
	public enum ConnectorKind
	{
		Terrain,
		Mask,
		ColorRamp,
		ColorMap,
		Float,
		VectorMap,
		Generic,
		FloatOrMask,
		FileName,
		TERRAIN = Terrain,
		MASK = Mask,
		COLOR_RAMP = ColorRamp,
		COLOR_MAP = ColorMap,
		FLOAT = Float,
		VECTOR_MAP = VectorMap,
		Height = Terrain,
		Filter = Terrain,
		Grid = Mask,
		Generator = Mask,
		Color = ColorMap,
		Vector = VectorMap,
		NormalMap = VectorMap,
		Unconnected = VectorMap,
		Scalar = Float,
		RangedScalar = FloatOrMask,
		Number = Float,
		Integer = Float,
		HeightValue = Float,
		Length = Float,
		Inherit = Generic,
		Auto = FloatOrMask,
		Text = FileName
	}
}

namespace TerrainNodes
{
	/// <summary>
	/// Declaration order matches the component entry and exit ids in NodeModelId.
	/// </summary>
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
		const_0 = Terrain,
		const_1 = Mask,
		const_2 = ColorRamp,
		const_3 = ColorMap,
		const_4 = Float,
		const_5 = VectorMap,
		const_8 = FileName,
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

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
		FileName
	}
}

namespace TerrainNodes
{
	/// <summary>
	/// Linear is 0 and the default.
	/// </summary>
	public enum RampInterpolation
	{
		Linear,
		Smooth,
		const_0 = Linear,
		Nearest = Smooth
	}
}

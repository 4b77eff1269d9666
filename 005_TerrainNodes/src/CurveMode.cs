namespace TerrainNodes
{
	/// <summary>
	/// Chooses the ramp orientation passed to AddDirectionalRamp.
	/// </summary>
	public enum CurveMode
	{
		Horizontal,
		Vertical
	}
}

namespace LightingControls
{
	/// <summary>
	/// Chooses the curve ValueSynchronizer uses between the track bar position and the value.
	/// </summary>
	public enum ValueScale
	{
		Linear,
		Logarithmic,
		Exponential
	}
}

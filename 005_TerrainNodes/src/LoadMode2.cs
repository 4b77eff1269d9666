namespace TerrainNodes
{
	/// <summary>
	/// None is 0 and the default.
	/// </summary>
	public enum LoadMode2
	{
		None,
		Partial,
		Full
	}
}

namespace TerrainNodes
{
	/// <summary>
	/// None is 0 and the default.
	/// By their use: 0 nothing is cached (load from the files), 1 all is cached, 2 part is.
	/// </summary>
	public enum LoadMode2
	{
		None,
		Partial,
		Full,
		Cached = Partial,
		Complete = Partial,
		PartlyCached = Full,
	}
}

namespace TerrainNodes
{
	/// <summary>
	/// Full is 0 and the default.
	/// By their use: 0 computes the grid itself, 1 its colour map.
	/// </summary>
	public enum TaskKind
	{
		Full,
		Preview,
		Grid = Full,
		Default = Full,
		Primary = Full,
		Requested = Full,
		GlobalCoords = Full,
		Load = Full,
		None = Full,
		ColorMap = Preview,
	}
}

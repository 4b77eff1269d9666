namespace TerrainNodes
{
	/// <summary>
	/// Full is 0 and the default.
	/// </summary>
	public enum TaskKind
	{
		Full,
		Preview
	}
}

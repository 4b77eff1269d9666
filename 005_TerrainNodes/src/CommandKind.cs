namespace TerrainNodes
{
	/// <summary>
	/// Do is 0 and the default.
	/// </summary>
	public enum CommandKind
	{
		Do,
		Undo,
		Redo
	}
}

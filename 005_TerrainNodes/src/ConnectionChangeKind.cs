namespace TerrainNodes
{
	/// <summary>
	/// Connected is 0 and the default.
	/// </summary>
	public enum ConnectionChangeKind
	{
		Connected,
		Disconnected
	}
}

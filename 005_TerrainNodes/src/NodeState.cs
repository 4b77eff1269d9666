namespace TerrainNodes
{
	/// <summary>
	/// Idle is 0 and the default.
	/// </summary>
	public enum NodeState
	{
		Idle,
		Computed,
		Pending,
		Changed
	}
}

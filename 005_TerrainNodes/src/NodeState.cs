namespace TerrainNodes
{
	/// <summary>
	/// Idle is 0 and the default.
	/// By their use: 0 is a node without a valid result, 1 one waiting to be computed, 2 one being
	/// computed and 3 an up-to-date one.
	/// </summary>
	public enum NodeState
	{
		Idle,
		Computed,
		Pending,
		Changed,
		None = Idle,
		Invalid = Idle,
		Error = Idle,
		Inactive = Idle,
		Unchanged = Idle,
		NotComputed = Idle,
		const_0 = Idle,
		Outdated = Computed,
		Valid = Computed,
		Disabled = Computed,
		UpToDate = Changed
	}
}

namespace TerrainNodes
{
	/// <summary>
	/// Idle is 0 and the default.
	/// By their use: 0 is a node without a valid result, which must be computed (Outdated: its
	/// output grids are emptied when it goes there); 2 one whose computation is wanted and being
	/// set up (Pending); 3 one whose computation is all scheduled or done, so the nodes after it
	/// may go on (Changed, NodeBase.IsRunning); 1 one the scheduler need not compute (UpToDate:
	/// a task still running for it is stale; also a node whose settings fail, Error, Invalid,
	/// Inactive, which waits for them to change; a component's entry whose input is not linked,
	/// Unchanged, has nothing to compute from). A node an import found valid, or a disabled
	/// one, must still be computed (Valid, Disabled: 0).
	/// </summary>
	public enum NodeState
	{
		Idle,
		Computed,
		Pending,
		Changed,
		None = Idle,
		Invalid = Computed,
		Error = Computed,
		Inactive = Computed,
		Unchanged = Computed,
		NotComputed = Idle,
		Outdated = Idle,
		Valid = Idle,
		Disabled = Idle,
		UpToDate = Computed
	}
}

namespace TerrainNodes
{
	/// <summary>
	/// How a node's grids are shown (NodeBase sets it on each live grid): plain, locked,
	/// paused, highlighted or selected.
	/// </summary>
	public enum GridState
	{
		Plain,
		Locked,
		Paused,
		Highlighted,
		Selected
	}
}

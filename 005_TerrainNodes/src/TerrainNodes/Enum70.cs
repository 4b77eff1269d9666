namespace TerrainNodes
{
	/// <summary>
	/// How a node's grids are shown (NodeBase sets it on each live grid): const_0 plain,
	/// const_1 locked, const_2 paused, const_3 highlighted, const_4 selected.
	/// </summary>
	public enum Enum70
	{
		const_0,
		const_1,
		const_2,
		const_3,
		const_4
	}
}

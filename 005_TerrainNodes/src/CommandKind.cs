namespace TerrainNodes
{
	/// <summary>
	/// Do is 0 and the default.
	/// </summary>
	public enum CommandKind
	{
		Do,
		Undo,
		Redo,
		NodeAdded,
		NodesAdded,
		NodesPasted,
		NodeRemoved,
		NodesRemoved,
		NodeReplaced,
		NodesReplaced,
		NodeRenamed,
		ParameterChanged,
		NodeToggled,
		SettingsChanged,
		ResolutionChanged,
		LinkAdded,
		LinkRemoved,
		LinksChanged,
		GraphLoaded,
		GraphCleared,
		UndoPerformed,
		RedoPerformed,
		NodesStateChanged,
		CostChanged,
		CostReset,
		ProgressChanged,
		Refresh,
		RefreshNode,
		Invalidate,
		ClearCache,
		ComponentChanged,
		Tracked,
		const_11 = ParameterChanged,
		NodeChanged = ParameterChanged,
		NodeUpdated = ParameterChanged,
		CostEstimateChanged = CostChanged,
		EstimateReset = CostReset
	}
}

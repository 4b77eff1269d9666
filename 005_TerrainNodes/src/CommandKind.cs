namespace TerrainNodes
{
	/// <summary>
	/// Do is 0 and the default.
	/// The kinds of the change notices (NodeCommand) published on the message bus, for nodes and
	/// links of the graph (003 calls it NodeAction, 004 NodeChangeKind) and for the terrain nodes'
	/// own changes. The numbers of the graph's notices are theirs (const_N = N); Do, Undo and Redo
	/// share the first. The canvas selects the nodes of Selected and a new link
	/// (ConnectionSelected) unless the notice is exclusive, and repaints Moving and Hovered lazily.
	/// </summary>
	public enum CommandKind
	{
		Do,
		Undo,
		Redo,
		Added = 0,
		Removing,
		Removed,
		AddedMany,
		RemovingMany,
		RemovedMany,
		Refresh,
		RefreshMany,
		Moving,
		Hovered,
		Renamed,
		ParameterChanged,
		Selected,
		MultiSelected,
		LinkAdded = 15,
		LinkRemoved,
		LinksAdded,
		LinksRemoved,
		NodesPasted,
		NodeReplaced,
		NodesReplaced,
		NodeToggled,
		SettingsChanged,
		ResolutionChanged,
		LinksChanged,
		GraphLoaded,
		GraphCleared,
		UndoPerformed,
		RedoPerformed,
		NodesStateChanged,
		CostChanged,
		CostReset,
		ProgressChanged,
		Invalidate,
		ClearCache,
		ComponentChanged,
		Tracked,
		MultiRemoved = RemovedMany,
		ConnectionSelected = LinkAdded,
		ConnectionRemoved = LinkRemoved,
		NodeAdded = Added,
		NodesAdded = AddedMany,
		NodeRemoved = Removed,
		NodesRemoved = RemovedMany,
		NodeRenamed = Renamed,
		RefreshNode = Refresh,
		NodeChanged = ParameterChanged,
		NodeUpdated = ParameterChanged,
		CostEstimateChanged = CostChanged,
		EstimateReset = CostReset
	}
}

namespace App.Diagram
{
	/// <summary>
	/// What happened to the nodes or links of a GraphObjectReference notice. The canvas selects
	/// the nodes of Selected and a new link (ConnectionSelected) unless the notice is exclusive,
	/// and repaints Moving and Hovered lazily.
	/// </summary>
	public enum NodeAction
	{
		Added,
		Removing,
		Removed,
		AddedMany,
		RemovingMany,
		RemovedMany,
		Refresh,
		RefreshMany,
		Moving,
		Hovered,
		Renamed = 10,
		Selected,
		MultiSelected,
		LinkAdded = 15,
		LinkRemoved,
		LinksAdded,
		LinksRemoved,
		const_0 = Added,
		const_1 = Removing,
		const_2 = Removed,
		const_10 = Renamed,
		const_15 = LinkAdded,
		const_16 = LinkRemoved,
		const_17 = LinksAdded,
		const_18 = LinksRemoved,
		MultiRemoved = RemovedMany,
		ConnectionSelected = LinkAdded,
		ConnectionRemoved = LinkRemoved
	}
}

namespace App.Diagram
{
	/// <summary>
	/// What happened to the groups of an ItemSelector notice; each single-group action is followed
	/// by its many-groups form.
	/// </summary>
	public enum GroupAction
	{
		Added,
		AddedMany,
		Removing,
		RemovingMany,
		Removed,
		RemovedMany,
		Changed,
		Refresh = 8,
		RefreshMany,
		Resized,
		Selected,
		MultiSelected,
		const_0 = Added,
		const_2 = Removing,
		const_4 = Removed,
		const_6 = Changed,
		MultiRemoved = RemovedMany
	}
}

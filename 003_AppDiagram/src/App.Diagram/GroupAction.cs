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
		MultiRemoved = RemovedMany
	}
}

namespace App.Diagram
{
	/// <summary>
	/// What happened to the component model of a NodeReference notice.
	/// </summary>
	public enum ComponentAction
	{
		Added,
		Removing,
		Removed,
		Changed,
	}
}

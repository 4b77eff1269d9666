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
		const_0 = Added,
		const_1 = Removing,
		const_2 = Removed,
		const_3 = Changed
	}
}

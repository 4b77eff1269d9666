namespace Core
{
	/// <summary>
	/// How DataReader treats a section that is not next in the stream (003 calls it Flag).
	/// </summary>
	public enum ReadFlags
	{
		None,
		Optional,
	}
}

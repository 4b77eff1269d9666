namespace Core
{
	/// <summary>
	/// Settings that take over the values of others of their kind.
	/// </summary>
	public interface ICopyable
	{
		void CopyFrom(ICopyable source);
	}
}

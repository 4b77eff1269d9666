namespace Core
{
	/// <summary>
	/// Work that comes due over time (idle cache entries, scheduled tasks), done when polled.
	/// </summary>
	public interface IExpiring
	{
		bool HasExpiredEntries();

		void RemoveExpired();
	}
}

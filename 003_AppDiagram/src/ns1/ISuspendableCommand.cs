namespace ns1
{
	/// <summary>
	/// A command that can announce its change ahead of running it (Suspend, Hold) and be told when
	/// it is done (Finish).
	/// </summary>
	public interface ISuspendableCommand
	{
		void Suspend();

		void Hold();

		void Finish();
	}
}

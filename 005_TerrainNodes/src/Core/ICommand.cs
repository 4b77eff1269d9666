namespace Core
{
	/// <summary>
	/// A change notice published on the IMessageBus (003 calls it ICommand2, 004 IGraphChange).
	/// </summary>
	public interface ICommand
	{
	}
}

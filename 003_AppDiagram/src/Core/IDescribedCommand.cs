namespace Core
{
	/// <summary>
	/// A command that can make the same change again for another target (003 calls it
	/// ICommandFactory).
	/// </summary>
	public interface IDescribedCommand
	{
		ns1.ICommand Rebind(object target);
	}
}

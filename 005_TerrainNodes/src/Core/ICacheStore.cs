namespace Core
{
	/// <summary>
	/// A service of the program, registered with the ServiceLocator (IBounds, IEventBus, the mask
	/// services, the node categories, the grid cache, ...).
	/// </summary>
	public interface ICacheStore
	{
	}
}

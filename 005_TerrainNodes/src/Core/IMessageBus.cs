using System;

namespace Core
{
	/// <summary>
	/// Carries change notices from the commands to whoever listens (003 calls it ICommandBus, 004
	/// IChangeNotifier).
	/// </summary>
	public interface IMessageBus
	{
		event Action<ICommand> CommandPublished;

		void Publish(ICommand command);

		void imethod_0(ICommand command);

		void Send(ICommand command);

		void Execute(ICommand command);

		void Dispatch(ICommand command);
	}
}

using System;

namespace Core
{
	/// <summary>
	/// The program's message bus: hands each notice to the listeners at once, in order.
	/// </summary>
	public class MessageBus : IMessageBus
	{
		public event Action<ICommand> CommandPublished;

		public void Publish(ICommand command) => CommandPublished?.Invoke(command);

		public void imethod_0(ICommand command) => Publish(command);

		public void Send(ICommand command) => Publish(command);

		public void Execute(ICommand command) => Publish(command);

		public void Dispatch(ICommand command) => Publish(command);
	}
}

using System.Threading;

namespace Core
{
	/// <summary>
	/// Creates the worker threads of long jobs (exports); the caller starts them.
	/// </summary>
	public interface IThreadFactory
	{
		Thread imethod_0(ThreadStart body);
	}

	public sealed class ThreadFactory : IThreadFactory
	{
		public Thread imethod_0(ThreadStart body) => new Thread(body);
	}
}

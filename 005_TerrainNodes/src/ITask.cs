using System;

namespace TerrainNodes
{
	/// <summary>
	/// Disposable unit of work that can be run, polled, cancelled or waited on, and reports integer
	/// progress.
	/// </summary>
	public interface ITask : IDisposable
	{
		string GetDescription();

		void Run();

		void Start();

		bool IsComplete();

		/// <summary>
		/// Ends a finished task on the scheduler's thread, where its results reach the node.
		/// </summary>
		void Finish();

		/// <summary>
		/// The TaskKind the task runs for.
		/// </summary>
		int KindId
		{
			get;
		}

		bool IsFinished();

		void Cancel();

		/// <summary>
		/// Blocks the caller until the task ends.
		/// </summary>
		void Wait();

		int Progress
		{
			get;
		}
	}
}

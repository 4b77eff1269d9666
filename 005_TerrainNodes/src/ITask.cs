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

		void Complete();

		// The simulation nodes' names for Start, IsComplete and Finish.
		void imethod_1();

		bool imethod_2();

		void imethod_3();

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

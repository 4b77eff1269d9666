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

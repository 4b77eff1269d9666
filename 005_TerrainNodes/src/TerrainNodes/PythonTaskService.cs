using System;
using System.Collections.Generic;
using TerrainInterop;

namespace TerrainNodes
{
	/// <summary>
	/// The engine's embedded Python: started on first use (with its worker thread) and closed
	/// with the program. It runs one script at a time, so a Python node can start only while no
	/// other node's script runs.
	/// </summary>
	public sealed class PythonTaskService : IDisposable
	{
		private readonly Dictionary<FullLoadTask, NodeBase> runningTasks = new Dictionary<FullLoadTask, NodeBase>();

		public bool IsInitialized { get; private set; }

		public bool IsAvailable => IsInitialized && runningTasks.Count == 0;

		public void Initialize()
		{
			EngineLifecycle.PythonInit(true);
			GridNative.GridTaskRunner.PythonWorkerThreadStart();
			IsInitialized = true;
		}

		public void TaskStarted(FullLoadTask task, NodeBase node)
		{
			runningTasks[task] = node;
		}

		public void TaskFinished(FullLoadTask task, NodeBase node)
		{
			runningTasks.Remove(task);
		}

		public void Dispose()
		{
			if (IsInitialized)
			{
				EngineLifecycle.PythonClose();
				IsInitialized = false;
			}
		}
	}
}

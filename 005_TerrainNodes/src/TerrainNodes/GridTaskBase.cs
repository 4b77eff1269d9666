using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace TerrainNodes
{
	/// <summary>
	/// The managed side of a node's task (CacheLoadTask and the tasks below derive from it): it
	/// starts its work, reports when that is done, finishes it on the scheduler's thread and tells
	/// the node through Started, Completed and Cancelled. KindId is the TaskKind it runs for.
	/// </summary>
	public abstract class GridTaskBase : ITask
	{
		public event Action<ITask> Started;

		public event Action<ITask> Completed;

		public event Action<ITask> Cancelled;

		public int KindId { get; set; }

		public virtual int Progress => AreTasksFinished() ? 100 : 0;

		public abstract string GetDescription();

		public abstract bool AreTasksFinished();

		public virtual void StartTasks()
		{
			Started?.Invoke(this);
		}

		public virtual void FinalizeTasks()
		{
			Completed?.Invoke(this);
		}

		public virtual void CancelTasks()
		{
			Cancelled?.Invoke(this);
		}

		public virtual void Dispose()
		{
		}

		public void Start() => StartTasks();

		public void Run() => StartTasks();

		public bool IsComplete() => AreTasksFinished();

		public bool IsFinished() => AreTasksFinished();

		public void Finish() => FinalizeTasks();

		public void Complete() => FinalizeTasks();

		public void imethod_1() => StartTasks();

		public bool imethod_2() => AreTasksFinished();

		public void imethod_3() => FinalizeTasks();

		public void Cancel() => CancelTasks();

		public void Wait()
		{
			while (!AreTasksFinished())
			{
				Thread.Sleep(1);
			}
		}
	}

	/// <summary>
	/// Runs one native task of the engine.
	/// </summary>
	public sealed class FullLoadTask : GridTaskBase
	{
		public FullLoadTask(GridNative.GridTask task)
		{
			Task = task;
		}

		public GridNative.GridTask Task { get; }

		public override string GetDescription() => GridNative.GridTaskRunner.GetTaskName(Task);

		public override void StartTasks()
		{
			GridNative.GridTaskRunner.StartTask(Task);
			base.StartTasks();
		}

		public override bool AreTasksFinished() => GridNative.GridTaskRunner.IsTaskFinished(Task);

		public override void FinalizeTasks()
		{
			GridNative.GridTaskRunner.FinalizeTask(Task);
			base.FinalizeTasks();
		}

		public override void CancelTasks()
		{
			GridNative.GridTaskRunner.CancelTask(Task);
			base.CancelTasks();
		}

		public override void Dispose()
		{
			GridNative.GridTaskRunner.DeleteTask(Task);
		}
	}

	/// <summary>
	/// Runs a piece of managed work, named for the user, when the scheduler finishes it.
	/// </summary>
	public sealed class ActionTask : GridTaskBase
	{
		private readonly string name;

		private readonly Action action;

		public ActionTask(string name, Action action)
		{
			this.name = name;
			this.action = action;
		}

		public override string GetDescription() => name;

		public override bool AreTasksFinished() => true;

		public override void FinalizeTasks()
		{
			action();
			base.FinalizeTasks();
		}
	}

	/// <summary>
	/// Runs several tasks as one: started, finished, cancelled and disposed together.
	/// </summary>
	public sealed class CombinedInputTask : GridTaskBase
	{
		private readonly List<ITask> tasks;

		public CombinedInputTask(List<ITask> tasks)
		{
			this.tasks = tasks;
		}

		public override string GetDescription() => string.Join(", ", tasks.Select(task => task.GetDescription()));

		public override void StartTasks()
		{
			tasks.ForEach(task => task.Start());
			base.StartTasks();
		}

		public override bool AreTasksFinished() => tasks.All(task => task.IsComplete());

		public override void FinalizeTasks()
		{
			tasks.ForEach(task => task.Finish());
			base.FinalizeTasks();
		}

		public override void CancelTasks()
		{
			tasks.ForEach(task => task.Cancel());
			base.CancelTasks();
		}

		public override void Dispose()
		{
			tasks.ForEach(task => task.Dispose());
		}
	}
}

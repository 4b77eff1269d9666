/*
 * Wraps one native load-from-cache task per FindResult into a single grid task. The constructor
 * pairs each native task with an int slot from IntSlotPool, which is passed to
 * CreateLoadFromCacheTask. AllTasksReady later reads those slots. StartTasks, FinalizeTasks and
 * CancelTasks apply the same GridTaskRunner call to every pair and then call the base method.
 * AreTasksFinished only polls and does not call the base. Dispose deletes every native task and
 * frees every slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;

namespace TerrainNodes
{
    using GridNative;

    sealed class CacheLoadTask : GridTaskBase
    {
        /// <summary>
        /// Holds one native task together with the pool slot handed to it, so that Dispose releases
        /// both in one step.
        /// </summary>
        struct CacheTask : IDisposable
        {
            public GridNative.GridTask task;
            public IntPtr handle;
            public CacheTask(GridNative.GridTask nativeTask, IntPtr slotHandle)
            {
                task = nativeTask;
                handle = slotHandle;
            }

            public void Dispose()
            {
                GridTaskRunner.DeleteTask(task);
                IntSlotPool.FreeInt(handle);
            }
        }

        private const int TaskSucceeded = 1;

        private const int TaskFailed = 0;

        public CacheLoadTask(List<FindResult> results, GridSubpart subpart, float valueA, float valueB, bool flagA, bool flagB, int option)
        {
            int num = results.Count;
            tasks = new CacheTask[num];
            for (int i = 0; i < num; i++)
            {
                IntPtr intPtr = IntSlotPool.AllocateInt();
                GridNative.GridTask nativeTask = GridTaskRunner.CreateLoadFromCacheTask(results[i], subpart, valueA, valueB, flagA, flagB, option, intPtr);
                tasks[i] = new CacheTask(nativeTask, intPtr);
            }
        }

        public override void Dispose()
        {
            tasks.ForEach(delegate (CacheTask item)
            {
                item.Dispose();
            });
        }

        public override string GetDescription()
        {
            return "Load from cache";
        }

        public override void StartTasks()
        {
            tasks.ForEach(delegate (CacheTask item)
            {
                GridTaskRunner.StartTask(item.task);
            });
            base.StartTasks();
        }

        public override bool AreTasksFinished()
        {
            // True only when every native task reports finished. With no results the array is
            // empty, so All returns true at once.
            return tasks.All((CacheTask item) => GridTaskRunner.IsTaskFinished(item.task));
        }

        public override void FinalizeTasks()
        {
            tasks.ForEach(delegate (CacheTask item)
            {
                GridTaskRunner.FinalizeTask(item.task);
            });
            base.FinalizeTasks();
        }

        public override void CancelTasks()
        {
            tasks.ForEach(delegate (CacheTask item)
            {
                GridTaskRunner.CancelTask(item.task);
            });
            base.CancelTasks();
        }

        public bool AllTasksReady
        {
            get
            {
                // Reads the slot given to each native task at creation and needs the value 1 in
                // all of them. An empty task list also yields true.
                return tasks.All((CacheTask item) => IntSlotPool.GetIntValue(item.handle) == 1);
            }
        }

        private readonly CacheTask[] tasks;
    }
}

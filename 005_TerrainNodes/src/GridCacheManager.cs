/*
 * Manages a keyed grid cache kept in the IStorageSession that ServiceLocator resolves. Each grid
 * in a list maps to a subpart key built from a base key and the grid's index. The sync, write and
 * load paths walk those keys in order: they call Update or Exists, do their work and then Lock the
 * key. Loading either runs synchronously or returns a CacheLoadTask; when that task completes or
 * is cancelled, every key is locked again and the found cache files are deleted unless every
 * native load left its slot at 1. Space is made by repeated Flush calls until the session Size
 * fits or stops changing.
 */
using MoreLinq;
using GridNative;
using Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TerrainNodes
{
    public static class GridCacheManager
    {
        /// <summary>
        /// Also serves as a plain success or failure result for LoadGridCaches, not only for
        /// ReserveSpace.
        /// </summary>
        public enum ReserveResult
        {
            Available,
            Exhausted,
        }

        /// <summary>
        /// Becomes true only after Begin returns something other than Miss. CacheDirectory clears
        /// it when Begin fails in a new directory.
        /// </summary>
        static bool cacheEnabled;

        /// <summary>
        /// Resolved anew on every access. Most methods below copy it into a local once and use that
        /// throughout.
        /// </summary>
        static IStorageSession Storage { get { return ServiceLocator.Resolve<IStorageSession>(); } }

        /// <summary>
        /// True only if every subpart key from 0 to partCount-1 exists and Move succeeds for this
        /// cell. It stops at the first failure, and a partCount of 0 gives true.
        /// </summary>
        public static bool IsCacheCurrent(string baseKey, TileCell cell, int partCount)
        {
            var session = Storage;
            for (int i = 0; i < partCount; i++)
            {
                string subpartId = GetSubpartKey(baseKey, i);
                if (!session.Exists(subpartId))
                    return false;
                if (!session.Move(subpartId, cell.Text))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Any missing subpart key gives None at once. Otherwise the pair count decides: for
        /// example, 3 cells × 2 parts expect 6 successful Moves. All 6 give Cached, 1–5 give
        /// PartlyCached, 0 gives None. No cells or no parts give 0 == 0, so Cached.
        /// </summary>
        public static LoadMode2 GetCacheState(string baseKey, IEnumerable<TileCell> cells, int partCount)
        {
            var session = Storage;
            int expectCount = cells.Count() * partCount;
            int actualCount = 0;
            for (int i = 0; i < partCount; i++)
            {
                string subpartId = GetSubpartKey(baseKey, i);
                if (!session.Exists(subpartId))
                    return LoadMode2.None;
                foreach (var cell in cells)
                {
                    if (session.Move(subpartId, cell.Text))
                        actualCount++;
                }
            }

            if (actualCount == expectCount)
                return LoadMode2.Cached;
            if (actualCount > 0)
                return LoadMode2.PartlyCached;
            return LoadMode2.None;
        }

        /// <summary>
        /// For each grid, an existing entry whose stored range differs from the grid's width and
        /// height is unlocked and then handled as absent. An absent entry first needs ReserveSpace;
        /// on Exhausted the loop stops and later grids stay unsynced. Otherwise the entry is
        /// inserted, tagged with every cell's text, and locked.
        /// </summary>
        public static void SyncGridCaches(string baseKey, IEnumerable<TileCell> cells, List<GridHandle> grids)
        {
            var session = Storage;
            for (int i = 0, end = grids.Count; i < end; i++)
            {
                var grid = grids[i];
                string subpartId = GetSubpartKey(baseKey, i);
                bool exists = session.Exists(subpartId);
                // When GetRange returns a Tuple, Equals compares its elements. For example, a
                // stored (512, 512) against a grid now 1024 by 512 drops the entry.
                if (exists
                    && !object.Equals(session.GetRange(subpartId), Tuple.Create(GridOperations.GetGridWidth(grid), GridOperations.GetGridHeight(grid))))
                {
                    session.Unlock(subpartId);
                    exists = false;
                }
                if (exists)
                {
                    // Any result other than Hit keeps the entry and skips the Lock below.
                    if (session.Update(subpartId, grid) != CacheResult.Hit)
                        continue;
                    // Only a Hit reaches this point: the entry is removed, and the Lock at the end
                    // of the loop still runs on its key.
                    session.Remove(subpartId);
                }
                else
                {
                    if (ReserveSpace(session, grid) == ReserveResult.Exhausted)
                        break;
                    session.InsertTagged(subpartId, grid, cells.Select(cell => cell.Text));
                }
                session.Lock(subpartId);
            }
        }

        /// <summary>
        /// Skips any grid whose Update gives Miss. For every other grid it replaces the stored
        /// entry with the subparts and cell texts, then locks the key. Unlike SyncGridCaches, it
        /// reserves no space.
        /// </summary>
        public static void WriteGridCaches(string baseKey, IEnumerable<GridSubpart> subparts, IEnumerable<TileCell> cells, List<GridHandle> grids)
        {
            var session = Storage;
            for (int i = 0, end = grids.Count; i < end; i++)
            {
                var grid = grids[i];
                string subpartId = GetSubpartKey(baseKey, i);
                if (session.Update(subpartId, grid) == CacheResult.Miss)
                    continue;
                session.Replace(subpartId, subparts, cells.Select(cell => cell.Text));
                session.Lock(subpartId);
            }
        }

        /// <summary>
        /// Loads each grid's cache file synchronously, in index order. A Miss on Update returns
        /// Exhausted at once and leaves later grids unloaded. A failed load still locks the key,
        /// then deletes the file and returns Exhausted. An empty grid list returns Available.
        /// </summary>
        public static ReserveResult LoadGridCaches(string baseKey, GridSubpart subpart, List<GridHandle> grids, float valueA, float valueB, bool flagA, bool flagB, int option)
        {
            var session = Storage;
            int end = grids.Count;
            for (int i = 0; i < end; i++)
            {
                var grid = grids[i];
                string subpartId = GetSubpartKey(baseKey, i);
                if (session.Update(subpartId, grid) == CacheResult.Miss)
                    return ReserveResult.Exhausted;
                var found = session.Find(subpartId);
                bool result = GridOperations.LoadGridSubpartFromCacheFile(found, subpart, valueA, valueB, flagA, flagB, option);
                session.Lock(subpartId);
                if (!result)
                {
                    GridOperations.DeleteGridCacheFile(found);
                    return ReserveResult.Exhausted;
                }
            }
            return ReserveResult.Available;
        }

        /// <summary>
        /// Returns null if any Update gives Miss. Callers must handle null. Keys updated before
        /// that point are locked again before returning.
        /// </summary>
        public static GridTaskBase CreateCacheLoadTask(string baseKey, GridSubpart subpart, List<GridHandle> grids, float valueA, float valueB, bool flagA, bool flagB, int option)
        {

            var session = Storage;
            // Starts as Hit, so an empty grid list skips the Miss branch and yields a task with no
            // native tasks.
            CacheResult result = CacheResult.Hit;
            var loadedParts = new List<FindResult>();
			int end = grids.Count;
			for (int i = 0; i < end; i++)
			{
				var grid = grids[i];
				string subpartId = GetSubpartKey(baseKey, i);
				result = session.Update(subpartId, grid);
				if (result == CacheResult.Miss)
					break;
				var found = session.Find(subpartId);
				loadedParts.Add(found);
			}
			if(result == CacheResult.Miss)
			{
				// loadedParts holds one entry for each key updated before the miss, so only keys 0
				// to n-1 are locked again. The key that missed gets no Lock.
				for(int i = 0; i < loadedParts.Count; i++)
				{
					string subpartId = GetSubpartKey(baseKey, i);
					session.Lock(subpartId);
				}
				return null;
			}

			var loadTask = new CacheLoadTask(loadedParts, subpart, valueA, valueB, flagA, flagB, option);
			// Runs on both Completed and Cancelled. It locks every key again, and if any slot
			// isn't 1 it deletes every found cache file.
			Action<ITask> action = delegate
			{
				for(int i = 0; i < end; i++)
				{
					string subpartId = GetSubpartKey(baseKey, i);
					session.Lock(subpartId);
				}
				if(!loadTask.AllTasksReady)
				{
					loadedParts.ForEach(part => GridOperations.DeleteGridCacheFile(part));
				}
			};
			loadTask.Completed += action;
			loadTask.Cancelled += action;

            return loadTask;
        }

        /// <summary>
        /// Calls Flush repeatedly until one call leaves Size unchanged.
        /// </summary>
        public static void WaitForCacheIdle()
        {

            var session = Storage;
            long lastAvailableMemory = session.Size;
            while (true)
            {
                session.Flush();
                long newAvailableMemory = session.Size;
                if(newAvailableMemory == lastAvailableMemory)
                    break;
                lastAvailableMemory = newAvailableMemory;
            }
        }

        public static bool CacheEnabled
        {
            get { return cacheEnabled; }
            // Enabling calls Begin and leaves the cache off if Begin gives Miss. Disabling calls
            // Commit. Setting the current value does nothing.
            set
            {
                if (value == cacheEnabled) return;
                if (value)
                {
                    if (Storage.Begin() == CacheResult.Miss) value = false;
                }
                else
                {
                    Storage.Commit();
                }
                cacheEnabled = value;
            }
        }

        public static string CacheDirectory
        {
            get { return Storage.Name; }
            // Rolls back the open session before renaming it. It calls Begin again only if the
            // cache was enabled, and a Miss there turns the cache off.
            set
            {
                if (value == Storage.Name) return;
                Storage.Rollback();
                Storage.Name = value;
                if (cacheEnabled && Storage.Begin() == CacheResult.Miss)
                    cacheEnabled = false;
            }
        }

        public static long CurrentSizeBytes { get { return Storage.Size; } }

        public static long MaxSizeBytes
        {
            get { return Storage.Offset; }
            // Stores the new limit, then flushes until Size is at most the limit or a flush frees
            // nothing. For example, Size 1200 with a limit of 1000 flushes until Size is 1000 or
            // less.
            set
            {
                var session = Storage;
                session.Offset = value;
                long currentMemory = session.Size;
                while (currentMemory > value)
                {
                    session.Flush();
                    long newMemory = session.Size;
                    if (newMemory == currentMemory)
                        break;
                    currentMemory = newMemory;
                }
            }
        }

        /// <summary>
        /// The budget is Offset, capped by Size plus free disk when the disk query returns Known.
        /// For example, Offset 1000, Size 900, free 50 and cost 200 give a budget of 950, so Size
        /// must drop to 750. Exhausted is returned as soon as a flush frees nothing.
        /// </summary>
        static ReserveResult ReserveSpace(IStorageSession session, GridHandle grid)
        {
            long MemoryCost = session.Measure(grid);
            long availableMemory = session.Size;
            long totalMemory = session.Offset;
            if (DiskSpaceQuery.Query(CacheDirectory, out var freeSpace) == DiskSpaceQuery.FreeSpace.Known)
            {
                totalMemory = Math.Min(totalMemory, availableMemory + (long)freeSpace);
            }
            while (availableMemory + MemoryCost > totalMemory)
            {
                session.Flush();
                long newAvailableMemory = session.Size;
                if (newAvailableMemory == availableMemory)
                    return ReserveResult.Exhausted;
                else
                    availableMemory = newAvailableMemory;
            }
            return ReserveResult.Available;
        }

        /// <summary>
        /// Index 0 uses the base key itself, and other indexes append their decimal digits. For
        /// example, base "grid" gives "grid", "grid1", "grid2".
        /// </summary>
        static string GetSubpartKey(string baseKey, int index)
        {
            if (index == 0)
                return baseKey;
            return baseKey + index.ToString();
        }
    }
}

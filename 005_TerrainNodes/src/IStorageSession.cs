/*
 * Extends ICacheStore with a disposable, named session that has a read-only size and a settable
 * offset. It adds string-keyed calls to insert, update, remove, replace, lock, move, test and find
 * grid entries, and it can measure a handle.
 */
using System;
using System.Collections.Generic;

using Core;
using GridNative;

namespace TerrainNodes {
	public interface IStorageSession : ICacheStore, IDisposable {
		string Name { get; set; }

		long Size { get; }

		long Offset { get; set; }

		/// <summary>
		/// Begin returns a CacheResult, whereas Commit and Rollback return nothing to the caller.
		/// </summary>
		CacheResult Begin();

		void Commit();

		void Rollback();

		CacheResult Insert(string key, GridHandle handle);

		CacheResult InsertTagged(string key, GridHandle handle, IEnumerable<string> tags);

		CacheResult Update(string key, GridHandle handle);

		void Remove(string key);

		void Replace(string key, IEnumerable<GridSubpart> parts, IEnumerable<string> tags);

		void Lock(string key);

		void Unlock(string key);

		void Flush();

		bool Exists(string key);

		Tuple<int, int> GetRange(string key);

		bool IsLoaded(string key);

		FindResult Find(string key);

		bool IsValid(string key);

		bool Move(string source, string target);

		long Measure(GridHandle handle);
	}
}

/*
 * Stores grids on disk in one directory as pairs of files that share a random base name: an info
 * file holding the CacheEntry metadata and a data file holding the grid written through
 * GridOperations. The entries map tracks every known key, and openGrids tracks the grids that are
 * currently open, each with a reference count. Begin must run first to rebuild entries and Size
 * from the info files already on disk. Insert creates both files and leaves the grid open with
 * count 1. Update opens a grid or adds a reference, Lock releases a reference, Unlock deletes an
 * entry's files, and Flush evicts the least recently updated entry that is not open. Find touches
 * an entry and hands it to the expiry scope, which writes the entry's info file later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MoreLinq;
using GridNative;
using Core;

namespace TerrainNodes
{
	public sealed class GridCacheStore : ICacheStore, IDisposable, IStorageSession
	{
		private long size;

		private long offset;

		private const string InfoExtension = "info";

		private const string DataExtension = "data";

		private string directory;

		private ExpiryScope expiryScope;

		/// <summary>
		/// Uses the default 30 s expiry and sets Offset to long.MaxValue; the two-argument
		/// constructor leaves Offset at 0.
		/// </summary>
		public GridCacheStore(string path)
			: this(path, GridCacheStore.DefaultExpiry)
		{
			Offset = long.MaxValue;
		}

		private Dictionary<string, EntryHandle> entries = new Dictionary<string, EntryHandle>();

		private Dictionary<string, OpenGridEntry> openGrids = new Dictionary<string, OpenGridEntry>();

		public GridCacheStore(string path, TimeSpan expiry)
		{
			this.directory = path;
			this.expiryScope = new ExpiryScope(InfoExtension, expiry);
		}

		private static readonly TimeSpan DefaultExpiry = new TimeSpan(0, 0, 30);

		/// <summary>
		/// The expiry scope is disposed first so touched entries get their info files written;
		/// Commit then releases open grids. Files on disk are kept.
		/// </summary>
		public void Dispose()
		{
			this.expiryScope.Dispose();
			this.Commit();
		}

		/// <summary>
		/// Only a failure to create the directory returns Failure. An info file that cannot be read
		/// is skipped and its files are left as they are. When a second info file carries a key
		/// already loaded, both of its files are deleted; which copy survives depends on the order
		/// GetFiles returns them.
		/// </summary>
		public CacheResult Begin()
		{
			CacheResult result;
			try
			{
				Directory.CreateDirectory(this.directory);
			}
			catch (Exception)
			{
				result = CacheResult.Failure;
				return result;
			}
			string pattern = "*.info";
			FileInfo[] files = new DirectoryInfo(this.directory).GetFiles(pattern);
			Size = 0L;
			foreach (FileInfo fileInfo in files)
			{
				string basePath = Path.Combine(this.directory, Path.GetFileNameWithoutExtension(fileInfo.Name));
				EntryHandle entry = new EntryHandle(new CacheEntry(basePath));
				if (LoadInfo(entry) != CacheResult.Failure)
				{
					if (this.entries.ContainsKey(entry.Entry.Key))
					{
						DeleteEntryFiles(basePath);
					}
					else
					{
						Size += GetDataSize(entry);
						this.entries.Add(entry.Entry.Key, entry);
					}
				}
			}
			return CacheResult.Success;
		}

		/// <summary>
		/// Closes and releases every open grid and forgets all entries; the files on disk stay, so
		/// a later Begin can reload them.
		/// </summary>
		public void Commit()
		{
			foreach (OpenGridEntry openGrid in openGrids.Values)
			{
				GridOperations.CloseGridCacheFile(openGrid.Grid);
				GridOperations.DeleteGridCache(openGrid.Grid);
			}
			entries.Clear();
			openGrids.Clear();
			Size = 0L;
		}

		public void Rollback()
		{
			// Clearing the tracked entries first stops the expiry scope from writing info files
			// again once the directory has been deleted.
			expiryScope.Clear();
			Commit();
			if (Directory.Exists(this.directory))
			{
				bool recursive = true;
				Directory.Delete(this.directory, recursive);
			}
		}

		public CacheResult Insert(string key, GridHandle grid)
		{
			// The key itself is recorded as the only source file, so IsValid later compares
			// against the file at that path.
			return this.InsertTagged(key, grid, new List<string>
			{
				key
			});
		}

		/// <summary>
		/// The info file is written and the key registered before the data file is created; if the
		/// grid file fails, both are undone. Size grows by the length of the new data file.
		/// </summary>
		public CacheResult InsertTagged(string key, GridHandle grid, IEnumerable<string> sourceFiles)
		{
			string basePath = CreateEntryPath();
			int gridWidth = GridOperations.GetGridWidth(grid);
			int gridHeight = GridOperations.GetGridHeight(grid);
			EntryHandle? nullable = CreateEntry(basePath, key, gridWidth, gridHeight, sourceFiles);
			if (nullable == null)
			{
				return CacheResult.Failure;
			}
			CacheResult result = CreateGridFile(basePath, key, grid);
			if (result == CacheResult.Failure)
			{
				this.entries.Remove(key);
				File.Delete(Path.ChangeExtension(basePath, InfoExtension));
				return result;
			}
			Size += GetDataSize(nullable.Value);
			return CacheResult.Success;
		}

		public CacheResult Update(string key, GridHandle grid)
		{
			OpenGridEntry openGrid;
			// A grid that is already open only gains a reference; each Update needs a matching
			// Lock.
			if (openGrids.TryGetValue(key, out openGrid))
			{
				openGrid.RefCount++;
			}
			else
			{
				// The indexer throws KeyNotFoundException for an unknown key.
				EntryHandle entry = entries[key];
				string filePath = entry.Entry.FilePath;
				FindResult cache = GridOperations.CreateGridCache(grid);
				if (!GridOperations.OpenGridCacheFile(cache, Path.ChangeExtension(filePath, DataExtension)))
				{
					GridOperations.DeleteGridCache(cache);
					return CacheResult.Failure;
				}
				this.openGrids[key] = new OpenGridEntry(cache);
			}
			return CacheResult.Success;
		}

		/// <summary>
		/// Requires an open grid. The whole grid is written back, each source file's current
		/// timestamp and length are recorded (a missing file gets length 0), and the entry is
		/// touched before its info file is rewritten.
		/// </summary>
		public void Remove(string key)
		{
			GridOperations.SaveGridToCacheFile(this.openGrids[key].Grid);
			EntryHandle entry = this.entries[key];
			foreach (CachedFile cachedFile in entry.Entry.Files)
			{
				FileInfo fileInfo = new FileInfo(cachedFile.FilePath);
				cachedFile.Timestamp = fileInfo.LastWriteTimeUtc;
				cachedFile.Length = fileInfo.Exists ? fileInfo.Length : 0L;
			}
			entry.Entry.Touch();
			SaveInfo(entry);
		}

		/// <summary>
		/// Writes only the given subparts. First throws if a changed file is not among the entry's
		/// recorded sources.
		/// </summary>
		public void Replace(string key, IEnumerable<GridSubpart> subparts, IEnumerable<string> changedFiles)
		{
			OpenGridEntry openGrid = this.openGrids[key];
			GridSubpart[] array = subparts.ToArray<GridSubpart>();
			GridOperations.SaveGridSubpartsToCacheFile(openGrid.Grid, array, array.Length);
			EntryHandle entry = this.entries[key];
			using (IEnumerator<string> enumerator = changedFiles.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string changedFile = enumerator.Current;
					CachedFile cachedFile = entry.Entry.Files.First((CachedFile file) => file.FilePath == changedFile);
					FileInfo fileInfo = new FileInfo(changedFile);
					cachedFile.Timestamp = fileInfo.LastWriteTimeUtc;
					cachedFile.Length = fileInfo.Exists ? fileInfo.Length : 0L;
				}
			}
			SaveInfo(entry);
		}

		/// <summary>
		/// Example: Insert leaves the count at 1 and an Update raises it to 2, so the grid is
		/// closed only on the second Lock.
		/// </summary>
		public void Lock(string key)
		{
			OpenGridEntry openGrid = this.openGrids[key];
			openGrid.RefCount--;
			if (openGrid.RefCount == 0)
			{
				GridOperations.CloseGridCacheFile(openGrid.Grid);
				GridOperations.DeleteGridCache(openGrid.Grid);
				this.openGrids.Remove(key);
			}
		}

		public void Unlock(string key)
		{
			EntryHandle entry = this.entries[key];
			// Size is reduced before the files are deleted; after deletion GetDataSize would
			// return 0 and Size would stay too high. openGrids is not touched here.
			Size -= GetDataSize(entry);
			string path = Path.ChangeExtension(entry.Entry.FilePath, InfoExtension);
			string path2 = Path.ChangeExtension(entry.Entry.FilePath, DataExtension);
			File.Delete(path);
			File.Delete(path2);
			this.entries.Remove(key);
		}

		/// <summary>
		/// Removes at most one entry per call, and only among entries that are not open; with no
		/// such entry it does nothing. If several entries share the oldest time, the first one
		/// yielded is removed.
		/// </summary>
		public void Flush()
		{
			IEnumerable<KeyValuePair<string, EntryHandle>> enumerable = from pair in this.entries
			where !this.IsLoaded(pair.Key)
			select pair;
			if (!enumerable.Any<KeyValuePair<string, EntryHandle>>())
			{
				return;
			}
			IExtremaEnumerable<KeyValuePair<string, EntryHandle>> extremaEnumerable = enumerable.MinBy((KeyValuePair<string, EntryHandle> pair) => pair.Value.Entry.LastUpdated);
			this.Unlock(extremaEnumerable.First<KeyValuePair<string, EntryHandle>>().Key);
		}

		public bool Exists(string key)
		{
			return this.entries.ContainsKey(key);
		}

		public Tuple<int, int> GetRange(string key)
		{
			CacheEntry entry = this.entries[key].Entry;
			return Tuple.Create<int, int>(entry.Width, entry.Height);
		}

		public bool IsLoaded(string key)
		{
			return this.openGrids.ContainsKey(key);
		}

		/// <summary>
		/// Touches the entry and tracks it so its info file is written on expiry or dispose. Throws
		/// if the grid is not open.
		/// </summary>
		public FindResult Find(string key)
		{
			CacheEntry entry = this.entries[key].Entry;
			entry.Touch();
			this.expiryScope.Track(entry);
			return this.openGrids[key].Grid;
		}

		public bool IsValid(string key)
		{
			// Checks the key as a file path, which matches entries created through Insert.
			return this.Move(key, key);
		}

		/// <summary>
		/// Builds a temporary cache only to ask for its file size, then releases it.
		/// </summary>
		public long Measure(GridHandle grid)
		{
			FindResult cache = GridOperations.CreateGridCache(grid);
			long num = GridOperations.ComputeCacheFileSize(cache);
			GridOperations.DeleteGridCache(cache);
			return num;
		}

		/// <summary>
		/// Returns true only if a recorded source with exactly this path exists and its stored
		/// timestamp and length both equal the file's current values; a missing file matches a
		/// record of length 0.
		/// </summary>
		public bool Move(string key, string filePath)
		{
			string fileName = filePath;
			FileInfo fileInfo = new FileInfo(fileName);
			DateTime dateTime = fileInfo.LastWriteTimeUtc;
			long length = fileInfo.Exists ? fileInfo.Length : 0L;
			CachedFile cachedFile = (from file in this.entries[key].Entry.Files
					where file.FilePath == filePath
					select file).FirstOrDefault<CachedFile>();
			return !(cachedFile == null) && cachedFile.Timestamp == dateTime && cachedFile.Length == length;
		}

		public string Name
		{
			get
			{
				return this.directory;
			}
			// Later paths use the new directory, but loaded entries keep their old FilePath.
			set
			{
				this.directory = value;
			}
		}

		public long Size
		{
			get
			{
				return this.size;
			}
			private set
			{
				this.size = value;
			}
		}

		public long Offset
		{
			get
			{
				return this.offset;
			}
			set
			{
				this.offset = value;
			}
		}

		private void DeleteEntryFiles(string basePath)
		{
			string infoPath = Path.ChangeExtension(basePath, InfoExtension);
			string dataPath = Path.ChangeExtension(basePath, DataExtension);
			File.Delete(infoPath);
			if (File.Exists(dataPath))
			{
				File.Delete(dataPath);
			}
		}

		/// <summary>
		/// Reads the 16 GUID bytes as four big-endian 32-bit words and writes each as eight hex
		/// digits joined by hyphens. For example, bytes 01 02 03 04 become "01020304".
		/// </summary>
		private string CreateEntryPath()
		{
			Guid guid = Guid.NewGuid();
			byte[] array = guid.ToByteArray();
			string text = "";
			for (int i = 0; i < 4; i++)
			{
				int num = (int)array[i * 4] << 24 | (int)array[i * 4 + 1] << 16 | (int)array[i * 4 + 2] << 8 | (int)array[i * 4 + 3];
				text += num.ToString("X8");
				if (i < 3)
				{
					text += "-";
				}
			}
			return Path.Combine(this.directory, text);
		}

		/// <summary>
		/// Returns null without registering anything if the info file cannot be written.
		/// Dictionary.Add throws if the key is already present.
		/// </summary>
		private EntryHandle? CreateEntry(string basePath, string key, int width, int height, IEnumerable<string> sourceFiles)
		{
			CacheEntry cacheEntry = new CacheEntry(basePath, key, width, height);
			// A source that is missing (a tile a tiled import bridges over) is recorded with length
			// 0, so it turns stale when it appears.
			foreach (string text in sourceFiles)
			{
				FileInfo fileInfo = new FileInfo(text);
				DateTime dateTime = fileInfo.LastWriteTimeUtc;
				long length = fileInfo.Exists ? fileInfo.Length : 0L;
				CachedFile cachedFile = new CachedFile(text, dateTime, length);
				cacheEntry.AddFile(cachedFile);
			}
			EntryHandle entry = new EntryHandle(cacheEntry);
			if (SaveInfo(entry) == CacheResult.Failure)
			{
				return null;
			}
			this.entries.Add(key, entry);
			return new EntryHandle?(entry);
		}

		/// <summary>
		/// On success the new cache stays open and is registered with a reference count of 1.
		/// </summary>
		private CacheResult CreateGridFile(string basePath, string key, GridHandle grid)
		{
			FindResult cache = GridOperations.CreateGridCache(grid);
			if (!GridOperations.CreateGridCacheFile(cache, Path.ChangeExtension(basePath, DataExtension)))
			{
				return CacheResult.Failure;
			}
			if (!GridOperations.SaveGridToCacheFile(cache))
			{
				return CacheResult.Failure;
			}
			this.openGrids.Add(key, new OpenGridEntry(cache));
			return CacheResult.Success;
		}

		/// <summary>
		/// Any exception while creating or writing the file yields Failure, and the stream is
		/// closed in every case.
		/// </summary>
		private CacheResult SaveInfo(EntryHandle entry)
		{
			string path = Path.ChangeExtension(entry.Entry.FilePath, InfoExtension);
			CacheResult result = CacheResult.Success;
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(path, FileMode.Create);
				DataWriter writer = new DataWriter(fileStream);
				entry.Entry.Write(writer);
			}
			catch (Exception)
			{
				result = CacheResult.Failure;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// A failure to open the file yields Failure; while reading, only StorageException is
		/// turned into Failure, and any other exception propagates after the stream is closed.
		/// </summary>
		private CacheResult LoadInfo(EntryHandle entry)
		{
			string path = Path.ChangeExtension(entry.Entry.FilePath, InfoExtension);
			CacheResult result = CacheResult.Success;
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(path, FileMode.Open);
			}
			catch (Exception)
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
				result = CacheResult.Failure;
				return result;
			}
			try
			{
				DataReader reader = new DataReader(fileStream);
				entry.Entry.Read(reader);
			}
			catch (StorageException)
			{
				result = CacheResult.Failure;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// A missing data file counts as 0 bytes.
		/// </summary>
		private long GetDataSize(EntryHandle entry)
		{
			FileInfo fileInfo = new FileInfo(Path.ChangeExtension(entry.Entry.FilePath, DataExtension));
			if (!fileInfo.Exists)
			{
				return 0L;
			}
			return fileInfo.Length;
		}

		/// <summary>
		/// Wraps a reference, so every copy of this struct shares the same CacheEntry, and changes
		/// such as Touch are seen through all copies.
		/// </summary>
		private struct EntryHandle
		{
			public CacheEntry Entry { get; private set; }

			public EntryHandle(CacheEntry entry)
			{
				Entry = entry;
			}
		}

		/// <summary>
		/// A class rather than a struct, so RefCount changes made through a dictionary lookup
		/// persist.
		/// </summary>
		private sealed class OpenGridEntry
		{
			public OpenGridEntry(FindResult grid)
			{
				Grid = grid;
				RefCount = 1;
			}

			public FindResult Grid { get; private set; }

			public int RefCount { get; set; }
		}
	}
}

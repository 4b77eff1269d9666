/*
 * Ties a set of cache entries to a lifetime and writes each entry's metadata file when the entry
 * expires or the scope ends. The constructor registers an inner tracker with the IExpiryRegistry
 * resolved from ServiceLocator, and Dispose unregisters it. Dispose saves every entry still
 * tracked before it unregisters. Clear drops tracked entries without writing anything. An entry
 * expires when its LastUpdated is at or before now minus the lifetime. With a 30 s lifetime, an
 * entry touched exactly 30 s ago already counts as expired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MoreLinq;
using Core;

namespace TerrainNodes
{
	internal sealed class ExpiryScope : IDisposable
	{
		private readonly ExpiryTracker tracker;

		public ExpiryScope(string extension, TimeSpan lifetime)
		{
			this.tracker = new ExpiryTracker(extension, lifetime);
			ServiceLocator.Resolve<IExpiryRegistry>().Register(this.tracker);
		}

		public void Dispose()
		{
			this.tracker.Dispose();
			ServiceLocator.Resolve<IExpiryRegistry>().Unregister(this.tracker);
		}

		public void Track(CacheEntry entry)
		{
			this.tracker.Add(entry);
		}

		public void Clear()
		{
			this.tracker.Clear();
		}

		private sealed class ExpiryTracker : IDisposable, IExpiring
		{
			private readonly string extension;

			private readonly TimeSpan lifetime;

			/// <summary>
			/// CacheEntry does not override equality, so this set holds distinct instances, and
			/// adding the same instance again has no effect.
			/// </summary>
			private readonly HashSet<CacheEntry> entries = new HashSet<CacheEntry>();

			public ExpiryTracker(string extension, TimeSpan lifetime)
			{
				this.extension = extension;
				this.lifetime = lifetime;
			}

			public void Dispose()
			{
				this.entries.ForEach(new Action<CacheEntry>(this.Save));
				this.entries.Clear();
			}

			public void Add(CacheEntry entry)
			{
				if (!this.entries.Contains(entry))
				{
					this.entries.Add(entry);
				}
			}

			public void Clear()
			{
				this.entries.Clear();
			}

			public bool HasExpiredEntries()
			{
				var cutoff = DateTime.Now - this.lifetime;
				return this.entries.Any(entry => entry.LastUpdated <= cutoff);
			}

			/// <summary>
			/// The expired entries are copied into a list first, so the set is not changed while it
			/// is being enumerated; each one is saved and then removed.
			/// </summary>
			public void RemoveExpired()
			{
				var cutoff = DateTime.Now - this.lifetime;
				var list = new List<CacheEntry>(this.entries.Where(entry => entry.LastUpdated <= cutoff));
				list.ForEach(new Action<CacheEntry>(this.Save));
				this.entries.ExceptWith(list);
			}

			private void Save(CacheEntry entry)
			{
				// FileMode.Create overwrites any existing file at this path, so the file always
				// holds the entry's latest state.
				string path = Path.ChangeExtension(entry.FilePath, this.extension);
				FileStream fileStream = new FileStream(path, FileMode.Create);
				DataWriter writer = new DataWriter(fileStream);
				entry.Write(writer);
				fileStream.Close();
			}
		}
	}
}

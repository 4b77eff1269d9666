/*
 * Keeps the metadata for one cached grid: its key, width and height, the time it was last touched,
 * and the source files it was built from, each with the timestamp and length seen at that time.
 * Read and Write mirror each other as five scoped sections in the same order: Id, Size, Access
 * time, Count, FileInfo. The count section comes before the file records so that Read knows how
 * many records to take back. Touch refreshes LastUpdated, and the expiry tracking and eviction
 * elsewhere in this code compare against that time.
 */
using System;
using System.Collections.Generic;
using Core;

namespace TerrainNodes
{
	internal sealed class CacheEntry : IBatchInfo
	{
		/// <summary>
		/// Used when loading from disk: only FilePath is set here, and Key, size, time and files
		/// stay unset until Read fills them.
		/// </summary>
		public CacheEntry(string filePath)
		{
			FilePath = filePath;
		}

		/// <summary>
		/// Used for a new entry, so LastUpdated starts at the local time of creation.
		/// </summary>
		public CacheEntry(string filePath, string key, int width, int height)
		{
			FilePath = filePath;
			Key = key;
			Width = width;
			Height = height;
			LastUpdated = DateTime.Now;
		}

		public void AddFile(CachedFile file)
		{
			this.files.Add(file);
		}

		/// <summary>
		/// Read appends each record to the existing file list, so the entry should come from the
		/// path-only constructor.
		/// </summary>
		public void Read(DataReader reader)
		{
			int num = 0;
			using (new SerializationScope(reader, this.idKey))
			{
				Key = reader.ReadString();
			}
			using (new SerializationScope(reader, this.sizeKey))
			{
				Width = reader.ReadInt32();
				Height = reader.ReadInt32();
			}
			using (new SerializationScope(reader, this.accessTimeKey))
			{
				LastUpdated = reader.ReadDateTime();
			}
			using (new SerializationScope(reader, this.countKey))
			{
				num = reader.ReadInt32();
			}
			// Each record is path, timestamp, length, in the same order that Write uses; changing
			// either side alone misaligns every later field.
			using (new SerializationScope(reader, this.fileInfoKey))
			{
				for (int i = 0; i < num; i++)
				{
					string filePath = reader.ReadString();
					DateTime timestamp = reader.ReadDateTime();
					long length = reader.ReadInt64();
					this.files.Add(new CachedFile(filePath, timestamp, length));
				}
			}
		}

		public void Serialize(DataWriter writer) => Write(writer);

		public void Deserialize(DataReader reader) => Read(reader);

		public void Write(DataWriter writer)
		{
			int count = this.files.Count;
			using (new SerializationScope(writer, this.idKey))
			{
				writer.WriteString(Key);
			}
			using (new SerializationScope(writer, this.sizeKey))
			{
				writer.WriteInt32(Width);
				writer.WriteInt32(Height);
			}
			using (new SerializationScope(writer, this.accessTimeKey))
			{
				writer.WriteDateTime(LastUpdated);
			}
			using (new SerializationScope(writer, this.countKey))
			{
				writer.WriteInt32(count);
			}
			using (new SerializationScope(writer, this.fileInfoKey))
			{
				for (int i = 0; i < count; i++)
				{
					CachedFile file = this.files[i];
					writer.WriteString(file.FilePath);
					writer.WriteDateTime(file.Timestamp);
					writer.WriteInt64(file.Length);
				}
			}
		}

		/// <summary>
		/// Updating this time keeps the entry from counting as expired and moves it to the back of
		/// the eviction order.
		/// </summary>
		public void Touch()
		{
			LastUpdated = DateTime.Now;
		}

		/// <summary>
		/// This is a base path; GridCacheStore and ExpiryScope swap its extension to reach the info
		/// and data files.
		/// </summary>
		public string FilePath { get; private set; }

		public string Key { get; private set; }

		public int Width { get; private set; }

		public int Height { get; private set; }

		public DateTime LastUpdated { get; private set; }

		public IEnumerable<CachedFile> Files
		{
			get
			{
				return this.files;
			}
		}

		private readonly int idKey = KeyRegistry.GetKey("Id");

		private readonly int countKey = KeyRegistry.GetKey("Count");

		private readonly int sizeKey = KeyRegistry.GetKey("Size");

		private readonly int accessTimeKey = KeyRegistry.GetKey("Access time");

		private readonly int fileInfoKey = KeyRegistry.GetKey("FileInfo");

		/// <summary>
		/// Files exposes this list itself, so callers that change a CachedFile change the entry
		/// too.
		/// </summary>
		private List<CachedFile> files = new List<CachedFile>();
	}
}

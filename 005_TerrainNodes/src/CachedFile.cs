/*
 * Records a source file path with the last-write timestamp and length seen for it, which are later
 * compared to detect stale cache entries.
 */
using System;

namespace TerrainNodes
{
	internal sealed class CachedFile
	{
		public CachedFile(string filePath, DateTime timestamp, long length)
		{
			FilePath = filePath;
			Timestamp = timestamp;
			Length = length;
		}

		public string FilePath { get; set; }

		public DateTime Timestamp { get; set; }

		public long Length { get; set; }
	}
}

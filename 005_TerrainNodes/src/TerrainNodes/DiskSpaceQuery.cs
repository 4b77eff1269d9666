using System;
using System.IO;

namespace TerrainNodes
{
	/// <summary>
	/// The free space of the disk a folder is on, for the grid cache's size budget.
	/// </summary>
	public static class DiskSpaceQuery
	{
		/// <summary>
		/// Known: the free space is known; Unknown: it isn't (no such disk).
		/// </summary>
		public enum FreeSpace
		{
			Known,
			Unknown
		}

		public static FreeSpace Query(string path, out ulong freeSpace)
		{
			freeSpace = 0;
			try
			{
				freeSpace = (ulong)new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace;
				return FreeSpace.Known;
			}
			catch (Exception e) when (e is ArgumentException || e is IOException)
			{
				return FreeSpace.Unknown;
			}
		}
	}
}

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
		/// const_0: the free space is known; const_1: it isn't (no such disk).
		/// </summary>
		public enum GEnum1
		{
			const_0,
			const_1
		}

		public static GEnum1 smethod_0(string path, out ulong freeSpace)
		{
			freeSpace = 0;
			try
			{
				freeSpace = (ulong)new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace;
				return GEnum1.const_0;
			}
			catch (Exception e) when (e is ArgumentException || e is IOException)
			{
				return GEnum1.const_1;
			}
		}
	}
}

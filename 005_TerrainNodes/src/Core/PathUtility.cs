using System.IO;

namespace Core
{
	public static class PathUtility
	{
		/// <summary>
		/// The full form of a file name typed by the user; an empty name stays empty.
		/// </summary>
		public static string NormalizePath(string path) => string.IsNullOrWhiteSpace(path) ? string.Empty : Path.GetFullPath(path.Trim());

		public static string ResolvePath(string path) => NormalizePath(path);
	}
}

using System;
using System.IO;
using Core;

namespace TerrainNodes
{
	/// <summary>
	/// Watches the file an import node reads (or every tile of its file pattern, in the pattern's
	/// folder and the folders below): when one is written, created, deleted or renamed, the node
	/// is told on the UI thread's next expiry poll, as when its settings change, so it imports again.
	/// </summary>
	public sealed class TileWatcher : IExpiring, IDisposable
	{
		public enum WatchMode
		{
			SingleFile,
			TileSet
		}

		private readonly NodeBase node;

		private readonly WatchMode mode;

		private FileSystemWatcher watcher;

		private string path;

		private volatile bool changed;

		public TileWatcher(NodeBase node, string path, WatchMode mode)
		{
			this.node = node;
			this.mode = mode;
			UpdatePath(path);
			ServiceLocator.Get<IExpiryRegistry>().Register(this);
		}

		/// <summary>
		/// Follows a new file name; the folder watched is the one holding the file, or for a
		/// pattern the folder before its first placeholder.
		/// </summary>
		public void UpdatePath(string path)
		{
			path = PathUtility.ResolvePath(path);
			if (path == this.path)
			{
				return;
			}
			this.path = path;
			watcher?.Dispose();
			watcher = null;
			string folder = path == "" ? null : Path.GetDirectoryName(path.IndexOf('$') < 0 ? path : path.Substring(0, path.IndexOf('$')));
			if (Directory.Exists(folder))
			{
				watcher = new FileSystemWatcher(folder) { IncludeSubdirectories = mode == WatchMode.TileSet };
				watcher.Changed += OnChanged;
				watcher.Created += OnChanged;
				watcher.Deleted += OnChanged;
				watcher.Renamed += (sender, e) => { OnChanged(sender, e); Check(e.OldFullPath); };
				watcher.EnableRaisingEvents = true;
			}
		}

		public bool HasExpiredEntries() => changed;

		public void RemoveExpired()
		{
			changed = false;
			ServiceLocator.Get<IMessageBus>().Publish(new NodeCommand(CommandKind.ParameterChanged, node));
		}

		public void Dispose()
		{
			watcher?.Dispose();
			ServiceLocator.Get<IExpiryRegistry>().Unregister(this);
		}

		private void OnChanged(object sender, FileSystemEventArgs e) => Check(e.FullPath);

		/// <summary>
		/// A tile is any file the pattern gives for some x and y; a folder one level above the
		/// tiles (a "$x" folder) counts too.
		/// </summary>
		private void Check(string changedPath)
		{
			changed |= mode == WatchMode.SingleFile ? string.Equals(changedPath, path, StringComparison.OrdinalIgnoreCase) : GridLayout.MatchesAnyCoordinate(changedPath, path) || GridLayout.HasOneLessSeparator(changedPath, path);
		}
	}
}

/*
 * Exports a node's data to files on a background thread and reports progress while it runs. Each
 * subclass supplies StartExport, which passes its export routine to StartWorker. StartWorker
 * resets doneUnits and stopRequested and runs the routine on a thread from the resolved
 * IThreadFactory. When the routine returns true it sets doneUnits to TotalUnits; otherwise it
 * calls the failure action. The worker thread, Progress and StopWorker all share doneUnits and
 * stopRequested, and subclasses pass these by reference into their native export calls. The static
 * path helpers classify a user path and its extension, and ResolveFileInfo combines them with the
 * subclass's DetectFormat and ExtensionTable.
 */
using GridNative;
using Core;
using Graph;
using NodeAssembly.Data.Nodes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
namespace TerrainNodes
{
    public abstract class ExportJobBase : JobBase
    {
        /// <summary>
        /// Result of ClassifyPath. Rooted needs a leading doubled separator and an existing folder;
        /// such a path whose folder is absent gives MissingDirectory instead.
        /// </summary>
        public enum PathKind
        {
            Rooted,
            Relative,
            Invalid,
            MissingDirectory
        }
        /// <summary>
        /// Result of ClassifyExtension and DetectFormat. ResolveFileInfo reports CaseMismatch as
        /// Ambiguous, and uses Directory as filler when the path itself is unusable.
        /// </summary>
        public enum PathStatus
        {
            FileName,
            Directory,
            Ambiguous,
            CaseMismatch,
            UnknownExtension
        }
        /// <summary>
        /// Maps a file extension to the channel it selects; ResolveFileInfo reads Channel and
        /// Extension from the entries of ExtensionTable.
        /// </summary>
        protected struct FormatEntry
        {
            public ChannelKind Channel;

            public string Extension;

            public int Order;

            public FormatEntry(ChannelKind channel, string extension, int order = 0)
            {
                this.Channel = channel;
                this.Extension = extension;
                this.Order = order;
            }
        }
        /// <summary>
        /// Returned by the default ProgressOffset; the tile jobs override that property with their
        /// count of completed tile units.
        /// </summary>
        private readonly int baseOffset;

        /// <summary>
        /// Cached value of event id 2 from the event bus. It is refreshed on every EventRaised and
        /// passed to the grid and mesh native export calls.
        /// </summary>
        protected uint exportFlags;

        protected Thread worker;

        /// <summary>
        /// Units done by the current export, written through a ref parameter by the native export.
        /// StartWorker sets it to 0 before a run and to TotalUnits after a successful one.
        /// </summary>
        protected int doneUnits;

        /// <summary>
        /// Non-zero asks the running export to stop. It is passed by ref, so the native call gets
        /// the field itself rather than a copy of it.
        /// </summary>
        protected int stopRequested;
        public abstract void StartExport(Action onFailure);
        public abstract PathStatus DetectFormat(string path);
        public abstract ConnectorKind SourceKind
        {
            get;
        }
        public abstract string OutputPath
        {
            get;
        }
        public abstract float Weight
        {
            get;
        }
        protected abstract int TotalUnits
        {
            get;
        }
        private IThreadFactory ThreadFactory
        {
            get
            {
                return ServiceLocator.Resolve<IThreadFactory>();
            }
        }
        /// <summary>
        /// Fraction of TotalUnits done, counting both the current call's units and ProgressOffset.
        /// With TotalUnits 6144, an offset of 2048 and doneUnits 512, it gives 2560/6144, about
        /// 0.42.
        /// </summary>
        public float Progress
        {
            get
            {
                return (float)(this.doneUnits + this.ProgressOffset) / (float)this.TotalUnits;
            }
        }
        public bool IsWorkerFinished
        {
            get
            {
                // Requires StartWorker to have run, because worker is null until then.
                return this.worker.ThreadState == System.Threading.ThreadState.Stopped;
            }
        }
        public bool HasSession
        {
            get
            {
                // True when a linked source node exists and its state is anything other than None.
                return this.SourceNode != null && this.SourceNode.GEnum125_0 != NodeState.None;
            }
        }
        public bool IsExporting
        {
            get
            {
                return this.SourceNode != null && this.SourceNode.GEnum125_0 == NodeState.Changed;
            }
        }
        protected virtual int ProgressOffset
        {
            get
            {
                return this.baseOffset;
            }
        }
        protected ConnectorId ConnectorIdentifier
        {
            get
            {
                // Takes the Id of this node's first forward connector. First throws if there is
                // none, and SourceNode, HasSession and IsExporting all read through here.
                return (ConnectorId)base.Node.ForwardNodes.First<ConnectorDefinition>().Id;
            }
        }
        protected NodeBase SourceNode
        {
            get
            {
                // Gives null when no link uses that connector id, so callers check for null before
                // reading the node's state.
                ConnectorLink link = base.Node.FindFirstLink<ConnectorId>(this.ConnectorIdentifier);
                return (link == null) ? null : ConnectorExtensions2.ToNode(link);
            }
        }
        protected virtual List<FormatEntry> ExtensionTable
        {
            get
            {
                // Null means there is no extension-to-channel mapping; ResolveFileInfo then
                // returns Ambiguous with no channel.
                return null;
            }
        }
        public ExportJobBase(NodeBase node, NodeCallback callback) : base(node, callback)
        {
            // Reads the current id right away, so exportFlags is set before the first event
            // arrives. Dispose must run to drop this subscription.
            IEventBus eventBus = ServiceLocator.Resolve<IEventBus>();
            eventBus.EventRaised += new Action(this.OnSettingsChanged);
            this.exportFlags = eventBus.GetEventId(2);
        }
        public override void Dispose()
        {
            // A new delegate for the same method and target compares equal to the one added in the
            // constructor, so this removes that handler.
            ServiceLocator.Resolve<IEventBus>().EventRaised -= new Action(this.OnSettingsChanged);
            base.Dispose();
        }
        private void OnSettingsChanged()
        {
            IEventBus eventBus = ServiceLocator.Resolve<IEventBus>();
            this.exportFlags = eventBus.GetEventId(2);
        }
        public override ITask CreateExportTask()
        {
            // The task writes nothing itself; it only sets this node's state to Changed.
            return new ActionTask("Export data", new Action(this.MarkChanged));
        }
        private void MarkChanged()
        {
            base.Node.GEnum125_0 = NodeState.Changed;
        }
        public override ITask CreateLiveTask()
        {
            return new JobBase.ExportStatusCommand(base.Node);
        }
        /// <summary>
        /// Hooks that run around an export; MeshExportJob overrides them to lock and unlock its
        /// input grid.
        /// </summary>
        public virtual void OnExportStarting()
        {
        }
        public virtual void OnExportStopped()
        {
        }
        public override void OnModeChanged()
        {
            // Moves this node from Changed to Pending once the source node is no longer Changed;
            // a node without a source stays as it is.
            if (base.Node.GEnum125_0 == NodeState.Changed && this.SourceNode != null && this.SourceNode.GEnum125_0 != NodeState.Changed)
            {
                base.Node.GEnum125_0 = NodeState.Pending;
            }
        }
        public void StopWorker()
        {
            // The flag is set before joining so the running export can see the request. Join then
            // blocks the caller until the thread ends, and fails if StartWorker never ran.
            this.stopRequested = 1;
            this.worker.Join();
        }
        /// <summary>
        /// A path is Rooted only when it begins with a doubled separator (any mix of / and \),
        /// which is rewritten as a leading double backslash. Every other valid path, including one
        /// with a drive letter, is Relative. For example, "//srv/out/a.png" becomes
        /// "\\srv/out/a.png" and is Rooted if that folder exists, else MissingDirectory.
        /// </summary>
        public static PathKind ClassifyPath(string path)
        {
            try
            {
                bool flag = false;
                string text = path;
                // Doubled separators later in the path also become '?', and the text with those
                // marks is what GetFullPath receives.
                text = text.Replace("\\\\", "?");
                text = text.Replace("//", "?");
                text = text.Replace("/\\", "?");
                text = text.Replace("\\/", "?");
                if (text.FirstOrDefault<char>() == '?')
                {
                    text = text.Remove(0, 1);
                    text = text.Insert(0, "\\");
                    text = text.Insert(0, "\\");
                    flag = true;
                }
                // ".", "..", an empty path, a path with leading spaces and a path made only of
                // dots such as "..." are all Invalid.
                if (text == ".")
                {
                    return PathKind.Invalid;
                }
                if (text == "..")
                {
                    return PathKind.Invalid;
                }
                string text2 = text.TrimStart(new char[]
                {
                    ' '
                });
                if (!text.Equals(text2) || text == "")
                {
                    return PathKind.Invalid;
                }
                if (text2.TrimStart(new char[]
                {
                    '.'
                }) == "")
                {
                    return PathKind.Invalid;
                }
                string fullPath = Path.GetFullPath(text2);
                string fileName = Path.GetFileName(fullPath);
                string directoryName = Path.GetDirectoryName(fullPath);
                // A path that ends in a separator has no file name, so it is Invalid.
                if (fileName == "")
                {
                    return PathKind.Invalid;
                }
                if (flag && !Directory.Exists(directoryName))
                {
                    return PathKind.MissingDirectory;
                }
                return flag ? PathKind.Rooted : PathKind.Relative;
            }
            catch (Exception ex)
            {
                // Only these path-format exceptions map to Invalid; any other exception is
                // rethrown with its stack trace intact.
                if (!(ex is ArgumentException) && !(ex is System.Security.SecurityException) && !(ex is NotSupportedException) && !(ex is PathTooLongException))
                {
                    throw;
                }
                return PathKind.Invalid;
            }
        }
        /// <summary>
        /// The extension is checked against the candidates ignoring case first, then exactly. With
        /// {".fbx"}, "a.png" is UnknownExtension, "a.FBX" is CaseMismatch and "a.fbx" is Ambiguous.
        /// An empty path is Directory.
        /// </summary>
        public static PathStatus ClassifyExtension(string path, IEnumerable<string> extensions)
        {
            if (path == "")
            {
                return PathStatus.Directory;
            }
            if (Path.HasExtension(path))
            {
                // A name ending in a dot counts as a bare file name, so ChangeExtensionIfNeeded
                // adds the extension to it.
                if (path.Last<char>() == '.')
                {
                    return PathStatus.FileName;
                }
                string extension = Path.GetExtension(path);
                if (!extensions.Any((string candidate) => string.Compare(candidate, extension, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    return PathStatus.UnknownExtension;
                }
                if (extensions.Any((string candidate) => string.Compare(candidate, extension, StringComparison.Ordinal) == 0))
                {
                    return PathStatus.Ambiguous;
                }
                return PathStatus.CaseMismatch;
            }
            else
            {
                // With no extension, a path ending in a separator, a name with leading spaces or
                // an empty name is Directory; anything else is a bare FileName.
                if (path.Last<char>() != '/' && path.Last<char>() != '\\')
                {
                    string fileName = Path.GetFileName(path);
                    string text = fileName.TrimStart(new char[]
                    {
                        ' '
                    });
                    if (fileName.Equals(text) && fileName != "")
                    {
                        return PathStatus.FileName;
                    }
                }
                return PathStatus.Directory;
            }
        }
        /// <summary>
        /// Returns the path kind, the format status and, when the extension is recognised and
        /// ExtensionTable is set, the extension's channel. A path classified Invalid or
        /// MissingDirectory returns early with Directory and no channel, before DetectFormat runs.
        /// </summary>
        public Tuple<PathKind, PathStatus, ChannelKind?> ResolveFileInfo(string path)
        {
            PathKind pathKind = ExportJobBase.ClassifyPath(path);
            if (pathKind == PathKind.Invalid || pathKind == PathKind.MissingDirectory)
            {
                return new Tuple<PathKind, PathStatus, ChannelKind?>(pathKind, PathStatus.Directory, null);
            }
            PathStatus pathStatus = this.DetectFormat(path);
            if (pathStatus == PathStatus.Directory || pathStatus == PathStatus.FileName)
            {
                return new Tuple<PathKind, PathStatus, ChannelKind?>(pathKind, pathStatus, null);
            }
            if (pathStatus == PathStatus.UnknownExtension)
            {
                return new Tuple<PathKind, PathStatus, ChannelKind?>(pathKind, PathStatus.UnknownExtension, null);
            }
            // Only Ambiguous or CaseMismatch get this far, and both are reported as Ambiguous.
            string extension = Path.GetExtension(path);
            if (this.ExtensionTable == null)
            {
                return new Tuple<PathKind, PathStatus, ChannelKind?>(pathKind, PathStatus.Ambiguous, null);
            }
            // Takes the last table entry whose extension matches ignoring case. Last throws when
            // nothing matches, so the table must cover every extension DetectFormat accepts.
            ChannelKind value = (
                from entry in this.ExtensionTable
                where string.Compare(entry.Extension, extension, StringComparison.OrdinalIgnoreCase) == 0
                select entry.Channel).Last<ChannelKind>();
            return new Tuple<PathKind, PathStatus, ChannelKind?>(pathKind, PathStatus.Ambiguous, new ChannelKind?(value));
        }
        /// <summary>
        /// Directory and UnknownExtension paths come back unchanged. A bare file name gets the
        /// extension, and a known extension is replaced only when it differs ignoring case. With
        /// {".fbx", ".obj"} and ".fbx": "mesh" and "mesh.obj" both become "mesh.fbx", while
        /// "mesh.FBX" is kept.
        /// </summary>
        public static string ChangeExtensionIfNeeded(string path, string extension, IEnumerable<string> extensions)
        {
            PathStatus pathStatus = ExportJobBase.ClassifyExtension(path, extensions);
            if (pathStatus == PathStatus.Directory)
            {
                return path;
            }
            if (pathStatus == PathStatus.UnknownExtension)
            {
                return path;
            }
            if (pathStatus == PathStatus.FileName)
            {
                if (path.Last<char>() == '.')
                {
                    // For a name ending in a dot, another dot is put in front of the extension
                    // before ChangeExtension is called.
                    string dottedExtension = extension.Insert(0, ".");
                    return Path.ChangeExtension(path, dottedExtension);
                }
                return Path.ChangeExtension(path, extension);
            }
            else
            {
                if (string.Compare(Path.GetExtension(path), extension, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return Path.ChangeExtension(path, extension);
                }
                return path;
            }
        }
        /// <summary>
        /// Creates the parent folder of the full path when it is missing. Any failure propagates,
        /// and the tile jobs turn it into a failed export.
        /// </summary>
        public void EnsureDirectory(string path)
        {
            string directoryName = Path.GetDirectoryName(Path.GetFullPath(path));
            try
            {
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public string ResolveOutputPath(IFileSettings settings)
        {
            // Resolves the path through the FileName and FilePattern connectors, passing along the
            // FileName from the settings.
            return this.ResolveString(ConnectorId.FileName, ConnectorId.FilePattern, settings.FileName);
        }
        /// <summary>
        /// Both counters are reset before the thread exists, so Progress starts from the offset
        /// alone. On success, doneUnits becomes TotalUnits; on failure, fallback runs on the worker
        /// thread. Calling this again replaces worker and resets both counters, even while an
        /// earlier worker is still running.
        /// </summary>
        protected void StartWorker(Func<bool> predicate, Action fallback)
        {
            this.doneUnits = 0;
            this.stopRequested = 0;
            this.worker = this.ThreadFactory.imethod_0(delegate
            {
                if (predicate())
                {
                    this.doneUnits = this.TotalUnits;
                    return;
                }
                fallback();
            });
            this.worker.Start();
        }
    }
}

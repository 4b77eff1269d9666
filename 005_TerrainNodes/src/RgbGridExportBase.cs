/*
 * Exports a colour map grid to a BMP, TGA, PNG or TIFF file on a worker thread. It follows the
 * same lock, export and unlock sequence as the height grid exporter, but has no height range
 * handling. The grid is the node value stored under ConnectorIdentifier, and progress is counted
 * in grid rows through TotalUnits and doneUnits.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TerrainNodes
{
	public class RgbGridExportBase : ExportJobBase
	{
		public bool HasColorMap
		{
			get
			{
				return ((JobBase)this).Node.ContainsLinks(ConnectorId.PrimaryInputColorMap);
			}
		}

		/// <summary>
		/// Reports Unconnected when the node has no link on its primary colour map input.
		/// </summary>
		public override ConnectorKind SourceKind
		{
			get
			{
				if (!HasColorMap)
				{
					return ConnectorKind.Unconnected;
				}
				return ConnectorKind.ColorMap;
			}
		}

		public ExportSettings Settings
		{
			get
			{
				return (ExportSettings)((JobBase)this).Node.Settings;
			}
		}

		public override string OutputPath
		{
			get
			{
				return PathUtility.NormalizePath(ResolveOutputPath(Settings));
			}
		}

		public override float Weight
		{
			get
			{
				return GridOperations.GetGridCompletionRate(Grid);
			}
		}

		/// <summary>
		/// Only four 8-bit channels are listed, each with 0 as its third argument. GetExtension
		/// throws through Enumerable.First for any other channel, such as Png16.
		/// </summary>
		protected override List<ExportJobBase.FormatEntry> ExtensionTable
		{
			get
			{
				return new List<ExportJobBase.FormatEntry>
				{
					new ExportJobBase.FormatEntry(ChannelKind.Bmp8, ".bmp", 0),
					new ExportJobBase.FormatEntry(ChannelKind.Tga8, ".tga", 0),
					new ExportJobBase.FormatEntry(ChannelKind.Png8, ".png", 0),
					new ExportJobBase.FormatEntry(ChannelKind.Tiff8, ".tif", 0)
				};
			}
		}

		/// <summary>
		/// Casts whatever value the node holds for ConnectorIdentifier, so the cast throws if that
		/// value is of another type.
		/// </summary>
		protected GridHandle Grid
		{
			get
			{
				return (GridHandle)((JobBase)this).Node.GetValue<ConnectorId>(ConnectorIdentifier);
			}
		}

		protected override int TotalUnits
		{
			get
			{
				return GridOperations.GetGridHeight(Grid);
			}
		}

		public RgbGridExportBase(NodeBase node, NodeCallback callback) : base(node, callback)
		{
		}

		public override void StartExport(Action onCompleted)
		{
			Func<bool> e = ExportImage;
			StartWorker(e, onCompleted);
		}

		/// <summary>
		/// The lock taken here is released in OnExportStopped. Both hooks read Grid again from the
		/// node instead of keeping one handle.
		/// </summary>
		public override void OnExportStarting()
		{
			base.OnExportStarting();
			GridOperations.LockGrid(Grid);
		}

		public override void OnExportStopped()
		{
			base.OnExportStopped();
			GridOperations.UnlockGrid(Grid);
		}

		public override PathStatus DetectFormat(string path)
		{
			return ExportJobBase.ClassifyExtension(path, ExtensionTable.Select((ExportJobBase.FormatEntry entry) => entry.Extension));
		}

		public string BuildFileName(string path, ChannelKind channel)
		{
			return ExportJobBase.ChangeExtensionIfNeeded(path, GetExtension(channel), ExtensionTable.Select((ExportJobBase.FormatEntry entry) => entry.Extension));
		}

		private string GetExtension(ChannelKind channel)
		{
			return ExtensionTable.First((ExportJobBase.FormatEntry entry) => entry.Channel == channel).Extension;
		}

		private bool ExportImage()
		{
			GridHandle grid = Grid;
			// OutputPath normalizes the path resolved from the settings, the same steps the height
			// exporter repeats inline.
			string outputPath = OutputPath;
			string formatName = EnumNames.GetName<ChannelKind>(Settings.FileFormat);
			bool flag = true;
			return GridOperations.ExportRgbGrid(grid, outputPath, formatName, flag, ref doneUnits, ref stopRequested);
		}
	}
}

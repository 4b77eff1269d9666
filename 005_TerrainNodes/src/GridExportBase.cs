/*
 * Exports a terrain height grid to an image or raw file on a worker thread, picking the file
 * extension from a fixed channel-to-extension table. StartExport hands ExportHeightmap to the
 * worker. OnExportStarting locks the grid and OnExportStopped unlocks it, so the two hooks must
 * stay paired around the export. Progress is counted in grid rows: TotalUnits is the grid height,
 * and doneUnits is passed by reference to the export call.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TerrainNodes
{
	public class GridExportBase : ExportJobWithSource
	{
		public override string OutputPath
		{
			get
			{
				return PathUtility.NormalizePath(ResolveOutputPath(Settings));
			}
		}

		public HeightmapExportSettings Settings
		{
			get
			{
				return (HeightmapExportSettings)((JobBase)this).Node.Settings;
			}
		}

		public float Weight
		{
			get
			{
				return -100000f;
			}
		}

		public float UpperBound
		{
			get
			{
				return 100000f;
			}
		}

		public float UnitScale
		{
			get
			{
				return 1f;
			}
		}

		protected override int TotalUnits
		{
			get
			{
				return GridOperations.GetGridHeight(Grid);
			}
		}

		/// <summary>
		/// A new list is built on every access. Several channels share an extension, such as Png8
		/// and Png16 both using .png. Each Tiff channel appears twice, so a lookup by channel with
		/// First returns the earlier .tif row and never the .tiff row.
		/// </summary>
		protected override List<ExportJobBase.FormatEntry> ExtensionTable
		{
			get
			{
				return new List<ExportJobBase.FormatEntry>
				{
					new ExportJobBase.FormatEntry(ChannelKind.Bmp8, ".bmp", 8),
					new ExportJobBase.FormatEntry(ChannelKind.Tga8, ".tga", 8),
					new ExportJobBase.FormatEntry(ChannelKind.Png8, ".png", 8),
					new ExportJobBase.FormatEntry(ChannelKind.Png16, ".png", 16),
					new ExportJobBase.FormatEntry(ChannelKind.Tiff8, ".tif", 8),
					new ExportJobBase.FormatEntry(ChannelKind.Tiff16, ".tif", 16),
					new ExportJobBase.FormatEntry(ChannelKind.Tiff32, ".tif", 32),
					new ExportJobBase.FormatEntry(ChannelKind.Tiff8, ".tiff", 8),
					new ExportJobBase.FormatEntry(ChannelKind.Tiff16, ".tiff", 16),
					new ExportJobBase.FormatEntry(ChannelKind.Tiff32, ".tiff", 32),
					new ExportJobBase.FormatEntry(ChannelKind.Exr32, ".exr", 32),
					new ExportJobBase.FormatEntry(ChannelKind.Raw16, ".raw", 16),
					new ExportJobBase.FormatEntry(ChannelKind.Raw32, ".raw", 32)
				};
			}
		}

		public GridExportBase(NodeBase node, NodeCallback callback) : base(node, callback)
		{
		}

		public override ExportJobBase.PathStatus DetectFormat(string path)
		{
			return ExportJobBase.ClassifyExtension(path, ExtensionTable.Select((ExportJobBase.FormatEntry entry) => entry.Extension));
		}

		public string BuildFileName(string path, ChannelKind channel)
		{
			return ExportJobBase.ChangeExtensionIfNeeded(path, GetExtension(channel), ExtensionTable.Select((ExportJobBase.FormatEntry entry) => entry.Extension));
		}

		public override void StartExport(Action onCompleted)
		{
			Func<bool> e = ExportHeightmap;
			StartWorker(e, onCompleted);
		}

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

		/// <summary>
		/// Returns the third FormatEntry argument of the first matching row, for example 16 for
		/// Tiff16. Enumerable.First throws if the channel is not in the table.
		/// </summary>
		public int FindFormatIndex(ChannelKind channel)
		{
			return ExtensionTable.First((ExportJobBase.FormatEntry entry) => entry.Channel == channel).Order;
		}

		/// <summary>
		/// Weight and UpperBound are passed as the last two arguments, next to the settings value
		/// for the MinHeight connector.
		/// </summary>
		public float GetMinHeight(HeightmapExportSettings settings)
		{
			return GetConnectorValue(ConnectorId.MinHeight, settings.MinimumHeight, Weight, UpperBound);
		}

		public float GetMaxHeight(HeightmapExportSettings settings)
		{
			return GetConnectorValue(ConnectorId.MaxHeight, settings.MaximumHeight, Weight, UpperBound);
		}

		private string GetExtension(ChannelKind channel)
		{
			return ExtensionTable.First((ExportJobBase.FormatEntry entry) => entry.Channel == channel).Extension;
		}

		private bool ExportHeightmap()
		{
			GridHandle grid = Grid;
			string outputPath = PathUtility.NormalizePath(ResolveOutputPath(Settings));
			string formatName = EnumNames.GetName<ChannelKind>(Settings.FileFormat);
			bool flag = true;
			bool useMinAndMax;
			float minHeight;
			float maxHeight;
			// Without a primary terrain input, the settings are ignored: the height range is
			// forced to 0 through 1, and min/max scaling is always turned on.
			if (HasPrimaryInputTerrain)
			{
				useMinAndMax = Settings.UseMinAndMaxHeights;
				minHeight = GetMinHeight(Settings);
				maxHeight = GetMaxHeight(Settings);
			}
			else
			{
				useMinAndMax = true;
				minHeight = 0f;
				maxHeight = 1f;
			}
			// flag is always true here. doneUnits and stopRequested are passed by reference, so
			// the export call works on this job's own fields rather than on copies.
			return GridOperations.ExportGrid(grid, outputPath, formatName, flag, useMinAndMax, minHeight, maxHeight, ref doneUnits, ref stopRequested, exportFlags);
		}
	}
}

using System.Globalization;
using System.Resources;

namespace TerrainNodes
{
	/// <summary>
	/// The descriptions of undoable node edits.
	/// </summary>
	internal static class CommandStrings
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("TerrainNodes.CommandStrings", typeof(CommandStrings).Assembly));

		internal static CultureInfo Culture { get; set; }

		internal static string AddColor => ResourceManager.GetString("AddColor", Culture);

		internal static string ChangeColor => ResourceManager.GetString("ChangeColor", Culture);

		internal static string ChangeColorRamp => ResourceManager.GetString("ChangeColorRamp", Culture);

		internal static string ChangeColorRampType => ResourceManager.GetString("ChangeColorRampType", Culture);

		internal static string ChangeColorValue => ResourceManager.GetString("ChangeColorValue", Culture);

		internal static string ChangeMaxHeight => ResourceManager.GetString("ChangeMaxHeight", Culture);

		internal static string ChangeMinHeight => ResourceManager.GetString("ChangeMinHeight", Culture);

		internal static string ChangeNodeName => ResourceManager.GetString("ChangeNodeName", Culture);

		internal static string ClearMask => ResourceManager.GetString("ClearMask", Culture);

		internal static string CreateCustomNodeModel => ResourceManager.GetString("CreateCustomNodeModel", Culture);

		internal static string KeepContentNewSizeMask => ResourceManager.GetString("KeepContentNewSizeMask", Culture);

		internal static string PaintMask => ResourceManager.GetString("PaintMask", Culture);

		internal static string PointToManualCurve => ResourceManager.GetString("PointToManualCurve", Culture);

		internal static string RemoveColor => ResourceManager.GetString("RemoveColor", Culture);

		internal static string RenameComponentParameterNode => ResourceManager.GetString("RenameComponentParameterNode", Culture);

		internal static string UpdateComponentParameterNode => ResourceManager.GetString("UpdateComponentParameterNode", Culture);

		internal static string UpdateCurve => ResourceManager.GetString("UpdateCurve", Culture);

		internal static string UpdateNode => ResourceManager.GetString("UpdateNode", Culture);

		internal static string UpdatePaintedMask => ResourceManager.GetString("UpdatePaintedMask", Culture);
	}
}

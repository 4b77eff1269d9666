using System.Drawing;
using System.Globalization;
using System.Resources;

namespace App.Diagram
{
	/// <summary>
	/// The cursors and texts of the canvas and its controls.
	/// </summary>
	internal static class CursorResources
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("App.Diagram.CursorResources", typeof(CursorResources).Assembly));

		internal static CultureInfo Culture { get; set; }

		internal static Bitmap PanCursor => (Bitmap)ResourceManager.GetObject("PanCursor", Culture);

		internal static Bitmap RotateCursor => (Bitmap)ResourceManager.GetObject("RotateCursor", Culture);

		internal static Bitmap ZoomCursor => (Bitmap)ResourceManager.GetObject("ZoomCursor", Culture);

		internal static Bitmap InsertNodeCursor => (Bitmap)ResourceManager.GetObject("InsertNodeCursor", Culture);

		internal static Bitmap InvalidNodeFlag => (Bitmap)ResourceManager.GetObject("InvalidNodeFlag", Culture);

		internal static string AddCommentEntry => ResourceManager.GetString("AddCommentEntry", Culture);

		internal static string AlignNodes => ResourceManager.GetString("AlignNodes", Culture);

		internal static string ComponentCreation => ResourceManager.GetString("ComponentCreation", Culture);

		internal static string CreateComponent => ResourceManager.GetString("CreateComponent", Culture);

		internal static string CreateGroupText => ResourceManager.GetString("CreateGroupText", Culture);

		internal static string DisableButtonTooltip => ResourceManager.GetString("DisableButtonTooltip", Culture);

		internal static string DisableGroupEntry => ResourceManager.GetString("DisableGroupEntry", Culture);

		internal static string EditCommentEntry => ResourceManager.GetString("EditCommentEntry", Culture);

		internal static string EditGroupSettings => ResourceManager.GetString("EditGroupSettings", Culture);

		internal static string EnableGroupEntry => ResourceManager.GetString("EnableGroupEntry", Culture);

		internal static string EnableNodeText => ResourceManager.GetString("EnableNodeText", Culture);

		internal static string EnableNodeTitle => ResourceManager.GetString("EnableNodeTitle", Culture);

		internal static string GroupToolTipNode => ResourceManager.GetString("GroupToolTipNode", Culture);

		internal static string GroupToolTipNodes => ResourceManager.GetString("GroupToolTipNodes", Culture);

		internal static string LockViewToNode => ResourceManager.GetString("LockViewToNode", Culture);

		internal static string NameAlreadyUsed => ResourceManager.GetString("NameAlreadyUsed", Culture);

		internal static string NewComponent => ResourceManager.GetString("NewComponent", Culture);

		internal static string NotPossibleToCreateComponent => ResourceManager.GetString("NotPossibleToCreateComponent", Culture);

		internal static string ObjectIsDisabled => ResourceManager.GetString("ObjectIsDisabled", Culture);

		internal static string ObjectIsEnabled => ResourceManager.GetString("ObjectIsEnabled", Culture);

		internal static string RenameEntry => ResourceManager.GetString("RenameEntry", Culture);

		internal static string SpaceNodesEvenly => ResourceManager.GetString("SpaceNodesEvenly", Culture);

		internal static string UnableToRenameNode => ResourceManager.GetString("UnableToRenameNode", Culture);

		internal static string UnlockView => ResourceManager.GetString("UnlockView", Culture);
	}
}

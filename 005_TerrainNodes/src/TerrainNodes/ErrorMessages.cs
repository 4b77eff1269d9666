using System.Globalization;
using System.Resources;

namespace TerrainNodes
{
	/// <summary>
	/// The error texts of imports, mask loading and formulas.
	/// </summary>
	internal static class ErrorMessages
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("TerrainNodes.ErrorMessages", typeof(ErrorMessages).Assembly));

		internal static CultureInfo Culture { get; set; }

		internal static string ColorMapImportFileDoesNotExist => ResourceManager.GetString("ColorMapImportFileDoesNotExist", Culture);

		internal static string ColorMapImportFileNameIsEmpty => ResourceManager.GetString("ColorMapImportFileNameIsEmpty", Culture);

		internal static string MaskImportFileDoesNotExist => ResourceManager.GetString("MaskImportFileDoesNotExist", Culture);

		internal static string MaskImportFileNameIsEmpty => ResourceManager.GetString("MaskImportFileNameIsEmpty", Culture);

		internal static string ScriptError_ComputeShaderDoesNotCompile => ResourceManager.GetString("ScriptError_ComputeShaderDoesNotCompile", Culture);

		internal static string ScriptError_EmptyFormula => ResourceManager.GetString("ScriptError_EmptyFormula", Culture);

		internal static string ScriptError_MissingRightBracket => ResourceManager.GetString("ScriptError_MissingRightBracket", Culture);

		internal static string ScriptError_MissingRightParenthesis => ResourceManager.GetString("ScriptError_MissingRightParenthesis", Culture);

		internal static string ScriptError_NumberIsTooBig => ResourceManager.GetString("ScriptError_NumberIsTooBig", Culture);

		internal static string ScriptError_NumberOrVariableExpected => ResourceManager.GetString("ScriptError_NumberOrVariableExpected", Culture);

		internal static string ScriptError_OutputAlreadyComputed => ResourceManager.GetString("ScriptError_OutputAlreadyComputed", Culture);

		internal static string ScriptError_OutputNotComputed => ResourceManager.GetString("ScriptError_OutputNotComputed", Culture);

		internal static string ScriptError_SyntaxError => ResourceManager.GetString("ScriptError_SyntaxError", Culture);

		internal static string ScriptError_TooFewArguments => ResourceManager.GetString("ScriptError_TooFewArguments", Culture);

		internal static string ScriptError_TooManyArguments => ResourceManager.GetString("ScriptError_TooManyArguments", Culture);

		internal static string ScriptError_UnknownError => ResourceManager.GetString("ScriptError_UnknownError", Culture);

		internal static string TerrainImportFileDoesNotExist => ResourceManager.GetString("TerrainImportFileDoesNotExist", Culture);

		internal static string TerrainImportFileNameIsEmpty => ResourceManager.GetString("TerrainImportFileNameIsEmpty", Culture);

		internal static string UnableToLoadTextureInfo => ResourceManager.GetString("UnableToLoadTextureInfo", Culture);

		internal static string UnableToReadMaskFile => ResourceManager.GetString("UnableToReadMaskFile", Culture);
	}
}

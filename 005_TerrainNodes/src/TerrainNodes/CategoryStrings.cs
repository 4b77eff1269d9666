using System.Globalization;
using System.Resources;

namespace TerrainNodes
{
	/// <summary>
	/// The names of the palette's node categories.
	/// </summary>
	internal static class CategoryStrings
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("TerrainNodes.CategoryStrings", typeof(CategoryStrings).Assembly));

		internal static CultureInfo Culture { get; set; }

		internal static string Calculation => ResourceManager.GetString("Calculation", Culture);

		internal static string Color => ResourceManager.GetString("Color", Culture);

		internal static string ComponentLibrary => ResourceManager.GetString("ComponentLibrary", Culture);

		internal static string Components => ResourceManager.GetString("Components", Culture);

		internal static string CustomNodeLibrary => ResourceManager.GetString("CustomNodeLibrary", Culture);

		internal static string CustomNodes => ResourceManager.GetString("CustomNodes", Culture);

		internal static string Input => ResourceManager.GetString("Input", Culture);

		internal static string MaskComposition => ResourceManager.GetString("MaskComposition", Culture);

		internal static string MaskGeneration => ResourceManager.GetString("MaskGeneration", Culture);

		internal static string MaskTransformation => ResourceManager.GetString("MaskTransformation", Culture);

		internal static string Output => ResourceManager.GetString("Output", Culture);

		internal static string Simulation => ResourceManager.GetString("Simulation", Culture);

		internal static string TerrainComposition => ResourceManager.GetString("TerrainComposition", Culture);

		internal static string TerrainGeneration => ResourceManager.GetString("TerrainGeneration", Culture);

		internal static string TerrainTransformation => ResourceManager.GetString("TerrainTransformation", Culture);
	}
}

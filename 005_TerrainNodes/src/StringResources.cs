using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace TerrainNodes
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	internal sealed class StringResources
	{
		private static ResourceManager resourceManager;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
				{
					resourceManager = new ResourceManager("TerrainNodes.StringResources", typeof(StringResources).Assembly);
				}
				return resourceManager;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static string ColorMap => ResourceManager.GetString("ColorMap", resourceCulture);

		internal static string Disabled => ResourceManager.GetString("Disabled", resourceCulture);

		internal static string Float => ResourceManager.GetString("Float", resourceCulture);

		internal static string Heights => ResourceManager.GetString("Heights", resourceCulture);

		internal static string Mask => ResourceManager.GetString("Mask", resourceCulture);

		internal static string Max => ResourceManager.GetString("Max", resourceCulture);

		internal static string Meters => ResourceManager.GetString("Meters", resourceCulture);

		internal static string Min => ResourceManager.GetString("Min", resourceCulture);

		internal static string Terrain => ResourceManager.GetString("Terrain", resourceCulture);

		internal static string Values => ResourceManager.GetString("Values", resourceCulture);

		internal static string VectorMap => ResourceManager.GetString("VectorMap", resourceCulture);

		internal StringResources()
		{
		}
	}
}

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace TerrainNodes
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	internal sealed class WarpResources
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
					resourceManager = new ResourceManager("TerrainNodes.WarpResources", typeof(WarpResources).Assembly);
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

		internal static byte[] MaskWarp => (byte[])ResourceManager.GetObject("MaskWarp", resourceCulture);

		internal static byte[] TerrainWarp => (byte[])ResourceManager.GetObject("TerrainWarp", resourceCulture);

		internal WarpResources()
		{
		}
	}
}

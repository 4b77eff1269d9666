/*
 * Model loader that declares two formats, Fbx and Obj, each matched by a single extension (.fbx or
 * .obj) through the base class's format lookup. ValidateContent always returns Success, so
 * ValidateFile's result rests only on the base class's path, existence and open checks.
 */
using System.Collections.Generic;

namespace TerrainNodes
{
    public sealed class FbxObjModelLoader : ModelLoaderBase
    {
		private int gridWidth;

		private int gridHeight;

		private int gridDepth;

		private float scale;

		private readonly List<string> formats = new List<string>() { "Fbx", "Obj" };

		/// <summary>
		/// Keys must match the names in formats, because the base class indexes this map by each
		/// supported format name. A name without a key would make the Dictionary indexer throw
		/// KeyNotFoundException.
		/// </summary>
		readonly Dictionary<string, IEnumerable<string>> extensions = new Dictionary<string, IEnumerable<string>>()
		{
			{ "Fbx", new List<string>() { ".fbx" } },
			{ "Obj", new List<string>() { ".obj" } }
		};

		public FbxObjModelLoader() { }

		public override IEnumerable<string> SupportedFormats { get { return formats; } }

		public override Dictionary<string, IEnumerable<string>> ExtensionsByFormat { get { return extensions; } }

		public int GridWidth
		{
			get { return gridWidth; }
			private set { gridWidth = value; }
		}

		public int GridHeight
		{
			get { return gridHeight; }
			private set { gridHeight = value; }
		}

		public int GridDepth
		{
			get { return gridDepth; }
			private set { gridDepth = value; }
		}

		public float Scale
		{
			get { return scale; }
			private set { scale = value; }
		}

		protected override LoadResult ValidateContent(string path, bool strict)
		{
			return LoadResult.Success;
		}
	}
}

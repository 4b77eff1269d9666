/*
 * Builds the list of node categories for the current project. It combines fifteen fixed
 * categories, created once in the constructor, with categories named by the project's component
 * entries. Enumerating Categories first refreshes the named categories, then yields thirteen fixed
 * categories in a set order. It yields the two library-group categories only when an entry needs
 * them, and the named categories last, sorted by name. GetCategoryForModel resolves component
 * entries against that same enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using NodeAssembly.Data.Nodes;
using Core;
using Graph;

namespace TerrainNodes
{
	public sealed class NodeModelCatalog : ICacheStore, INodeModelCatalog
	{
		private readonly Dictionary<NodeModelCategoryId, NodeCategory> categories = new Dictionary<NodeModelCategoryId, NodeCategory>();

		/// <summary>
		/// Keyed by an entry's CategoryName and synced with the project's entries on every
		/// enumeration of Categories.
		/// </summary>
		private readonly Dictionary<string, NodeCategory> libraryCategories = new Dictionary<string, NodeCategory>();

		public NodeModelCatalog()
		{
			AddDefaultCategories();
		}

		public IEnumerable<NodeCategory> Categories
		{
			get
			{
				// Because this is an iterator, the refresh runs only when enumeration starts, and
				// it runs again on each new enumeration.
				RefreshLibraryCategories();
				yield return categories[NodeModelCategoryId.Input];
				yield return categories[NodeModelCategoryId.TerrainGeneration];
				yield return categories[NodeModelCategoryId.TerrainTransformation];
				yield return categories[NodeModelCategoryId.TerrainComposition];
				yield return categories[NodeModelCategoryId.MaskGeneration];
				yield return categories[NodeModelCategoryId.MaskTransformation];
				yield return categories[NodeModelCategoryId.MaskComposition];
				yield return categories[NodeModelCategoryId.Simulation];
				yield return categories[NodeModelCategoryId.Color];
				yield return categories[NodeModelCategoryId.Calculation];
				yield return categories[NodeModelCategoryId.Output];
				yield return categories[NodeModelCategoryId.Component];
				yield return categories[NodeModelCategoryId.CustomNode];
				// This category is listed only while at least one component entry has CategoryId
				// 13; the check below does the same for 16.
				if (ComponentEntries.Any((ComponentEntryModel entry) => entry.CategoryId == 13))
				{
					yield return categories[NodeModelCategoryId.ComponentLibrary];
				}
				if (ComponentEntries.Any((ComponentEntryModel entry) => entry.CategoryId == 16))
				{
					yield return categories[NodeModelCategoryId.CustomNodeLibrary];
				}
				foreach (NodeCategory category in libraryCategories.OrderBy((KeyValuePair<string, NodeCategory> pair) => pair.Key).Select((KeyValuePair<string, NodeCategory> pair) => pair.Value))
				{
					yield return category;
				}
			}
		}

		public NodeCategory GetCategory(NodeModelCategoryId categoryId)
		{
			// An unknown id yields the default value instead of throwing.
			categories.TryGetValue(categoryId, out var value);
			return value;
		}

		public NodeCategory GetCategoryForModel(NodeModel model)
		{
			IEnumerable<NodeCategory> allModels = Categories;
			if (model is ComponentEntryModel entry)
			{
				// Names are matched against fixed categories before library ones, so a built-in
				// category with the same name wins. First throws if no category matches.
				if (entry.CategoryName != "")
				{
					return allModels.First((NodeCategory category) => category.Name == entry.CategoryName);
				}
				return allModels.First((NodeCategory category) => category.Id == entry.CategoryId);
			}
			// Any model that is not a component entry keeps its own Category.
			return model.Category;
		}

		private void AddDefaultCategories()
		{
			AddCategory(CategoryStrings.Input, NodeModelCategoryId.Input);
			AddCategory(CategoryStrings.TerrainGeneration, NodeModelCategoryId.TerrainGeneration);
			AddCategory(CategoryStrings.TerrainTransformation, NodeModelCategoryId.TerrainTransformation);
			AddCategory(CategoryStrings.TerrainComposition, NodeModelCategoryId.TerrainComposition);
			AddCategory(CategoryStrings.MaskGeneration, NodeModelCategoryId.MaskGeneration);
			AddCategory(CategoryStrings.MaskTransformation, NodeModelCategoryId.MaskTransformation);
			AddCategory(CategoryStrings.MaskComposition, NodeModelCategoryId.MaskComposition);
			AddCategory(CategoryStrings.Simulation, NodeModelCategoryId.Simulation);
			AddCategory(CategoryStrings.Color, NodeModelCategoryId.Color);
			AddCategory(CategoryStrings.Calculation, NodeModelCategoryId.Calculation);
			AddCategory(CategoryStrings.Output, NodeModelCategoryId.Output);
			AddCategory(CategoryStrings.Components, NodeModelCategoryId.Component);
			AddCategory(CategoryStrings.CustomNodes, NodeModelCategoryId.CustomNode);
			AddCategory(CategoryStrings.ComponentLibrary, NodeModelCategoryId.ComponentLibrary);
			AddCategory(CategoryStrings.CustomNodeLibrary, NodeModelCategoryId.CustomNodeLibrary);
		}

		private void RefreshLibraryCategories()
		{
			// Every existing name starts as stale and is crossed off when an entry still uses it.
			// For example, with {"A","B"} stored and entries named "B" and "C", "C" is added and
			// "A" is removed.
			HashSet<string> staleNames = new HashSet<string>(libraryCategories.Keys);
			foreach (ComponentEntryModel item in ComponentEntries.Where((ComponentEntryModel entry) => entry.CategoryName != ""))
			{
				string categoryName = item.CategoryName;
				// Several entries that share one name create only one category, because of this
				// check.
				if (!libraryCategories.ContainsKey(categoryName))
				{
					AddLibraryCategory(categoryName);
				}
				if (staleNames.Contains(categoryName))
				{
					staleNames.Remove(categoryName);
				}
			}
			// Removal happens after the loop, once every name still in use has been crossed off.
			staleNames.ForEach(RemoveLibraryCategory);
		}

		private void AddCategory(string name, NodeModelCategoryId categoryId)
		{
			// The stored id is the enum value cast to int; a repeated id would make Add throw.
			categories.Add(categoryId, new NodeCategory(name, (int)categoryId));
		}

		private void AddLibraryCategory(string name)
		{
			// Every library category gets Id 14, so they can be told apart only by name.
			libraryCategories.Add(name, new NodeCategory(name, 14));
		}

		/// <summary>
		/// The project is resolved on each access, so every read sees the current project's
		/// entries.
		/// </summary>
		private IEnumerable<ComponentEntryModel> ComponentEntries => ServiceLocator.Resolve<IProjectService>().GraphContainer.ComponentEntries;

		private void RemoveLibraryCategory(string name)
		{
			libraryCategories.Remove(name);
		}
	}
}

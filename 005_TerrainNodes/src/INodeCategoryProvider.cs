/*
 * Cache-store entry that lists node categories and finds one either by category id or by node
 * model.
 */
using System.Collections.Generic;
using GraphAssembly;
using NodeAssembly.Data.Nodes;
using Graph;

namespace TerrainNodes
{
	public interface INodeCategoryProvider : Core.ICacheStore
	{
		IEnumerable<NodeCategory> Categories
		{
			get;
		}

		NodeCategory GetCategory(NodeModelCategoryId categoryId);
		NodeCategory GetCategoryForModel(NodeModel nodeModel);
	}
}

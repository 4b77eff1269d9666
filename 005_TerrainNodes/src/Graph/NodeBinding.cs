using TerrainNodes;

namespace Graph
{
	/// <summary>
	/// Ties a node type to the controller that serves its nodes: the graph editor calls Callback
	/// with each node of Model's type (TerrainGeneratorFactory and the other factories build one
	/// per node type, beside its NodeDescriptor).
	/// </summary>
	public sealed class NodeBinding
	{
		public NodeBinding(NodeModel model, BindingCallback callback)
		{
			Model = model;
			Callback = callback;
		}

		public NodeModel Model { get; }

		public BindingCallback Callback { get; }
	}
}

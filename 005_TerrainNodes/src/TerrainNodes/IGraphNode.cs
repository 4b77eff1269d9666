namespace TerrainNodes
{
	/// <summary>
	/// The settings a graph node carries (ActivatedNode&lt;T&gt;.Instance, NodeBase.NodeData).
	/// </summary>
	public interface IGraphNode : Core.ICopyable
	{
	}
}

namespace TerrainNodes
{
	/// <summary>
	/// The settings of a custom node's interface node, tied to a connector of the custom node.
	/// </summary>
	public interface IParameterized
	{
	}
}

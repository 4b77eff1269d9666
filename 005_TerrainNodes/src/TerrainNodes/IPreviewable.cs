namespace TerrainNodes
{
	/// <summary>
	/// The settings of a custom node's interface node that the node shows as a parameter.
	/// </summary>
	public interface IPreviewable
	{
	}
}

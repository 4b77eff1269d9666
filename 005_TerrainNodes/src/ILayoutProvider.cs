using GraphAssembly;

namespace TerrainNodes
{
	/// <summary>
	/// Cache-store entry that exposes the shared ParameterBlock through a read-only property.
	/// </summary>
	public interface ILayoutProvider : Core.ICacheStore
	{
		ParameterBlock ParameterBlock
		{
			get;
		}
	}
}

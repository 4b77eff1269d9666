using GraphAssembly;

namespace TerrainNodes
{
	/// <summary>
	/// Index-based mask slots: Acquire returns an index, which Reserve and Release then take.
	/// </summary>
	public interface IMaskCache : Core.ICacheStore
	{
		int Acquire();

		void Reserve(int index);

		void Release(int index);
	}
}

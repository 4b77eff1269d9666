using GraphAssembly;

namespace TerrainNodes
{
	/// <summary>
	/// Gathers mask grids by index into a DataWriter, with a SaveMode and removal of stale masks by
	/// path.
	/// </summary>
	public interface IMaskCollector : Core.ICacheStore
	{
		void ClearPending();

		void CollectMask(GridNative.GridHandle grid, int index, Core.DataWriter writer);

		void DeleteStaleMasks(string path);

		SaveMode Mode
		{
			get;
			set;
		}
	}
}

/*
 * Terrain operation that exposes a single settable file name and nothing else.
 */
namespace TerrainNodes
{
	public interface ITerrainOperation
	{
		string FileName
		{
			get;
			set;
		}
	}
}

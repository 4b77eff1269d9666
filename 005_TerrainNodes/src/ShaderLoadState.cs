/*
 * Three load states; Unloaded equals NotLoaded and Pending equals Loading.
 */
namespace TerrainNodes
{
	public enum ShaderLoadState
	{
		NotLoaded,
		Loading,
		Loaded,
		Unloaded = NotLoaded,
		Pending = Loading
	}
}

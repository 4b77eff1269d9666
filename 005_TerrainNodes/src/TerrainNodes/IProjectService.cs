namespace TerrainNodes
{
	/// <summary>
	/// The open document, whose component models the palette lists.
	/// </summary>
	public interface IProjectService : Core.ICacheStore
	{
		GraphContainer Project
		{
			get;
		}
	}
}

using GraphAssembly;

namespace TerrainNodes
{
	/// <summary>
	/// Maps mask indices to names and back and supplies a search pattern; MaskPath is write-only.
	/// </summary>
	public interface IMaskNamer : Core.ICacheStore
	{
		string GetMaskName(int index);

		string GetSearchPattern();

		int GetMaskIndex(string maskName);

		string MaskPath
		{
			set;
		}
	}
}

/*
 * Value or Structure change; Normal and Internal are aliases of those two.
 */
namespace TerrainNodes
{
	public enum ChangeKind
	{
		Value,
		Structure,
		Normal = Value,
		Internal = Structure
	}
}

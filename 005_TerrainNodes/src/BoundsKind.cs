/*
 * Four bounds kinds; Height, Mask, Color and Vector alias them in declaration order.
 */
namespace TerrainNodes
{
	internal enum BoundsKind
	{
		Unbounded,
		Minimum,
		Maximum,
		Both,
		Height = Unbounded,
		Mask = Minimum,
		Color = Maximum,
		Vector = Both,
	}
}

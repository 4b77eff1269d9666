/*
 * Reports the scale, width and height of a colour map for each grid modifier.
 */
using GraphAssembly;

namespace TerrainNodes
{
	public interface IColorMapProvider
	{
		float GetScale(GridModifierBase modifier);

		int GetWidth(GridModifierBase modifier);

		int GetHeight(GridModifierBase modifier);
	}
}

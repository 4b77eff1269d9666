/*
 * Parameter keys grouped in blocks of a thousand from 20000, one block per family and numbered
 * consecutively within each; the last four names alias Color0 to Color3, so Stop equals 24003.
 */
namespace TerrainNodes
{
	public enum ParameterKey
	{
		Generation0 = 20000,
		Generation1,
		Generation2,
		Generation3,
		Generation4,
		Erosion0 = 21000,
		Erosion1,
		Erosion2,
		Erosion3,
		Transform0 = 22000,
		Transform1,
		Transform2,
		Transform3,
		Transform4,
		Transform5,
		Composition0 = 23000,
		Composition1,
		Composition2,
		Composition3,
		Composition4,
		Composition5,
		Color0 = 24000,
		Color1,
		Color2,
		Color3,
		Color4,
		Export0 = 25000,
		Export1,
		Export2,
		Interpolation = Color0,
		Range = Color1,
		StopCount = Color2,
		Stop = Color3
	}
}

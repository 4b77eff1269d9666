/*
 * Turns a ColorRamp into a native terrain colour ramp by passing its stop keys and colours as two
 * parallel arrays.
 */
using System.Linq;
using GridNative;

namespace TerrainNodes
{
	public static class ColorRampFactory
	{
		public static ColorRampResult CreateRamp(ColorRamp ramp, RampInterpolation interpolation, float minValue, float maxValue)
		{
			// Only Linear yields true; every other mode is passed as false.
			bool isLinear = interpolation == RampInterpolation.Linear;
			int count = ramp.Stops.Count;
			return GridOperations.CreateTerrainColorRamp(minValue, maxValue, isLinear, count, (from stop in ramp.Stops
			select stop.Key).ToArray<float>(), (from stop in ramp.Stops
			select stop.Value.ToNativeColor()).ToArray<uint>());
		}
	}
}

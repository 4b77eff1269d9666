/*
 * FloatSeries sources return their own Values array; any other source is treated as a PathCurve
 * and resampled to 1000 values.
 */
using Graph;

namespace TerrainNodes
{
    public static class CurveSamples
    {
        public static float[] ToFloatArray(ICompatibilityCheck source, CurveMode mode)
        {
            if (source is FloatSeries)
            {
                return (source as FloatSeries).Values;
            }
            return CurveResampler.Resample(source as PathCurve, mode, 1000).Values;
        }
    }
}

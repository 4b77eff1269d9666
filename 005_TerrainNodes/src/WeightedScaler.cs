/*
 * Scales a strength by a gain blended with the xSteps-to-ySteps ratio.
 */
namespace TerrainNodes
{
    public static class WeightedScaler
    {
        public static float Scale(float strength, int xSteps, int ySteps, float gain, float gainDefault = 0.1f, float gainLength = 0.9f)
        {
            // With defaults, gain 1 and steps 2 and 4 give 0.1 + 0.9 × 0.5 = 0.55 × strength. A
            // ySteps of 0 yields infinity or NaN rather than throwing.
            float lenR = 1.0f * xSteps / ySteps;
            float gainLengthPercent = gainDefault * gain;
            
            float totalGain = gainLengthPercent + (gainLength * lenR);

            float str = strength * totalGain;
            return str;
        }
    }
}

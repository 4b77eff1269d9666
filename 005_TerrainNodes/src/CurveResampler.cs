using Core;
using Graph;
using System.Collections.Generic;

namespace TerrainNodes
{
    public static class CurveResampler
    {
        private const float MinValue = 0f;

        private const float MaxValue = 1f;

        public static FloatSeries Resample(PathCurve curve, CurveMode mode, int sampleCount = 1000)
        {
            FloatSeries series = new FloatSeries();
            series.Allocate(sampleCount);
            List<Point2> samples = new List<Point2>();
            int assigned = 0;
            curve.UpdateTangents();
            for (int i = 0; i < curve.Points.Count - 1; i++)
            {
                BezierPoint start = curve.Points[i];
                BezierPoint end = curve.Points[i + 1];
                // Each segment gets samples in proportion to its length, truncated; e.g. 1000
                // samples, lengths 1 and 2 of 3 give 333 and 666.
                int segmentSamples = (int)(sampleCount * start.SegmentLength / curve.TotalLength);
                assigned += segmentSamples;
                // The last segment takes whatever truncation left over (1 in the example above) so
                // the total reaches sampleCount.
                if (i == curve.Points.Count - 2 && sampleCount - assigned > 0)
                {
                    int remainder = sampleCount - assigned;
                    segmentSamples += remainder;
                    assigned += remainder;
                }
                CurveSegment segment = new CurveSegment(start.Position, start.OutTangent, end.Position, end.InTangent, segmentSamples);
                samples.AddRange(segment.Points);
            }
            int lower = 0;
            int upper = 1;
            for (int j = 0; j < sampleCount; j++)
            {
                float t = (float)j / (float)sampleCount;
                // Walks the pair forward until the upper sample's X reaches t, or the pair reaches
                // the last sample (each piece leaves its end point to the next, so the last sample
                // lies before x = 1); assumes sample X grows along the list.
                while (upper < samples.Count - 1 && samples[upper].X < t)
                {
                    lower++;
                    upper++;
                }
                int count = samples.Count;
                // Clamping keeps both indexes inside a list of fewer than two samples.
                lower = MathUtil.Clamp(lower, 0, count - 1);
                upper = MathUtil.Clamp(upper, 0, count - 1);
                float lowerValue = samples[lower].Y;
                float upperValue = samples[upper].Y;
                float value;
                // Equal values skip the division, which would otherwise divide by zero when both
                // samples share an X.
                if (lowerValue == upperValue)
                {
                    value = lowerValue;
                }
                else
                {
                    float weight = (t - samples[lower].X) / (samples[upper].X - samples[lower].X);
                    value = lowerValue * (1f - weight) + upperValue * weight;
                }
                if (mode == CurveMode.Clamped)
                {
                    value = MathUtil.Clamp(value, 0f, 1f);
                }
                series.Values[j] = value;
            }
            return series;
        }
    }
}

/*
 * Plain holder for a start value, a step and an array of samples. The setters store what they are
 * given, so Samples stays null until assigned and refers to the caller's array.
 */
namespace TerrainNodes
{
    public sealed class SampleSet
    {
        public SampleSet()
        {

        }

        public float Start
        {
            get { return start; }
            set { start = value; }
        }

        public float Step
        {
            get { return step; }
            set { step = value; }
        }

        public float[] Samples
        {
            get { return samples; }
            set { samples = value; }
        }
        private float start;
        private float step;
        private float[] samples;
    }
}

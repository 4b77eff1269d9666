/*
 * Three switches read by NodeScriptParser: inputs as commands, unused inputs allowed by the shader
 * generator, and the Minimum and Maximum functions. A default instance has all three off.
 */
namespace TerrainNodes
{
    struct ParserOptions
    {
        private bool useDerivedInputs;

        private bool allowUnusedInputs;

        private bool enableRanges;

        public bool UseDerivedInputs
        {
            // readonly getters let these properties be read on a readonly instance without a
            // defensive copy.
            readonly get
            {
                return useDerivedInputs;
            }
            set
            {
                useDerivedInputs = value;
            }
        }

        public bool AllowUnusedInputs
        {
            readonly get
            {
                return allowUnusedInputs;
            }
            set
            {
                allowUnusedInputs = value;
            }
        }

        public bool EnableRanges
        {
            readonly get
            {
                return enableRanges;
            }
            set
            {
                enableRanges = value;
            }
        }
    }
}

/*
 * Token holding a name, a FunctionBody and an allowed count range given by Minimum and Maximum,
 * and describing itself by its name. All values are set once in the constructor through private
 * setters, so the token cannot change afterwards.
 */
namespace TerrainNodes
{
    sealed class RangedValidatorToken : IDescribed
    {
        private string name;

        private int minimum;

        private int maximum;

        private FunctionBody body;

        public RangedValidatorToken(string tokenName,
        FunctionBody tokenBody,
        int minimumCount = 1,
        int maximumCount = -1)
        {
            Name = tokenName;
            Minimum = minimumCount;
            // A maximum of -1 means "same as the minimum". So (name, body) gives 1..1, (name,
            // body, 2) gives 2..2, and (name, body, 1, 3) gives 1..3. The minimum is not checked
            // against the maximum.
            Maximum = ((maximumCount != -1) ? maximumCount : minimumCount);
            Body = tokenBody;
        }

        public string Description
        {
            get
            {
                return Name;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            private set
            {
                name = value;
            }
        }

        public int Minimum
        {
            get
            {
                return minimum;
            }
            private set
            {
                minimum = value;
            }
        }

        public int Maximum
        {
            get
            {
                return maximum;
            }
            private set
            {
                maximum = value;
            }
        }

        public FunctionBody Body
        {
            get
            {
                return body;
            }
            private set
            {
                body = value;
            }
        }
    }
}

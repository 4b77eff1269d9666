/*
 * Token that pairs a name with a float value and describes itself by its name. Both values are set
 * once in the constructor through private setters.
 */
namespace TerrainNodes
{
    sealed class NamedFloatToken : IDescribed
    {
        private string name;

        private float value;

        public NamedFloatToken(string tokenName, float tokenValue)
        {
            Name = tokenName;
            Value = tokenValue;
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

        public float Value
        {
            get
            {
                return this.value;
            }
            private set
            {
                // this.value picks out the field rather than the setter's implicit value
                // parameter. Without it the assignment would set the parameter to itself and leave
                // the field at zero.
                this.value = value;
            }
        }
    }
}

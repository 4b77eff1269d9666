/*
 * Token pairing a description with a float weight. Both are readonly fields set only in the
 * constructor.
 */
namespace TerrainNodes
{
    sealed class WeightedToken : IDescribed
    {
        private readonly string description;

        private readonly float weight;

        /// <summary>
        /// The weight comes first in the parameter list and the description second, the reverse of
        /// the field order.
        /// </summary>
        public WeightedToken(float tokenWeight, string tokenDescription)
        {
            description = tokenDescription;
            weight = tokenWeight;
        }

        public string Description
        {
            get
            {
                return description;
            }
        }

        public float Weight
        {
            get
            {
                return weight;
            }
        }
    }
}

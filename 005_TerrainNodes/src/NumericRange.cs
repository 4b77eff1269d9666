using Core;

namespace TerrainNodes
{
    /// <summary>Stores a value together with its allowed range and its number of decimal places.</summary>
    public sealed class NumericRange : ConstantValue
    {
        #region Initialization

        /// <summary>Initializes a new instance of the <see cref="NumericRange"/> class.</summary>
        public NumericRange()
        {
            // The default range is 0 to 100 with no decimal places; nothing here checks that the
            // minimum stays below the maximum.
            MinimumValue = 0f;            
            MaximumValue = 100f;
            DecimalPlaces = 0;
        }

        /// <summary>Initializes a new instance of the <see cref="NumericRange"/> class.</summary>
        /// <param name="numericRange">The number box to copy from.</param>
        public NumericRange(NumericRange numericRange)
        {
            // Every field comes from CopyFrom on the base type, so the defaults set by the
            // parameterless constructor are not applied first.
            CopyFrom(numericRange);
        }

        #endregion

        #region Public

        /// <summary>The minimum value of the number box's value.</summary>
        [ConnectorName("minimum_value")]
        [DisplayName("MinimumValue")]
        public float MinimumValue
        {
            get
            {
                return minimumValue;
            }
            set
            {
                minimumValue = value;
            }
        }

        /// <summary>The maximum value of the number box's value.</summary>
        [ConnectorName("maximum_value")]
        [DisplayName("MaximumValue")]
        public float MaximumValue
        {
            get
            {
                return maximumValue;
            }
            set
            {
                maximumValue = value;
            }
        }

        /// <summary>How many decimal places does the value of the number box need to have.</summary>
        [ConnectorName("decimal_places")]
        [DisplayName("DecimalPlaces")]
        public int DecimalPlaces
        {
            get
            {
                return decimalPlaces;
            }
            set
            {
                decimalPlaces = value;
            }
        }

        private float minimumValue;


        private float maximumValue;

        /// <summary>
        /// Counts decimal places; no bound is enforced here, so a negative value is stored as
        /// given.
        /// </summary>
        private int decimalPlaces;

        #endregion
    }
}

/*
 * Groups twenty-one float values, Parameter0 through Parameter20, as separately named properties.
 * Each property reads and writes only its own backing field, with no range checks and no link
 * between slots, so setting one never changes another. The type has no indexer or collection view,
 * so callers reach each slot by name.
 */
namespace TerrainNodes
{
    public sealed class ParameterBlock
    {

        /// <summary>
        /// The empty constructor leaves every slot at the float default of 0.
        /// </summary>
        public ParameterBlock()
        {

        }

        /// <summary>
        /// The setter stores any float as given, including negatives, NaN and infinity. Nothing
        /// clamps or checks it.
        /// </summary>
        public float Parameter0
        {
            get { return parameter0; }
            set { parameter0 = value; }
        }

        public float Parameter1
        {
            get { return parameter1; }
            set { parameter1 = value; }
        }

        public float Parameter2
        {
            get { return parameter2; }
            set { parameter2 = value; }
        }

        public float Parameter3
        {
            get { return parameter3; }
            set { parameter3 = value; }
        }

        public float Parameter4
        {
            get { return parameter4; }
            set { parameter4 = value; }
        }

        public float Parameter5
        {
            get { return parameter5; }
            set { parameter5 = value; }
        }

        public float Parameter6
        {
            get { return parameter6; }
            set { parameter6 = value; }
        }

        public float Parameter7
        {
            get { return parameter7; }
            set { parameter7 = value; }
        }

        public float Parameter8
        {
            get { return parameter8; }
            set { parameter8 = value; }
        }

        public float Parameter9
        {
            get { return parameter9; }
            set { parameter9 = value; }
        }

        public float Parameter10
        {
            get { return parameter10; }
            set { parameter10 = value; }
        }

        public float Parameter11
        {
            get { return parameter11; }
            set { parameter11 = value; }
        }

        public float Parameter12
        {
            get { return parameter12; }
            set { parameter12 = value; }
        }

        public float Parameter13
        {
            get { return parameter13; }
            set { parameter13 = value; }
        }

        public float Parameter14
        {
            get { return parameter14; }
            set { parameter14 = value; }
        }

        public float Parameter15
        {
            get { return parameter15; }
            set { parameter15 = value; }
        }

        public float Parameter16
        {
            get { return parameter16; }
            set { parameter16 = value; }
        }

        public float Parameter17
        {
            get { return parameter17; }
            set { parameter17 = value; }
        }

        public float Parameter18
        {
            get { return parameter18; }
            set { parameter18 = value; }
        }

        public float Parameter19
        {
            get { return parameter19; }
            set { parameter19 = value; }
        }

        /// <summary>
        /// Parameter20 is the last slot. Adding a slot means adding both a property and a matching
        /// field.
        /// </summary>
        public float Parameter20
        {
            get { return parameter20; }
            set { parameter20 = value; }
        }

        /// <summary>
        /// One backing field per property, each named after its property's number.
        /// </summary>
        private float parameter0;

        private float parameter1;

        private float parameter2;

        private float parameter3;

        private float parameter4;

        private float parameter5;

        private float parameter6;

        private float parameter7;

        private float parameter8;

        private float parameter9;

        private float parameter10;

        private float parameter11;

        private float parameter12;

        private float parameter13;

        private float parameter14;

        private float parameter15;

        private float parameter16;

        private float parameter17;

        private float parameter18;

        private float parameter19;

        private float parameter20;

    }
}

/*
 * Token that carries a literal string and describes itself as exactly that text.
 */
namespace TerrainNodes
{
    sealed class LiteralToken : IDescribed
    {
        private readonly string text;

        /// <summary>
        /// The string is stored as given, and no argument is checked.
        /// </summary>
        public LiteralToken(string literal)
        {
            text = literal;
        }

        public string Description
        {
            get
            {
                return text;
            }
        }
    }
}

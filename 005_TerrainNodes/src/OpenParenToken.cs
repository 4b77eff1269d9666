/*
 * Token whose description is always the single opening parenthesis.
 */
namespace TerrainNodes
{
    sealed class OpenParenToken : IDescribed
    {
        public string Description
        {
            get
            {
                return "(";
            }
        }
    }
}

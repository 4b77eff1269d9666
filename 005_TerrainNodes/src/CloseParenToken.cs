/*
 * Token whose description is always the single closing parenthesis.
 */
namespace TerrainNodes
{
    sealed class CloseParenToken : IDescribed
    {
        public string Description
        {
            get
            {
                return ")";
            }
        }
    }
}

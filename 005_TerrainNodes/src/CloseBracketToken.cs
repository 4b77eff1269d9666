/*
 * Token whose description is always the single closing square bracket.
 */
namespace TerrainNodes
{
    sealed class CloseBracketToken : IDescribed
    {
        public string Description
        {
            get
            {
                return "]";
            }
        }
    }
}

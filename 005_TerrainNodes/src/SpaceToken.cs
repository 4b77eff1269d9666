/*
 * Token whose description is always a single space character.
 */
namespace TerrainNodes
{
    sealed class SpaceToken : IDescribed
    {
        public string Description
        {
            get
            {
                return " ";
            }
        }
    }
}

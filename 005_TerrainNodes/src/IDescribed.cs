/*
 * Declares an internal, read-only text description that is visible only within this assembly.
 */
namespace TerrainNodes {
  internal interface IDescribed
  {
    string Description { get; }
  }
}

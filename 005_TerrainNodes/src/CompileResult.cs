/*
 * Compilation outcome, Success or Failure, with Failed as an alias of Failure.
 */
namespace TerrainNodes
{
	public enum CompileResult
	{
		Success,
		Failure,
		Failed = Failure
	}
}

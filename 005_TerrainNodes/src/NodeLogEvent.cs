/*
 * Logged node events covering lifecycle, computation, script changes and compile outcomes.
 */
namespace TerrainNodes
{
	public enum NodeLogEvent
	{
		Created,
		Deleted,
		Computed,
		Failed,
		ScriptChanged,
		CompileStarted,
		CompileSucceeded,
		CompileFailed
	}
}

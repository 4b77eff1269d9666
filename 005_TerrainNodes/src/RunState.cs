/*
 * Run states Idle, Running and Stopped; Cancelled is the same value as Stopped.
 */
namespace TerrainNodes
{
	public enum RunState
	{
		Idle,
		Running,
		Stopped,
		Cancelled = Stopped
	}
}

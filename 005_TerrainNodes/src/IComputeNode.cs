/*
 * Lets callers give a node a script and entry point and then drive named commands, each reporting
 * a NodeResult.
 */
namespace TerrainNodes
{
	public interface IComputeNode
	{
		NodeResult SetScript(string script, string entryPoint);

		NodeResult ResetOnCommand(string command);

		NodeResult StartRunCommand(string command);

		NodeResult CancelRunCommand(string command);
	}
}

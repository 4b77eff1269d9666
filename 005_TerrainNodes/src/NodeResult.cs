/*
 * Two outcomes: Handled aliases Success, while NotHandled and Ignored both alias Failure.
 */
namespace TerrainNodes
{
	public enum NodeResult
	{
		Success,
		Failure,
		Handled = Success,
		NotHandled = Failure,
		Ignored = Failure
	}
}

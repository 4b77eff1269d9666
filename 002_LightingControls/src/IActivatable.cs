/*
 * Exposes one read-only flag telling whether the implementer is active.
 */
namespace LightingControls
{
	public interface IActivatable
	{
		bool IsActive { get; }
	}
}

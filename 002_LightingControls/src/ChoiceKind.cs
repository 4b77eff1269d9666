/*
 * Names four choice kinds, numbered 0 to 3 in declaration order.
 */
namespace LightingControls
{
	public enum ChoiceKind
	{
		Default,
		Alternate,
		Extended,
		Custom
	}
}

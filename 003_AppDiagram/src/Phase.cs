/*
 * Lists four phases whose implicit values run from zero to three.
 */
namespace App.Diagram
{
	public enum Phase
	{
		First,
		Second,
		Third,
		Fourth,
	}
}

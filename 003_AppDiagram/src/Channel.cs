/*
 * Defines three channel names with explicit consecutive values starting at 100.
 */
namespace App.Diagram
{
	public enum Channel
	{
		Alpha = 100,
		Beta = 101,
		Gamma = 102
	}
}

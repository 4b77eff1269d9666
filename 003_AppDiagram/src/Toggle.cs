/*
 * Holds only two distinct values: None aliases Off, and Dynamic, Mandatory and Removable alias On.
 */
namespace App.Diagram
{
	public enum Toggle
	{
		Off,
		On,
		None = Off,
		Dynamic = On,
		Mandatory = On,
		Removable = On
	}
}

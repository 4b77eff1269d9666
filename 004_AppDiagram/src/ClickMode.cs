/*
 * Lists the two click modes that input tools receive with mouse events.
 */
namespace App.Diagram
{
	public enum ClickMode
	{
		Normal,
		Alternate
	}
}

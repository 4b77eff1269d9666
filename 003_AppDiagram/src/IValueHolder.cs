/*
 * Declares a type that exposes the node model it holds.
 */
namespace App.Diagram
{
	public interface IValueHolder
	{
		NodeModel Node { get; }
	}
}

namespace App.Diagram
{
	/// <summary>
	/// A link's end under the names the terrain nodes (005) give it: the node at that end and its
	/// connector id.
	/// </summary>
	public partial class Slot
	{
		public WorldState Node => Edge;

		public int Int32_0 => Index;

		public static bool AreDifferent(Slot left, Slot right) => left != right;

		public static bool smethod_3(Slot left, Slot right) => left != right;
	}
}

namespace App.Diagram
{
	/// <summary>
	/// A link's end under the names the terrain nodes (005) give it.
	/// </summary>
	public partial class Slot
	{
		public static bool AreDifferent(Slot left, Slot right) => left != right;

		public static bool smethod_3(Slot left, Slot right) => left != right;

		public int ConnectorIndex => Index;

		public ConnectorModel Definition => Vertex;

		public WorldState SourceNode => Edge;

		public WorldState OtherNode => Edge;

		public int ConnectorId => Index;
	}
}

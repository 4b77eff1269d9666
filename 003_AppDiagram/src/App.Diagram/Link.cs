namespace App.Diagram
{
	/// <summary>
	/// The category a node model is listed under (005 calls it NodeCategory).
	/// </summary>
	public class Link
	{
		public Link(string name, int id)
		{
			Name = name;
			Id = id;
		}

		public string Name { get; }

		public int Id { get; }
	}
}

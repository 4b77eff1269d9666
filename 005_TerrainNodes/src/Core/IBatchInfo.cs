namespace Core
{
	/// <summary>
	/// Settings that write themselves to a document and read themselves back (NodeBase saves a
	/// node's NodeData through it).
	/// </summary>
	public interface IBatchInfo
	{
		void Serialize(DataWriter writer);

		void Deserialize(DataReader reader);
	}
}

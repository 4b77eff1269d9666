namespace App.Diagram
{
	/// <summary>
	/// Creates a node of a node type (005 calls it ConnectorCreator).
	/// </summary>
	public delegate WorldState PortCreator(NodeBase node);

	/// <summary>
	/// Creates a copy of a node (005 calls it CloneNodeHandler).
	/// </summary>
	public delegate WorldState PortCloner(WorldState node);
}

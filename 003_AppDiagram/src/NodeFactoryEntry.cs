namespace App.Diagram
{
	/// <summary>
	/// Ties a node to the delegates that create and clone its ports.
	/// </summary>
	public class NodeFactoryEntry
	{
		public NodeFactoryEntry(NodeBase node, GDelegate12 portCreator, GDelegate13 portCloner)
		{
			Node = node;
			PortCreator = portCreator;
			PortCloner = portCloner;
		}

		public NodeBase Node
		{
			get;
			private set;
		}

		public GDelegate12 PortCreator
		{
			get;
			private set;
		}

		public GDelegate13 PortCloner
		{
			get;
			private set;
		}
	}
}

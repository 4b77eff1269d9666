/*
 * Pairs a node with the delegates NodeFactory uses to create or clone its regions; all three are
 * set once, in the constructor.
 */
namespace App.Diagram
{
	public class NodeFactoryEntry
	{
		public NodeFactoryEntry(NodeBase node, PortCreator portCreator, PortCloner portCloner)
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

		public PortCreator PortCreator
		{
			get;
			private set;
		}

		public PortCloner PortCloner
		{
			get;
			private set;
		}
	}
}

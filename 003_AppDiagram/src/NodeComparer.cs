/*
 * Compares two nodes by serializing each one, through the write action given to the constructor,
 * into its own MemoryStream and handing both streams' underlying buffers to method_2.
 */
using System;
using System.IO;
using ns1;

namespace App.Diagram
{
	public partial class NodeComparer
	{
		public NodeComparer(Action<NodeModel, DataWriter> writeAction)
		{
			writeNode = writeAction;
		}

		public bool AreEqual(NodeModel first, NodeModel second)
		{
			byte[] array = Serialize(first);
			byte[] array2 = Serialize(second);
			return method_2(array, array2);
		}

		private byte[] Serialize(NodeModel node)
		{
			MemoryStream memoryStream = new MemoryStream();
			DataWriter writer = new DataWriter(memoryStream);
			writeNode(node, writer);
			return memoryStream.GetBuffer();
		}

		private readonly Action<NodeModel, DataWriter> writeNode;
	}
}

/*
 * Declares building a Board from a reader and attaching a board to a writer.
 */
using System;
using ns1;

namespace App.Diagram
{
	public interface IBuilder
	{
		Board Build(DataReader reader, NodeFactory factory, NodeSerializer.NodeCreator creator, Func<NodeModel, NodeFactoryEntry> entrySelector);

		void Attach(Board board, DataWriter writer);
	}
}

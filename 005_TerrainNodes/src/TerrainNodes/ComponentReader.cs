using System;
using System.Collections.Generic;
using App.Diagram;

namespace TerrainNodes
{
	/// <summary>
	/// Reads a component model as the graph's serializer writes it (NodeSerializer.WriteNode):
	/// the built-in components stored in the resources (the warp nodes) are kept this way. The
	/// caller's creator makes the model from what was read; its inner graph is read with the
	/// context (the graph serializer) and the node types of the registry.
	/// </summary>
	public sealed class ComponentReader : NodeSerializer
	{
		public delegate ComponentEntryModel ComponentCreator(int id, string name, List<ConnectorDefinition> connectors, IConnectionSource graph, Point2 size, Guid guid, bool isCustomNodeModel);

		public delegate ComponentEntryModel EntryFactory(int id, string name, List<ConnectorDefinition> connectors, IConnectionSource graph, Point2 size, Guid guid, bool isCustomNodeModel);

		public ComponentEntryModel Read(DataReader reader, ComponentCreator createComponent, App.Diagram.NodeFactory factory, IBuilder context)
		{
			return (ComponentEntryModel)ReadNode(reader, (id, name, connectors, graph, size, guid, custom) => createComponent(id, name, connectors, graph, size, guid, custom), factory, context);
		}

		public ComponentEntryModel Read(DataReader reader, EntryFactory createEntry, App.Diagram.NodeFactory factory, IBuilder context)
		{
			return Read(reader, new ComponentCreator(createEntry), factory, context);
		}
	}
}

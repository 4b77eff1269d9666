using System;
using System.Collections.Generic;
using System.Drawing;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// A node type defined by a graph of its own: a component model (or, as ComponentNodeModel, a
	/// custom node model). Its nodes are WorldStates bound to a copy of that graph.
	/// </summary>
	public class NodeModel : NodeBase
	{
		public NodeModel(Link link, int index, string name, List<ConnectorModel> connectors, IGraph graph, Point2 location = default, Guid? guid = default)
			: base(index, name, connectors, location)
		{
			Category = link;
			Graph = graph;
			Guid_0 = guid ?? Guid.NewGuid();
		}

		/// <summary>
		/// A node type of the terrain nodes: its size comes from its layout, and its nodes can be
		/// switched on and off where active.
		/// </summary>
		public NodeModel(Link link, int index, string name, List<ConnectorModel> connectors, Point2 size, Color color, bool active)
			: this(link, index, name, connectors, null, size)
		{
			Color_0 = color;
			IsActive = active;
		}

		public Link Category { get; }

		public int Id => Int32_0;

		public int TypeId => Int32_0;

		public int NodeTypeId => Int32_0;

		public Guid UniqueId => Guid_0;

		public IGraph InnerGraph => Graph;

		/// <summary>
		/// The node type whose name a node's tooltip shows.
		/// </summary>
		public NodeBase DatabaseItem => this;

		public string ItemName => Name;

		public IGraph Graph { get; set; }

		public IGraph Port => Graph;

		public Guid Guid_0 { get; set; }

		public Guid Identifier => Guid_0;

		public string String_2 { get; set; }

		public string String_3 { get; set; }

		public int Int32_1 { get; set; }

		/// <summary>
		/// The nodes of this type show their progress on the canvas (the simulations).
		/// </summary>
		public bool Boolean_1 { get; set; }

		public bool Boolean_2 { get; set; }

		public bool SourceIsVisible => IsVisible;

		/// <summary>
		/// Set when the graph is owned elsewhere, so the board holding this model does not dispose it.
		/// </summary>
		public bool BoundState { get; set; }
	}
}

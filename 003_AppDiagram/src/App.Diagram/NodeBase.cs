using System.Collections.Generic;
using System.Drawing;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// A node type: its id, name and connectors, the size new nodes of it get (Position), and whether
	/// its nodes can be enabled and disabled (IsActive). Every WorldState is made from one.
	/// </summary>
	public class NodeBase
	{
		public NodeBase(int id, string name, List<ConnectorModel> connectors, Point2 position)
		{
			Int32_0 = id;
			Name = name;
			Connectors = connectors;
			Position = position;
		}

		public int Int32_0 { get; set; }

		public string Name { get; set; }

		public Point2 Position { get; set; }

		public List<ConnectorModel> Connectors { get; }

		public bool IsActive { get; set; } = true;

		/// <summary>
		/// The look and layout of its nodes on the canvas, and the colour of their border.
		/// </summary>
		public ElementVisual GClass185_0 { get; set; }

		public IScale GInterface31_0 { get; set; }

		public ElementVisual Header { get => GClass185_0; set => GClass185_0 = value; }

		public IScale Layout { get => GInterface31_0; set => GInterface31_0 = value; }

		public Color Color_0 { get; set; }

		/// <summary>
		/// Whether the type belongs to the document, so it is saved and copied with it.
		/// </summary>
		public bool IsVisible { get; set; } = true;
	}
}

using System;
using System.Collections.Generic;
using System.Drawing;
using App.Diagram;
using ns1;

namespace Graph
{
	/// <summary>
	/// The model of a custom node: a component model whose inner graph the user edits, drawn in
	/// its own colour.
	/// </summary>
	public class ColorNode : ComponentNodeModel
	{
		public ColorNode(Link category, int typeId, string title, List<ConnectorModel> connectors, IGraph content, Point2 size, Guid? guid)
			: base(category, typeId, title, connectors, content, size, guid)
		{
		}

		public Color Color
		{
			get => Color_0;
			set => Color_0 = value;
		}
	}
}

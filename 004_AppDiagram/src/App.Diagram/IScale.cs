using System.Collections.Generic;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// The layout of a node type's widget (005 calls it IConnectorLayout; its ConnectorLayout
	/// implements it): the widget size, its regions as fractions of that size, and the width
	/// ratio that scales pins, labels and borders with the node.
	/// </summary>
	public interface IScale
	{
		void Arrange(IEnumerable<ConnectorModel> connectors);

		Point2 Size { get; }

		Bounds TopRegion { get; }

		Bounds BottomRegion { get; }

		Bounds PreviewRegion { get; }

		Bounds BadgeRegion { get; }

		float WidthRatio { get; }

		bool HasRightConnectors { get; }
	}
}

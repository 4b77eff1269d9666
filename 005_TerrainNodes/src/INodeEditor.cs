/*
 * Extends the connector link with a title, a caption, Apply, and connection calls that take a
 * writer or a reader.
 */
using Core;

namespace TerrainNodes
{
	public interface INodeEditor : IBatchInfo, ICopyable, IGraphNode, IConnectorLink
	{
		void Apply();

		void Connect(DataWriter writer);

		void Disconnect(DataReader reader);

		string Title { get; set; }

		string Caption { get; set; }
	}
}

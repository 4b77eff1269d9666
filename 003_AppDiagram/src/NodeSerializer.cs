/*
 * Writes a node as a fixed sequence of sections (id, name, position, color, connectors, String_2,
 * Int32_1, String_3, inner board, Guid) and reads them back in the same order, so the two methods
 * must change together. The inner board goes through the supplied IBuilder, which, for
 * GraphSerializer, recurses back into this class for nested child boards. Both sides register the
 * node under Channel.Gamma only after its outer section is closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using ns1;

namespace App.Diagram
{
	public class NodeSerializer
	{
		public void WriteNode(NodeModel node, DataWriter writer, IBuilder builder, bool writeId = true)
		{
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10001))
			{

				// ReadNode always reads the id section, so any node meant to be read back must be
				// written with writeId true, as WriteChildBoards does.
				bool flag = writeId;
				if (flag)
				{
					using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10002))
					{
						writer.WriteInt32(node.Int32_0);
					}
				}

				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10003))
				{
					writer.WriteString(node.Name);
				}

				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10004))
				{
					writer.WritePoint(node.Position);
				}

				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10005))
				{
					writer.WriteColor(node.Color_0);
				}

				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10006))
				{
					WriteConnectors(node.Connectors, writer);
				}

				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10007))
				{
					writer.WriteString(node.String_2);
				}

				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10011))
				{
					writer.WriteInt32(node.Int32_1);
				}

				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10012))
				{
					writer.WriteString(node.String_3);
				}

				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10008))
				{
					// The inner board is written through the builder inside this section, so a
					// nested board's whole contents sit between the node's String_3 and its Guid.
					builder.Attach((Board)node.Graph, writer);
				}

				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10013))
				{
					writer.WriteGuid(node.Guid_0);
				}

				// Only custom node models (005's ColorNode) write the optional block. It opens with a
				// leading true, which the reader passes on as isCustomNodeModel.
				if (node is Graph.ColorNode)
				{
					using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10014))
					{
						writer.WriteBoolean(true);
						writer.WriteBoolean(node.Boolean_1);
					}
				}
			}
			writer.Register<Channel>(node, Channel.Gamma);
		}

		/// <summary>
		/// Fields are gathered into locals first because createNode needs the id, name, connectors,
		/// graph, position, Guid and custom flag together; the remaining fields are set on the
		/// returned node afterwards.
		/// </summary>
		public NodeModel ReadNode(DataReader reader, NodeSerializer.NodeCreator createNode, NodeFactory factory, IBuilder builder)
		{
			int id = 0;
			string name = null;
			Point2 size = default(Point2);
			Color color = default(Color);
			List<ConnectorModel> list = null;
			string text = null;
			int number = 0;
			string text2 = null;
			Board graph = null;
			Guid guid = Guid.Empty;
			bool flag = false;
			bool flag2 = false;
			using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10001))
			{
				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10002))
				{
					id = reader.ReadInt32();
				}

				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10003))
				{
					name = reader.ReadString();
				}

				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10004))
				{
					size = reader.ReadPoint();
				}

				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10005))
				{
					color = reader.ReadColor();
				}

				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10006))
				{
					list = ReadConnectors(reader);
				}

				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10007))
				{
					text = reader.ReadString();
				}

				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10011))
				{
					number = reader.ReadInt32();
				}

				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10012))
				{
					text2 = reader.ReadString();
				}

				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10008))
				{
					graph = ReadGraph(reader, factory, builder);
				}

				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10013))
				{
					guid = reader.ReadGuid();
				}

				// Data without this section leaves both flags false.
				bool flag3 = reader.TryEnterSection<ErrorCode>(ErrorCode.Code10014, Flag.Optional);
				if (flag3)
				{
					flag = reader.ReadBoolean();
					flag2 = reader.ReadBoolean(false);
					reader.ExitSection<ErrorCode>(ErrorCode.Code10014);
				}
			}
			NodeModel result = createNode(id, name, list, graph, size, guid, flag);
			result.Color_0 = color;
			result.String_2 = text;
			result.Int32_1 = number;
			result.String_3 = text2;
			// Boolean_1 is only ever set here, never cleared, so a value that createNode already
			// set is kept.
			if (flag2)
			{
				result.Boolean_1 = true;
			}
			reader.Register<Channel>(result, Channel.Gamma);
			return result;
		}

		private void WriteConnectors(List<ConnectorModel> connectors, DataWriter writer)
		{
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10009))
			{
				writer.WriteInt32(connectors.Count);
			}
			List<ConnectorModel> sorted = new List<ConnectorModel>(connectors);
			// Sorting by Id makes the same connectors write in the same order whatever order the
			// node holds them in; ReadConnectors returns them in this sorted order.
			sorted.Sort((ConnectorModel first, ConnectorModel second) => first.Id - second.Id);
			sorted.ForEach(delegate(ConnectorModel connector)
			{
				WriteConnector(connector, writer);
			});
		}

		private void WriteConnector(ConnectorModel connector, DataWriter writer)
		{
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code10010))
			{
				connector.imethod_1(writer);
			}
		}

		private List<ConnectorModel> ReadConnectors(DataReader reader)
		{
			int capacity;
			using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10009))
			{
				capacity = reader.ReadInt32();
			}
			// A negative stored count makes the List constructor throw
			// ArgumentOutOfRangeException; a count of zero gives an empty list.
			List<ConnectorModel> list = new List<ConnectorModel>(capacity);
			for (int i = 0; i < capacity; i++)
			{
				list.Add(ReadConnector(reader));
			}
			return list;
		}

		private ConnectorModel ReadConnector(DataReader reader)
		{
			ConnectorModel connector = new ConnectorModel(null, 0, ElementKind.Output, 0, default(Point2), Toggle.Off);
			using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code10010))
			{
				connector.imethod_0(reader);
			}
			return connector;
		}

		private Board ReadGraph(DataReader reader, NodeFactory factory, IBuilder builder)
		{
			// Nested boards get null for createNode and createEntry; Build uses those only when
			// reading child boards.
			Board graph = builder.Build(reader, factory, null, null);
			return graph;
		}

		/// <summary>
		/// Called once per node, after all of its sections are read; size receives the stored
		/// position.
		/// </summary>
		public delegate NodeModel NodeCreator(int id, string name, List<ConnectorModel> connectors, IGraph graph, Point2 size, Guid guid, bool isCustomNodeModel);
	}
}

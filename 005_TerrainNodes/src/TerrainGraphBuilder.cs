/*
 * Builds and copies ColorNode instances, each of which carries its own inner GraphContainer plus a
 * list of outer connectors. CreateNode picks a BuildMode, builds a matching inner graph and outer
 * connector list, arranges the connectors with a ConnectorLayout and uses that layout for the
 * node's header and size. CopyNode instead reuses the base copier: it points the inherited
 * targetGraph at a fresh container, copies regions and markers into it, then replays connections
 * before wrapping the result in a new ColorNode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NodeAssembly.Data.Nodes;
using Core;
using Graph;

namespace TerrainNodes
{
    /// <summary>
    /// Relies on the inherited nodeFactory to create inner nodes, and on the inherited targetGraph,
    /// CopyNodes and ReplayConnections for copying.
    /// </summary>
    public sealed class TerrainGraphBuilder : NodeGraphCopier
    {
        public TerrainGraphBuilder(App.Diagram.NodeFactory factory)
            : base(factory)
        {
        }

        /// <summary>
        /// The mode decides both the inner graph and the outer connectors, so the two always come
        /// from the same BuildMode value.
        /// </summary>
        public ColorNode CreateNode(NodeCategory category, int id, string name, BuildMode mode)
        {
            GraphContainer graph = BuildGraph(mode);
            List<ConnectorDefinition> list = BuildConnectors(mode);
            // The layout is arranged once over the connector list, and its Size and header
            // geometry are then reused for the node itself and its NodeHeader.
            ConnectorLayout layout = new ConnectorLayout();
            layout.Arrange(list);
            return new ColorNode(category, id, name, list, graph, layout.Size, null)
            {
                GInterface31_0 = layout,
                GClass185_0 = new NodeHeader(name, layout.HeaderLocation, layout.HeaderSize, layout.HeaderTextLocation),
                Int32_1 = 16,
                Boolean_1 = mode == BuildMode.Advanced
            };
        }

        /// <summary>
        /// Produces an independent copy: the inner graph is rebuilt, connectors are cloned one by
        /// one, and the header and layout are copied only when the source has them, otherwise left
        /// null.
        /// </summary>
        public ColorNode CopyNode(ColorNode source, int id, bool keepIdentifier)
        {
            GraphContainer sourceGraph = (GraphContainer)source.Graph;
            // targetGraph is shared base-class state, so it must be reset here before CopyNodes
            // runs; a second copy would otherwise add onto the previous one.
            targetGraph = new GraphContainer();
            CopyNodes(sourceGraph.Regions);
            CopyNodes(sourceGraph.Markers);
            // Runs after both CopyNodes calls so that connections are replayed only once every
            // copied region and marker exists in targetGraph.
            ReplayConnections();
            // The source Guid_0 is passed on only when keepIdentifier is true; otherwise a null
            // Guid? is passed.
            return new ColorNode(source.Category, id, source.Name, source.Connectors.Select(connector => new ConnectorDefinition(connector)).ToList(), targetGraph, source.Position, keepIdentifier ? new Guid?(source.Guid_0) : default(Guid?))
            {
                IsActive = source.IsActive,
                Int32_1 = source.Int32_1,
                String_3 = source.String_3,
                Color_0 = source.Color_0,
                String_2 = source.String_2,
                Boolean_2 = source.Boolean_2,
                GClass185_0 = ((source.GClass185_0 != null) ? new NodeHeader(source.GClass185_0) : null),
                GInterface31_0 = ((source.GInterface31_0 == null) ? null : new ConnectorLayout((ConnectorLayout)source.GInterface31_0))
            };
        }

        /// <summary>
        /// Unlike CreateNode, the caller supplies the connectors and connection source, and this
        /// method only adds the layout and header.
        /// </summary>
        public ColorNode CreateNodeWithId(NodeCategory category, int id, string name, List<ConnectorDefinition> connectors, IConnectionSource connectionSource, Point2 position, Guid identifier)
        {
            ConnectorLayout layout = new ConnectorLayout();
            layout.Arrange(connectors);
            return new ColorNode(category, id, name, connectors, connectionSource, layout.Size, identifier)
            {
                GInterface31_0 = layout,
                GClass185_0 = new NodeHeader(name, layout.HeaderLocation, layout.HeaderSize, layout.HeaderTextLocation)
            };
        }

        /// <summary>
        /// Basic mode yields three connectors with ids 12001, 12201 and 12401; any other mode
        /// yields two output connectors, 12401 and 12402.
        /// </summary>
        private List<ConnectorDefinition> BuildConnectors(BuildMode mode)
        {
            List<ConnectorDefinition> list = new List<ConnectorDefinition>();
            if (mode == BuildMode.Basic)
            {
                list.Add(new ConnectorDefinition(ConnectorNames.FirstInputTerrain, 12001, ConnectorDirection.SocketInputTerrain, 0, default(Point2), ConnectorFlags.Mandatory));
                list.Add(new ConnectorDefinition(ConnectorNames.Strength, 12201, ConnectorDirection.SocketInputParameter, 4, default(Point2), ConnectorFlags.Mandatory));
                list.Add(new ConnectorDefinition(ConnectorNames.OutputTerrain, 12401, ConnectorDirection.SocketOutputTerrain, 0, default(Point2), ConnectorFlags.Mandatory));
            }
            else
            {
                // These ids match the connectors assigned to outputA and outputB in
                // BuildAdvancedGraph, where outputB is set to 12402 directly.
                list.Add(new ConnectorDefinition("A", 12401, ConnectorDirection.SocketOutputTerrain, 4, default(Point2), ConnectorFlags.Mandatory));
                list.Add(new ConnectorDefinition("B", 12402, ConnectorDirection.SocketOutputTerrain, 4, default(Point2), ConnectorFlags.Mandatory));
            }

            return list;
        }

        /// <summary>
        /// Any mode other than Basic falls through to the advanced graph.
        /// </summary>
        private GraphContainer BuildGraph(BuildMode mode)
        {
            if (mode == BuildMode.Basic)
            {
                return BuildBasicGraph();
            }

            return BuildAdvancedGraph();
        }

        /// <summary>
        /// Wires two inputs into one processor node and the processor into one output node, laid
        /// out from left to right.
        /// </summary>
        private GraphContainer BuildBasicGraph()
        {
            GraphContainer graph = new GraphContainer();
            ActivatedNode<DepositionNode> input = (ActivatedNode<DepositionNode>)nodeFactory.vmethod_3(30003);
            ActivatedNode<FractalNode> strength = (ActivatedNode<FractalNode>)nodeFactory.vmethod_3(30007);
            ActivatedNode<ScatterNode> output = (ActivatedNode<ScatterNode>)nodeFactory.vmethod_3(30005);
            NodeBase processor = (NodeBase)nodeFactory.vmethod_3(30002);
            input.Label = ColorNodeDisplayNames.Input;
            strength.Label = ColorNodeDisplayNames.Strength;
            strength.Instance.Title = ColorNodeDisplayNames.Strength;
            output.Label = ColorNodeDisplayNames.Output;
            // The two inputs sit at x=0 (y -50 and 50), the processor at x=200 and the output at
            // x=400, giving 200-unit spacing.
            input.Position = new Point2(0f, -50f);
            strength.Position = new Point2(0f, 50f);
            processor.Position = new Point2(200f, 0f);
            output.Position = new Point2(400f, 0f);
            input.Instance.Connector = ConnectorId.ComponentFirstMandatoryInput;
            strength.Instance.Connector = ConnectorId.ComponentFirstOptionalInput;
            output.Instance.Connector = ConnectorId.ComponentFirstOutput;
            // The processor's connectors have to be added before Arrange so that the layout,
            // header and Size cover all three of them.
            processor.AddNode(new ConnectorDefinition(ConnectorNames.OneInputTerrain, 9001, ConnectorDirection.SocketInputTerrain, 0, default(Point2), ConnectorFlags.Mandatory));
            processor.AddNode(new ConnectorDefinition(ConnectorNames.OneParameter, 9002, ConnectorDirection.SocketInputTerrain, 4, default(Point2), ConnectorFlags.Mandatory));
            processor.AddNode(new ConnectorDefinition(ConnectorNames.OneOutputTerrain, 9101, ConnectorDirection.SocketOutputTerrain, 0, default(Point2), ConnectorFlags.Mandatory));
            ConnectorLayout layout = new ConnectorLayout();
            layout.Arrange(processor.AllNodes);
            processor.GClass185_0 = new NodeHeader(processor.Source.Name, layout.HeaderLocation, layout.HeaderSize, layout.HeaderTextLocation);
            processor.Size = layout.Size;
            // Each command pairs a connector on an inner node with a processor connector: 2001
            // goes to 9001, 8011 to 9002, and 1001 to 9101.
            new ConnectionCommand(new ConnectorLink(input, 2001), new ConnectorLink(processor, 9001)).Connect();
            new ConnectionCommand(new ConnectorLink(strength, 8011), new ConnectorLink(processor, 9002)).Connect();
            new ConnectionCommand(new ConnectorLink(output, 1001), new ConnectorLink(processor, 9101)).Connect();
            graph.AddRegions(new GraphNode[] { input, strength, processor, output });
            return graph;
        }

        /// <summary>
        /// Builds a single generator node that feeds two separate output nodes, labelled A and B.
        /// </summary>
        private GraphContainer BuildAdvancedGraph()
        {
            GraphContainer graph = new GraphContainer();
            ActivatedNode<ScatterNode> outputA = (ActivatedNode<ScatterNode>)nodeFactory.vmethod_3(30016);
            ActivatedNode<ScatterNode> outputB = (ActivatedNode<ScatterNode>)nodeFactory.vmethod_3(30016);
            NodeBase generator = (NodeBase)nodeFactory.vmethod_3(30015);
            outputA.Label = "A";
            outputB.Label = "B";
            generator.Position = new Point2(0f, 0f);
            outputA.Position = new Point2(200f, 0f);
            // The generator sits at x=0, and both outputs sit at x=200, stacked at y=0 and y=200.
            outputB.Position = new Point2(200f, 200f);
            outputA.Instance.Connector = ConnectorId.ComponentFirstOutput;
            // Cast from the raw id 12402 so that it matches the outer "B" connector made in
            // BuildConnectors.
            outputB.Instance.Connector = (ConnectorId)12402;
            generator.AddNode(new ConnectorDefinition("A", 9101, ConnectorDirection.SocketOutputTerrain, 4, default(Point2), ConnectorFlags.Mandatory));
            generator.AddNode(new ConnectorDefinition("B", 9102, ConnectorDirection.SocketOutputTerrain, 4, default(Point2), ConnectorFlags.Mandatory));
            ConnectorLayout layout = new ConnectorLayout();
            layout.Arrange(generator.AllNodes);
            generator.GClass185_0 = new NodeHeader(generator.Source.Name, layout.HeaderLocation, layout.HeaderSize, layout.HeaderTextLocation);
            generator.Size = layout.Size;
            // Both output nodes connect through their own connector 8001, going to generator
            // connectors 9101 and 9102.
            new ConnectionCommand(new ConnectorLink(outputA, 8001), new ConnectorLink(generator, 9101)).Connect();
            new ConnectionCommand(new ConnectorLink(outputB, 8001), new ConnectorLink(generator, 9102)).Connect();
            graph.AddRegions(new GraphNode[] { generator, outputA, outputB });
            return graph;
        }

        /// <summary>
        /// Basic produces the input/processor/output graph; Advanced produces the two-output graph
        /// and also sets Boolean_1 in CreateNode.
        /// </summary>
        public enum BuildMode
        {
            Basic,
            Advanced
        }
    }
}

/*
 * Turns a selection of graph nodes into a single component node and rebuilds the connections
 * around it. CreateNode copies the selected nodes into a fresh inner graph and adds one entry or
 * exit boundary node for each connection that crosses the selection edge. ResolveLinks rewires the
 * outer graph so that those crossings attach to the new component node instead. CloneNode copies
 * an existing component together with its inner graph. Connectors on the component are numbered
 * upward from 12001 for entries and from 12401 for exits, in the order set by SortByPosition, so
 * the inner boundary nodes and the outer rewiring agree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Core;

using Graph;

using MoreLinq;

using NodeAssembly.Data.Nodes;


namespace TerrainNodes
{
    /// <summary>
    /// Each method writes into the inherited targetGraph, entry lists and link maps, so a single
    /// instance should run one build at a time.
    /// </summary>
    public sealed class NodeGraphBuilder : NodeGraphCopier
    {
        /// <summary>
        /// Horizontal gap between the selection's bounds and the boundary nodes; GetEntryPosition
        /// and GetExitPosition use the same 260 as a literal.
        /// </summary>
        public const int ColumnStep = 260;

        /// <summary>
        /// Vertical spacing between stacked boundary nodes, so the entry or exit at index n sits
        /// RowStep * n below the top of the bounds.
        /// </summary>
        public const int RowStep = 150;

        /// <summary>
        /// Chooses the entry boundary node model for each of nine connector kinds; a kind not
        /// listed here makes AddBoundaryNodes throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<ConnectorKind, NodeModelId> entryModelIds = new Dictionary<ConnectorKind, NodeModelId>
        {
            {
                ConnectorKind.Terrain,
                NodeModelId.ComponentTerrainEntry
            },
            {
                ConnectorKind.Mask,
                NodeModelId.ComponentMaskEntry
            },
            {
                ConnectorKind.ColorRamp,
                NodeModelId.ComponentColorRampEntry
            },
            {
                ConnectorKind.ColorMap,
                NodeModelId.ComponentColorMapEntry
            },
            {
                ConnectorKind.Float,
                NodeModelId.ComponentFloatEntry
            },
            {
                ConnectorKind.VectorMap,
                NodeModelId.ComponentVectorMapEntry
            },
            {
                ConnectorKind.Generic,
                NodeModelId.ComponentGenericEntry
            },
            {
                ConnectorKind.FloatOrMask,
                NodeModelId.ComponentFloatOrMaskEntry
            },
            {
                ConnectorKind.FileName,
                NodeModelId.ComponentFileNameEntry
            }
        };

        /// <summary>
        /// Exit counterpart of entryModelIds, covering the same nine kinds.
        /// </summary>
        private readonly Dictionary<ConnectorKind, NodeModelId> exitModelIds = new Dictionary<ConnectorKind, NodeModelId>
        {
            {
                ConnectorKind.Terrain,
                NodeModelId.ComponentTerrainExit
            },
            {
                ConnectorKind.Mask,
                NodeModelId.ComponentMaskExit
            },
            {
                ConnectorKind.ColorRamp,
                NodeModelId.ComponentColorRampExit
            },
            {
                ConnectorKind.ColorMap,
                NodeModelId.ComponentColorMapExit
            },
            {
                ConnectorKind.Float,
                NodeModelId.ComponentFloatExit
            },
            {
                ConnectorKind.VectorMap,
                NodeModelId.ComponentVectorMapExit
            },
            {
                ConnectorKind.Generic,
                NodeModelId.ComponentGenericExit
            },
            {
                ConnectorKind.FloatOrMask,
                NodeModelId.ComponentFloatOrMaskExit
            },
            {
                ConnectorKind.FileName,
                NodeModelId.ComponentFileNameExit
            }
        };

        /// <summary>
        /// Maps an output link on a selected node to every outside link it feeds.
        /// CollectExternalLinks fills it, and ResolveLinks reads it both to build exit commands and
        /// to look up targets for input entries.
        /// </summary>
        private readonly Dictionary<ConnectorLink, List<ConnectorLink>> exitTargets = new Dictionary<ConnectorLink, List<ConnectorLink>>();

        public NodeGraphBuilder(App.Diagram.NodeFactory factory)
            : base(factory)
        {
        }

        /// <summary>
        /// Builds the inner graph in a fixed order: nodes are copied before connections are
        /// replayed between the copies, and boundary nodes come last because their placement
        /// depends on the bounds of the copied graph.
        /// </summary>
        public ComponentEntryModel CreateNode(NodeCategory category, int id, string title, IEnumerable<Shape> nodes)
        {
            targetGraph = new GraphContainer();
            CopyNodes(nodes);
            ReplayConnections();
            // Relies on regularEntries, inputEntries and pendingEndpoints already being filled,
            // since it reads all three when it creates and connects the boundary nodes.
            AddBoundaryNodes();
            ConnectorLayout layout = new ConnectorLayout();
            // Regular entries come first, then input entries, so the component's connector order
            // matches the order of the IDs assigned in AddBoundaryNodes.
            List<ConnectorDefinition> portsInformation = new List<ConnectorDefinition>(from entry in regularEntries.Concat(inputEntries)
                                                                                       select entry.Definition);
            layout.Arrange(portsInformation);
            ComponentEntryModel model = new ComponentEntryModel(category, id, title, portsInformation, targetGraph, layout.Size)
            {
                GInterface31_0 = layout
            };
            model.GClass185_0 = new NodeHeader(title, layout.HeaderLocation, layout.HeaderSize, layout.HeaderTextLocation, null, 0f, default(Color));
            model.Int32_1 = 13;
            // Empties the entry lists and the copy map so that the next build does not reuse this
            // node's entries.
            ClearState();
            return model;
        }

        /// <summary>
        /// Builds a component from connector definitions and a connection source passed in by the
        /// caller, with a caller-chosen identifier; nothing is copied, and only the connector
        /// layout and header are derived here.
        /// </summary>
        public ComponentEntryModel CreateNodeWithId(NodeCategory category, int id, string title, List<ConnectorDefinition> connectors, IConnectionSource source, Point2 position, Guid identifier)
        {
            ConnectorLayout layout = new ConnectorLayout();
            layout.Arrange(connectors);
            return new ComponentEntryModel(category, id, title, connectors, source, layout.Size, identifier)
            {
                GInterface31_0 = layout,
                GClass185_0 = new NodeHeader(title, layout.HeaderLocation, layout.HeaderSize, layout.HeaderTextLocation, null, 0f, default(Color))
            };
        }

        /// <summary>
        /// Copies both the regions and the markers of the original's inner graph into a new
        /// container and then replays their connections, so the clone owns a separate inner graph.
        /// </summary>
        public ComponentEntryModel CloneNode(ComponentEntryModel original, int id, bool keepIdentifier)
        {
            GraphContainer container = (GraphContainer)original.Graph;
            targetGraph = new GraphContainer();
            CopyNodes(container.Regions);
            CopyNodes(container.Markers);
            ReplayConnections();
            // Each connector definition is rebuilt through its copy constructor. The original Guid
            // is passed on only when keepIdentifier is true; otherwise null is passed.
            return new ComponentEntryModel(original.Category, id, original.Name, original.Connectors.Select(connector => new ConnectorDefinition(connector)).ToList(), targetGraph, original.Position, keepIdentifier ? new Guid?(original.Guid_0) : null)
            {
                IsActive = original.IsActive,
                Int32_1 = original.Int32_1,
                String_3 = original.String_3,
                Color_0 = original.Color_0,
                String_2 = original.String_2,
                Boolean_2 = original.Boolean_2,
                GClass185_0 = ((original.GClass185_0 != null) ? new NodeHeader(original.GClass185_0) : null),
                GInterface31_0 = ((original.GInterface31_0 != null) ? new ConnectorLayout((ConnectorLayout)original.GInterface31_0) : null)
            };
        }

        /// <summary>
        /// Returns the outer-graph commands that reroute every link crossing the selection through
        /// componentNode. Outside sources are connected to the component's entry connectors, and
        /// the component's exit connectors are connected to outside targets.
        /// </summary>
        public IEnumerable<ConnectionCommand> ResolveLinks(GraphNode componentNode, IEnumerable<Shape> nodes)
        {
            // A HashSet gives constant-time membership tests when CollectExternalLinks filters out
            // links that stay inside the selection.
            HashSet<GraphNode> innerNodes = new HashSet<GraphNode>(nodes.OfType<GraphNode>());
            innerNodes.ForEach(delegate (GraphNode node)
            {
                CollectExternalLinks(node, innerNodes);
            });
            // Must follow the collection pass, because it creates one entry for each key of
            // pendingEndpoints and one for each key of exitTargets.
            RegisterExternalEntries();
            List<ConnectionCommand> entryLinks = new List<ConnectionCommand>();
            List<ConnectionCommand> exitLinks = new List<ConnectionCommand>();
            // At this stage each command is still expressed between original nodes: outside source
            // to inner input for entries, and inner output to outside target for exits.
            pendingEndpoints.ForEach(delegate (KeyValuePair<ConnectorLink, List<ConnectorLink>> pair)
            {
                IEnumerable<ConnectionCommand> collection = from target in pair.Value
                                                            select new ConnectionCommand(pair.Key, target);
                entryLinks.AddRange(collection);
            });
            exitTargets.ForEach(delegate (KeyValuePair<ConnectorLink, List<ConnectorLink>> pair)
            {
                IEnumerable<ConnectionCommand> collection = from target in pair.Value
                                                            select new ConnectionCommand(pair.Key, target);
                exitLinks.AddRange(collection);
            });
            // Each input entry is given the first outside link that its inner output fed, which
            // serves as the outer endpoint for that exit.
            inputEntries.ForEach(delegate (ConnectionEntry entry)
            {
                // Throws if entry.Target is not a key of exitTargets. The list itself always has
                // at least one item, because CollectExternalLinks creates each list with its first
                // target.
                ConnectorLink target = Enumerable.First(exitTargets[entry.Target]);
                entry.GClass205_0 = target;
            });
            // These maps repeat the sort and the 12001 and 12401 numbering from AddBoundaryNodes,
            // so a link resolves to the same connector ID that its boundary node received.
            Dictionary<ConnectorLink, ConnectorId> dictionary = MapEntryConnectors();
            Dictionary<ConnectorLink, ConnectorId> dictionary2 = MapExitConnectors();
            List<ConnectionCommand> list = new List<ConnectionCommand>();
            // The outside source keeps its end of the link and its inner end is replaced by the
            // matching entry connector on componentNode.
            list.AddRange(from command in entryLinks
                          select new ConnectionCommand(command.PipeSegment1, new ConnectorLink(componentNode, (int)dictionary[command.PipeSegment1])));
            list.AddRange(from command in exitLinks
                          select new ConnectionCommand(new ConnectorLink(componentNode, (int)dictionary2[command.PipeSegment1]), command.PipeSegment2));
            // One outside source that feeds several inner inputs produces identical commands after
            // remapping, because it uses a single entry connector; DistinctBy on the endpoint pair
            // keeps one of them.
            return Enumerable.ToList(MoreEnumerable.DistinctBy(list, command => new Tuple<ConnectorLink, ConnectorLink>(command.PipeSegment1, command.PipeSegment2)));
        }

        private void ClearState()
        {
            regularEntries.Clear();
            inputEntries.Clear();
            copiedNodes.Clear();
        }

        /// <summary>
        /// Entries and exits are numbered and stacked in the order set by SortByPosition, so they
        /// line up with the layout of their outside connections.
        /// </summary>
        private void AddBoundaryNodes()
        {
            SortByPosition(regularEntries);
            SortByPosition(inputEntries);
            Bounds bounds = targetGraph.ComputeBounds();
            int index = 0;
            foreach (ConnectionEntry entry in regularEntries)
            {
                // Entry IDs are consecutive from 12001, so the third entry (index 2) receives
                // 12003.
                ConnectorId cId = (ConnectorId)(12001 + index);
                entry.Definition.Id = (int)cId;
                ConnectorKind kind = ResolveEntryKind(entry);
                NodeModelId id = entryModelIds[kind];
                // The factory result is cast straight to the entry node type, so the model chosen
                // for the kind must produce that type.
                ActivatedNode<ExtendedNode> entryNode = (ActivatedNode<ExtendedNode>)nodeFactory.vmethod_3((int)id);
                entryNode.Position = GetEntryPosition(index, bounds);
                entryNode.Instance.Connector = cId;
                entryNode.Label = entry.Definition.Name;
                // The boundary node's first connector is used as its single port.
                ConnectorLink entryLink = new ConnectorLink(entryNode, Enumerable.First(entryNode.AllNodes).Id);
                // Throws KeyNotFoundException unless entry.GClass205_0 is a key of
                // pendingEndpoints and each target's node has a copy in copiedNodes. The copy is
                // connected, not the original node.
                pendingEndpoints[entry.GClass205_0].ForEach(delegate (ConnectorLink target)
                {
                    ConnectionCommand command = new ConnectionCommand(entryLink, new ConnectorLink(copiedNodes[target.Edge], target.Index));
                    command.Connect();
                });
                targetGraph.AddRegion(entryNode);
                index++;
            }
            index = 0;
            // Exits are numbered from 12401, so the second exit (index 1) receives 12402.
            foreach (ConnectionEntry exitEntry in inputEntries)
            {
                ConnectorId cId2 = (ConnectorId)(12401 + index);
                exitEntry.Definition.Id = (int)cId2;
                ConnectorKind exitKind = ResolveEntryKind(exitEntry);
                NodeModelId id2 = exitModelIds[exitKind];
                ActivatedNode<TertiaryNode> exitNode = (ActivatedNode<TertiaryNode>)nodeFactory.vmethod_3((int)id2);
                // The node's width is subtracted so that its right edge, rather than its left,
                // sits 260 units to the right of the bounds.
                exitNode.Position = GetExitPosition(index, bounds, exitNode.Size.X);
                exitNode.Instance.Connector = cId2;
                exitNode.Label = exitEntry.Definition.Name;
                // Links the exit node's port to the inner output link held in exitEntry.Target.
                new ConnectionCommand(new ConnectorLink(exitNode, Enumerable.First(exitNode.AllNodes).Id), exitEntry.Target).Connect();
                targetGraph.AddRegion(exitNode);
                index++;
            }
        }

        /// <summary>
        /// Sorts entries by the position of the node their GClass205_0 link points to, along
        /// whichever axis spans the larger range. Lists with zero or one entry are left unchanged.
        /// </summary>
        private void SortByPosition(List<ConnectionEntry> entries)
        {
            if (entries.Count <= 1)
            {
                return;
            }
            // Points at (0,0), (50,300) and (20,100) give min (0,0) and extent (50,300), so the
            // sort runs on Y.
            Point2 min = new Point2(entries.Min(entry => entry.GClass205_0.Edge.Position.X), entries.Min(entry => entry.GClass205_0.Edge.Position.Y));
            Point2 extent = Point2.Subtract(new Point2(entries.Max(entry => entry.GClass205_0.Edge.Position.X), entries.Max(entry => entry.GClass205_0.Edge.Position.Y)), min);
            // When the extents are equal, Y is used.
            if (extent.Y >= extent.X)
            {
                // The float difference is truncated to int, so positions less than one unit apart
                // compare as equal and keep no guaranteed order.
                entries.Sort((first, second) => (int)(first.GClass205_0.Edge.Position.Y - second.GClass205_0.Edge.Position.Y));
                return;
            }
            entries.Sort((first, second) => (int)(first.GClass205_0.Edge.Position.X - second.GClass205_0.Edge.Position.X));
        }

        /// <summary>
        /// With bounds.Top 100 and index 2, the entry is placed at y = 100 + 150 * 2 = 400, with x
        /// at 260 left of bounds.Left.
        /// </summary>
        private Point2 GetEntryPosition(int index, Bounds bounds)
        {
            float x = bounds.Left - 260f;
            float y = bounds.Top + RowStep * index;
            return new Point2(x, y);
        }

        /// <summary>
        /// Stacks exits in the same way as entries, but to the right of the bounds.
        /// </summary>
        private Point2 GetExitPosition(int index, Bounds bounds, float width)
        {
            float x = bounds.Right + 260f - width;
            float y = bounds.Top + RowStep * index;
            return new Point2(x, y);
        }

        /// <summary>
        /// Keys are the outside source links (GClass205_0), which match PipeSegment1 of the entry
        /// commands in ResolveLinks.
        /// </summary>
        private Dictionary<ConnectorLink, ConnectorId> MapEntryConnectors()
        {
            SortByPosition(regularEntries);
            Dictionary<ConnectorLink, ConnectorId> dictionary = new Dictionary<ConnectorLink, ConnectorId>();
            int num = 0;
            foreach (ConnectionEntry entry in regularEntries)
            {
                ConnectorLink key = entry.GClass205_0;
                ConnectorId value = (ConnectorId)(12001 + num);
                dictionary[key] = value;
                num++;
            }
            return dictionary;
        }

        /// <summary>
        /// Keys are the inner output links (Target), which match PipeSegment1 of the exit commands
        /// in ResolveLinks.
        /// </summary>
        private Dictionary<ConnectorLink, ConnectorId> MapExitConnectors()
        {
            SortByPosition(inputEntries);
            Dictionary<ConnectorLink, ConnectorId> dictionary = new Dictionary<ConnectorLink, ConnectorId>();
            int num = 0;
            foreach (ConnectionEntry entry in inputEntries)
            {
                ConnectorLink key = entry.Target;
                ConnectorId value = (ConnectorId)(12401 + num);
                dictionary[key] = value;
                num++;
            }
            return dictionary;
        }

        /// <summary>
        /// Sorts each link of one selected node that leaves the selection by direction: outputs go
        /// into exitTargets keyed by the inner link, and inputs go into pendingEndpoints keyed by
        /// the outside source.
        /// </summary>
        private void CollectExternalLinks(GraphNode node, HashSet<GraphNode> innerNodes)
        {
            foreach (ConnectorDefinition connector in node.NodesWithLinks)
            {
                ConnectorLink link = new ConnectorLink(node, connector.Id);
                // Links whose other end is a selected node are dropped, since they stay inside the
                // component.
                List<ConnectorLink> externalLinks = (from other in Enumerable.ToList(node.FindLinks<int>(connector.Id))
                                                     where !innerNodes.Contains(other.Edge)
                                                     select other).ToList();
                // Connectors that are not Output are treated as inputs.
                if (connector.Kind == ConnectorDirection.Output)
                {
                    foreach (ConnectorLink target in externalLinks)
                    {
                        if (exitTargets.ContainsKey(link))
                        {
                            exitTargets[link].Add(target);
                        }
                        else
                        {
                            exitTargets[link] = new List<ConnectorLink>
                            {
                                target
                            };
                        }
                    }
                }
                else
                {
                    // Keying by the outside source lets one source that feeds several selected
                    // inputs share a single entry.
                    foreach (ConnectorLink source in externalLinks)
                    {
                        if (pendingEndpoints.ContainsKey(source))
                        {
                            pendingEndpoints[source].Add(link);
                        }
                        else
                        {
                            pendingEndpoints[source] = new List<ConnectorLink>
                            {
                                link
                            };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one entry definition for each distinct outside source and one for each distinct
        /// inner output. The pendingEndpoints key is passed as the second AddEntry argument, and
        /// the exitTargets key as the third.
        /// </summary>
        private void RegisterExternalEntries()
        {
            foreach (KeyValuePair<ConnectorLink, List<ConnectorLink>> keyValuePair in pendingEndpoints)
            {
                ConnectorLink key = keyValuePair.Key;
                ConnectorDefinition definition = key.Vertex;
                ConnectorDirection direction = ConnectorDirection.Input;
                ConnectorKind kind = (ConnectorKind)definition.Channel;
                // FloatOrMask is narrowed to Mask when the source node reports a grid value on
                // that connector, and to Float otherwise, so that a concrete entry model is
                // chosen.
                if (kind == ConnectorKind.FloatOrMask)
                {
                    if (((NodeBase)key.Edge).IsGridValue<int>(definition.Id))
                    {
                        kind = ConnectorKind.Mask;
                    }
                    else
                    {
                        kind = ConnectorKind.Float;
                    }
                }
                // The entry takes the source connector's name and is always Input; its ID of 0 is
                // replaced when AddBoundaryNodes numbers it.
                AddEntry(new ConnectorDefinition(definition.Name, 0, direction, (int)kind, default(Point2), ConnectorFlags.None), key, null);
            }
            // Exit definitions keep the inner connector's direction and channel unchanged, without
            // the FloatOrMask narrowing.
            foreach (KeyValuePair<ConnectorLink, List<ConnectorLink>> keyValuePair2 in exitTargets)
            {
                ConnectorLink key2 = keyValuePair2.Key;
                ConnectorDefinition definition2 = key2.Vertex;
                AddEntry(new ConnectorDefinition(definition2.Name, 0, definition2.Kind, definition2.Channel, default(Point2), ConnectorFlags.None), null, key2);
            }
        }
    }
}

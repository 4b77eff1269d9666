/*
 * Copies a selection of shapes into targetGraph and rebuilds their links. CopyNodes clones every
 * shape and records original-to-clone pairs for graph nodes in copiedNodes. ReplayConnections then
 * walks each recorded original's links, so it must run after CopyNodes, and targetGraph must be
 * set first. Links between two copied nodes are recreated between the clones. Links that reach
 * outside the selection become ConnectionEntry records in regularEntries or inputEntries, and
 * pendingEndpoints groups the original connectors that reach the same outside connector.
 */
using Core;
using Graph;
using TerrainNodes;
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;

namespace TerrainNodes
{
	public class NodeGraphCopier
	{
		protected readonly App.Diagram.NodeFactory nodeFactory;

		/// <summary>
		/// The constructor does not set this, so it must be assigned before CopyNodes adds clones
		/// to it.
		/// </summary>
		protected GraphContainer targetGraph;

		/// <summary>
		/// Holds entries for Input and Parameter connectors, filled by AddEntry.
		/// </summary>
		protected readonly List<ConnectionEntry> regularEntries = new List<ConnectionEntry>();

		/// <summary>
		/// Holds entries for Output connectors; IsInputAlreadyMapped searches these so that the
		/// same copied output does not get a second entry.
		/// </summary>
		protected readonly List<ConnectionEntry> inputEntries = new List<ConnectionEntry>();

		/// <summary>
		/// Keyed by the outside connector; each list holds the original connectors linked to it,
		/// and the first of them created its entry.
		/// </summary>
		protected readonly Dictionary<ConnectorLink, List<ConnectorLink>> pendingEndpoints = new Dictionary<ConnectorLink, List<ConnectorLink>>();

		/// <summary>
		/// Maps each original graph node to its clone; only graph nodes are recorded, so links of
		/// other shapes are never replayed.
		/// </summary>
		protected readonly Dictionary<GraphNode, GraphNode> copiedNodes = new Dictionary<GraphNode, GraphNode>();

		protected NodeGraphCopier(App.Diagram.NodeFactory factory) => this.nodeFactory = factory;

		protected void CopyNodes(IEnumerable<Shape> nodes)
		{
			foreach (Shape current in nodes)
			{
				Shape copy = this.CloneNode(current);
				this.targetGraph.Add(copy);
				// Non-graph shapes are added to the target but skip the steps below.
				if (current is GraphNode)
				{
					NodeBase original = (NodeBase)current;
					NodeBase clone = (NodeBase)copy;
					// This gives the clone the original's persisted connector indexes, which the
					// links replayed later use on the clone.
					this.CopyPersistedConnectors(clone, original);
					this.copiedNodes[original] = clone;
					// The clone keeps the original's Identifier instead of whatever the factory
					// gave it.
					if (original.NodeData is NodeBase3)
					{
						((NodeBase3)clone.NodeData).Identifier = ((NodeBase3)original.NodeData).Identifier;
					}
				}
			}
		}

		protected void ReplayConnections()
		{
			foreach (GraphNode current in this.copiedNodes.Keys)
			{
				foreach (int index in (from connector in current.LinkedConnectors select connector.Index))
				{
					ConnectorLink source = new ConnectorLink(current, index);
					current.GetLinks<int>(index).ForEach(delegate(ConnectorLink target)
					{
						this.CopyConnection(source, target);
					});
				}
			}
		}

		/// <summary>
		/// Resolves a concrete kind in two fallbacks: Inherit takes the kind of the Source link's
		/// connector, then Auto becomes Grid if the Target node's connector holds a grid value and
		/// Scalar otherwise; an Inherit that resolves to Auto goes through both steps.
		/// </summary>
		protected ConnectorKind ResolveEntryKind(ConnectionEntry entry)
		{
			ConnectorKind kind = ConnectorExtensions.GetConnectorKind(entry.Definition);
			if (kind == ConnectorKind.Inherit)
			{
				kind = ConnectorExtensions.GetConnectorKind(entry.Source.Definition);
			}
			if (kind == ConnectorKind.Auto)
			{
				if (ConnectorExtensions2.ToNode(entry.Target).IsGridValue<int>(entry.Target.ConnectorIndex))
				{
					kind = ConnectorKind.Grid;
				}
				else
				{
					kind = ConnectorKind.Scalar;
				}
			}
			return kind;
		}

		protected void AddEntry(ConnectorDefinition definition, ConnectorLink source, ConnectorLink target)
		{
			ConnectionEntry entry = new ConnectionEntry(definition, source, target);
			// A link into the selection (an input or a parameter) becomes one of the regular
			// entries (the component's inputs, listed first), a link out of it one of the input
			// entries (its outputs, taken from the nodes' inputs outside). Connectors with
			// direction Both fall through and are recorded nowhere; callers map Both to Output
			// first.
			switch (definition.Direction)
			{
			case ConnectorDirection.Input:
			case ConnectorDirection.Parameter:
				this.regularEntries.Add(entry);
				break;
			case ConnectorDirection.Output:
				this.inputEntries.Add(entry);
				break;
			}
		}

		private Shape CloneNode(Shape node)
		{
			Shape copy;
			if (node is GraphNode)
			{
				// Graph nodes are cloned by the diagram factory; any other shape is expected to be
				// a ConcreteNode and is copied into a new one through CopyFrom.
				copy = this.nodeFactory.CloneNode((GraphNode)node);
			}
			else
			{
				copy = new ConcreteNode();
				copy.CopyFrom((ConcreteNode)node);
			}
			copy.Location = node.Location;
			copy.Size = node.Size;
			return copy;
		}

		private void CopyPersistedConnectors(NodeBase target, NodeBase source)
		{
			using (IEnumerator<ConnectorDefinition> enumerator = (from connector in source.Connectors
													 where connector.IsPersisted
													 select connector).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ConnectorDefinition current = enumerator.Current;
					if (!target.HasConnector<int>(current.Index))
					{
						ConnectorDefinition item = new ConnectorDefinition(current);
						target.AddConnector(item);
					}
				}
			}
		}

		private void CopyConnection(ConnectorLink source, ConnectorLink target)
		{
			// The source node is always a key of copiedNodes, because ReplayConnections only
			// passes recorded originals.
			GraphNode copiedSource = this.copiedNodes[source.Node];
			ConnectorLink copiedLink = new ConnectorLink(copiedSource, source.ConnectorIndex);
			if (this.copiedNodes.TryGetValue(target.Node, out GraphNode copiedTarget))
			{
				// A link between two copied nodes is rebuilt only when it is walked from an Input
				// connector; from any other direction nothing is done here.
				if (source.Definition.Direction == ConnectorDirection.Input)
				{
					ConnectorLink copiedTargetLink = new ConnectorLink(copiedTarget, target.ConnectorIndex);
					new ConnectionCommand(copiedLink, copiedTargetLink).Execute();
				}
			}
			else
			{
				ConnectorLink outside = target;
				ConnectorDefinition definition = source.Definition;
				// An output already backed by an input entry (an exit) for this copy is not mapped
				// a second time: one output feeding many outside inputs is one exit.
				if (!this.IsInputAlreadyMapped(definition, copiedSource))
				{
					List<ConnectorLink> list;
					if (!this.pendingEndpoints.TryGetValue(outside, out list))
					{
						ConnectorDirection direction = ((definition.Direction != ConnectorDirection.Both) ? definition.Direction : ConnectorDirection.Output);
                        // This entry has the outside link as Source and the original link as
                        // Target, so Inherit falls back to the outside connector's kind and Auto
                        // inspects the original node.
                        ConnectorKind kind = this.ResolveEntryKind(new ConnectionEntry(definition, outside, source));
						string name = source.Definition.Name;
						// The recorded entry uses index 0 and the original connector's name, with
						// the outside link as source and the copied link as target.
						this.AddEntry(new ConnectorDefinition(name, 0, direction, (int)kind, default(Point2), ConnectorFlags.None), outside, copiedLink);
						this.pendingEndpoints[outside] = new List<ConnectorLink>
						{
							source
						};
					}
					else
					{
						// Later originals linked to the same outside connector are only added to
						// the list and create no second entry.
						list.Add(source);
					}
				}
			}
		}

		private bool IsInputAlreadyMapped(ConnectorDefinition definition, GraphNode node)
		{
			bool result;
			// Only Output connectors can already be mapped; any other direction returns false.
			if (definition.Direction != ConnectorDirection.Output)
			{
				result = false;
			}
			else
			{
				result = (from entry in this.inputEntries
						  where entry.Target.Node == node
						  where entry.Target.ConnectorIndex == definition.Index
						  select entry).Any();
			}
			return result;
		}

		protected sealed class ConnectionEntry
		{
			private ConnectorDefinition definition;

			private ConnectorLink source;

			private ConnectorLink target;

			public ConnectionEntry(ConnectorDefinition definition, ConnectorLink source, ConnectorLink target)
			{
				this.Definition = definition;
				this.Source = source;
				this.Target = target;
			}

			public ConnectorDefinition Definition
			{
				get
				{
					return this.definition;
				}
				private set
				{
					this.definition = value;
				}
			}

			public ConnectorLink Source
			{
				get
				{
					return this.source;
				}
				set
				{
					this.source = value;
				}
			}

			/// <summary>
			/// GClass205_0 reads and writes the same field as Source.
			/// </summary>
			public ConnectorLink GClass205_0
			{
				get => this.Source;
				set => this.Source = value;
			}

			public ConnectorLink Target
			{
				get
				{
					return this.target;
				}
				private set
				{
					this.target = value;
				}
			}
		}
	}
}

/*
 * Maps shapes to their counterparts through a dictionary. The remap methods return the looked-up
 * value cast to a node type or an edge type.
 */
using System.Collections.Generic;
using Core;
using Graph;

namespace TerrainNodes;

public class ReferenceMapper : ParameterBase, IBatchInfo, ICopyable, IGraphNode
{
    // Variables
    private Dictionary<Shape, Shape> referenceMap = new Dictionary<Shape, Shape>();

    // Constructors
    public ReferenceMapper()
    {
    }

    // Methods
    public GraphNode RemapNode(GraphNode node)
    {
        // Throws KeyNotFoundException when node is not a key in the map. Throws
        // InvalidCastException when the mapped shape is not a GraphNode.
        return (GraphNode)ReferenceMap[node];
    }

    public ConcreteNode RemapEdge(ConcreteNode edge)
    {
        return (ConcreteNode)ReferenceMap[edge];
    }

    // Properties
    [Hidden, CurveEditor]
    public Dictionary<Shape, Shape> ReferenceMap
    {
        get => this.referenceMap;
        private set => this.referenceMap = value;
    }
}

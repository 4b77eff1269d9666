/*
 * Links a parameter to a connector through a ConnectorId, a Guid identifier and the owning
 * NodeBase. The Owner field holds the reference. The public Node property and the explicit
 * IConnectorLink.Node both read and write that same field.
 */
using System;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes;

public class NodeBase3 : ParameterBase, IBatchInfo, ICopyable, IGraphNode, IConnectorLink
{
    // Variables
    private ConnectorId connector;

    private Guid identifier;
    private NodeBase owner;

    // Constructors
    public NodeBase3()
    {
        this.Connector = ConnectorId.None;
        // Each default-constructed instance gets a fresh Guid. The copying constructor does not
        // call this constructor, so a copy receives no new Guid here.
        this.Identifier = Guid.NewGuid();
    }

    public NodeBase3(NodeBase3 source)
    {
        this.CopyFrom(source);
    }

    // Properties
    [DisplayName("ConnectorId")]
    public ConnectorId Connector
    {
        get => this.connector;
        set => this.connector = value;
    }

    [DisplayName("Guid")]
    public Guid Identifier
    {
        get => this.identifier;
        set => this.identifier = value;
    }

    NodeBase IConnectorLink.Node
    {
        get => this.Owner;
        set => this.Owner = value;
    }

    /// <summary>
    /// The node the connector belongs to.
    /// </summary>
    public NodeBase Node
    {
        get => this.Owner;
        set => this.Owner = value;
    }

    [CurveEditor]
    public NodeBase Owner
    {
        get => this.owner;
        set => this.owner = value;
    }
}

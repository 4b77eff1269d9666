/*
 * Gives derived nodes one input connector and one output connector, both fixed at construction,
 * and reads the input grid's value range through the ranged base. Only the input connector is
 * handed to the base as a ranged connector, so MinValue, MaxValue and RefreshInput all act on the
 * input.
 */
using GraphAssembly;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
  public abstract class ConnectedNodeBase : RangedConnectorNode
  {
    private ConnectorId inputConnectorId;
    private ConnectorId outputConnectorId;

    /// <summary>
    /// The defaults bind the primary terrain connectors; the output id is only stored here and is
    /// never passed to the base.
    /// </summary>
    public ConnectedNodeBase(NodeBase node, NodeCallback callback, ConnectorId inputConnectorId = ConnectorId.PrimaryInputTerrain, ConnectorId outputConnectorId = ConnectorId.PrimaryOutputTerrain)
      : base(node, callback, new ConnectorId[] { inputConnectorId })
    {
      this.InputConnectorId = inputConnectorId;
      this.OutputConnectorId = outputConnectorId;
    }

    protected void RefreshInput()
    {
      this.UpdateGridRange(this.InputConnectorId);
    }

    protected float MinValue
    {
      get
      {
        return this.GetGridMin(this.InputConnectorId);
      }
    }

    protected float MaxValue
    {
      get
      {
        return this.GetGridMax(this.InputConnectorId);
      }
    }

    protected ConnectorId InputConnectorId
    {
      get
      {
        return this.inputConnectorId;
      }
      private set
      {
        this.inputConnectorId = value;
      }
    }

    protected ConnectorId OutputConnectorId
    {
      get
      {
        return this.outputConnectorId;
      }
      private set
      {
        this.outputConnectorId = value;
      }
    }

  }
}

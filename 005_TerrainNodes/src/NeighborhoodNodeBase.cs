/*
 * Extends full updates with a neighborhood around the requested subpart, either bounded around the
 * base's resolved input subpart or unlimited. Any non-full kind, or a disabled neighborhood, falls
 * back to the base behavior. Both resolve methods ask the task runner for neighborhood versions of
 * input subparts. UpdateSubpart chooses between applying a pending neighborhood update, converting
 * to an accurate update, and leaving the subpart as it is.
 */
using GridNative;
using GraphAssembly;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
  public abstract class NeighborhoodNodeBase : BaseNode
  {
    private bool isNeighborhoodEnabled = true;
    private bool useUnlimitedNeighborhood;
    private bool canConvertToAccurate = true;

    public NeighborhoodNodeBase(NodeBase node, NodeCallback callback)
      : base(node, callback)
    {
    }

    public override GridSubpart UpdateSubpart(TaskKind kind, GridSubpart subpart)
    {
      if (!this.IsNeighborhoodEnabled || kind != TaskKind.Full)
        return base.UpdateSubpart(kind, subpart);
      // A pending neighborhood update on this subpart takes priority and is applied to the output
      // grid. Otherwise, when conversion is allowed, a subpart that can be converted to accurate
      // goes through the base update, and any other subpart is returned untouched.
      if (GridTaskRunner.HasGridSubpartWithNeighborhoodToBeUpdated(subpart))
        return GridTaskRunner.UpdateGridSubpartWithNeighborhood(this.OutputGrid, subpart);
      if (this.CanConvertToAccurate && GridTaskRunner.CanGridSupbartWithNeighborhoodBeConvertedToAccurate(subpart))
        return base.UpdateSubpart(kind, subpart);
      return subpart;
    }

    public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind kind, GridSubpart subpart, ConnectorId connectorId)
    {
      if (kind != TaskKind.Full || !this.IsNeighborhoodEnabled)
        return base.ResolveNeighborhoodSubpart(ref kind, subpart, connectorId);
      GridHandle grid = this.GetConnectorGrid(connectorId);
      GridSubpart result;
      if (this.UseUnlimitedNeighborhood)
      {
        // The unlimited case skips the base resolution and works on the raw subpart.
        result = GridTaskRunner.CreateInputGridSubpartWithUnlimitedNeighborhood(grid, subpart);
      }
      else
      {
        // The bounded case widens the base's complete input subpart rather than the raw one. That
        // intermediate is then passed to DeleteSubpartIfChanged together with the caller's
        // subpart, so only a subpart the base newly created is released.
        GridSubpart completeSubpart = base.ResolveInputSubpartPair(TaskKind.Full, TaskKind.Full, subpart, connectorId);
        result = GridTaskRunner.CreateInputGridSubpartWithNeighborhood(grid, completeSubpart);
        this.DeleteSubpartIfChanged(completeSubpart, subpart);
      }
      return result;
    }

    public override GridSubpart ResolveInputSubpartPair(TaskKind kind, TaskKind targetKind, GridSubpart subpart, ConnectorId connectorId)
    {
      if (kind != TaskKind.Full || targetKind != TaskKind.Full || !this.IsNeighborhoodEnabled)
        return base.ResolveInputSubpartPair(kind, targetKind, subpart, connectorId);
      GridHandle grid = this.GetConnectorGrid(connectorId);
      GridSubpart result;
      if (this.UseUnlimitedNeighborhood)
      {
        result = GridTaskRunner.CreateCompleteInputGridSubpartWithUnlimitedNeighborhood(grid, subpart);
      }
      else
      {
        // This follows the same pattern as ResolveNeighborhoodSubpart, but it produces complete
        // input subparts and keeps the caller's kinds for the base call.
        GridSubpart completeSubpart = base.ResolveInputSubpartPair(kind, targetKind, subpart, connectorId);
        result = GridTaskRunner.CreateCompleteInputGridSubpartWithNeighborhood(grid, completeSubpart);
        this.DeleteSubpartIfChanged(completeSubpart, subpart);
      }
      return result;
    }

    protected bool IsNeighborhoodEnabled
    {
      get
      {
        return this.isNeighborhoodEnabled;
      }
      set
      {
        this.isNeighborhoodEnabled = value;
      }
    }

    protected bool UseUnlimitedNeighborhood
    {
      get
      {
        return this.useUnlimitedNeighborhood;
      }
      set
      {
        this.useUnlimitedNeighborhood = value;
      }
    }

    protected bool CanConvertToAccurate
    {
      get
      {
        return this.canConvertToAccurate;
      }
      set
      {
        this.canConvertToAccurate = value;
      }
    }
  }
}

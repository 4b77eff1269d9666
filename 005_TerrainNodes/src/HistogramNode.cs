/*
 * Computes a 1024-bin histogram of the input grid and exposes it lazily through Histogram. Once
 * the histogram is enabled, full updates are redirected so a histogram task is scheduled while
 * none is available or pending. CreateTask bins over a range padded around the input's min and
 * max. When the wrapped task completes, the cached samples are marked stale and Completed
 * listeners are notified, so the next Histogram read reloads them.
 */
using GraphAssembly;
using System;
using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
  public class HistogramNode : ConnectedNodeBase
  {
    private const int HistogramSize = 1024;
    /// <summary>
    /// This fraction of the input's value span is added on each side of the histogram range.
    /// </summary>
    private const float RangeMargin = 0.1f;
    private bool histogramEnabled;
    /// <summary>
    /// False means histogram.Samples may be stale, and Histogram reloads them before returning.
    /// </summary>
    private bool histogramLoaded;
    private SampleSet histogram;

    public HistogramNode(NodeBase node, NodeCallback callback, ConnectorId inputConnectorId = ConnectorId.PrimaryInputTerrain, ConnectorId outputConnectorId = ConnectorId.PrimaryOutputTerrain)
      : base(node, callback, inputConnectorId, outputConnectorId)
    {
      this.histogram = new SampleSet();
      this.histogram.Samples = new float[HistogramSize];
    }

    public override void RefreshRanges()
    {
      // Ranges may have changed, so the cached samples are dropped before the base refresh.
      this.histogramLoaded = false;
      base.RefreshRanges();
    }

    public override GridSubpart CreateSubpartToUpdate(TaskKind kind, GridRequest request)
    {
      // Only a full update of an enabled node with no histogram coming takes this path; otherwise
      // the base decides the subpart.
      if (kind == TaskKind.Full && this.HistogramEnabled && !this.WillHistogramBeAvailable())
      {
        GridHandle grid = this.GetGrid(this.InputConnectorId);
        if (GridOperations.IsGridValid(grid))
        {
          this.RefreshInput();
          return GridTaskRunner.CreateSubpartWithNoFutureHistogram(grid);
        }
      }
      return base.CreateSubpartToUpdate(kind, request);
    }

    public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind kind, GridSubpart subpart, ConnectorId connectorId)
    {
      if (this.HistogramEnabled && kind == TaskKind.Full && connectorId == this.InputConnectorId)
      {
        GridHandle grid = this.GetGrid(this.InputConnectorId);
        // An up-to-date input subpart that has no histogram yet is kept unchanged, after the input
        // range is refreshed so CreateTask sees the current min and max.
        if (GridOperations.IsSubpartUpToDate(grid, subpart) && !GridTaskRunner.IsHistogramAvailable(grid, subpart))
        {
          this.RefreshInput();
          return subpart;
        }
      }
      return base.ResolveNeighborhoodSubpart(ref kind, subpart, connectorId);
    }

    public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
    {
      // Primary-kind inputs are binned over their measured range; any other input is binned over a
      // fixed 0 to 1.
      bool flag = ConnectorExtensions.IsPrimaryKind(this.Node.GetConnector<ConnectorId>(this.InputConnectorId));
      GridHandle grid = this.GetGrid(this.InputConnectorId);
      // The 1E-05 floor keeps the span positive for a flat grid. Example: min 2 and max 12 give
      // span 10, so the bins run from 1 to 13; min = max = 5 gives 4.999999 to 5.000001.
      float range = Math.Max(this.MaxValue - this.MinValue, 1E-05f);
      float startValue = flag ? this.MinValue - range * RangeMargin : 0.0f;
      float endValue = flag ? this.MaxValue + range * RangeMargin : 1f;
      var task = GridTaskRunner.CreateComputeHistogramTask(grid, subpart, HistogramSize, startValue, endValue);
      var loadTask = this.WrapTask(kind, task);
      // OnTaskCompleted may mark the node pending; OnTaskApplied invalidates the cache and raises
      // Completed.
      loadTask.Completed += new Action<ITask>(this.OnTaskCompleted);
      loadTask.Completed += new Action<ITask>(this.OnTaskApplied);
      return loadTask;
    }

    public bool HasAvailableHistogram()
    {
      bool flag = false;
      if (this.Node.GetValue<ConnectorId>(this.InputConnectorId) != null)
      {
        GridHandle grid = this.GetGrid(this.InputConnectorId);
        if (grid.IsValid)
        {
          GridSubpart subpart = GridOperations.CreateSubpartCoveringEntireGrid(grid);
          flag = GridTaskRunner.IsHistogramAvailable(grid, subpart);
          GridOperations.DeleteSubpart(subpart);
        }
      }
      return flag;
    }

    public bool WillHistogramBeAvailable()
    {
      bool flag = false;
      if (this.Node.GetValue<ConnectorId>(this.InputConnectorId) != null)
      {
        GridHandle grid = this.GetGrid(this.InputConnectorId);
        GridSubpart subpart = GridOperations.CreateSubpartCoveringEntireGrid(grid);
        flag = GridTaskRunner.WillHistogramBeAvailable(grid, subpart);
        GridOperations.DeleteSubpart(subpart);
      }
      return flag;
    }

    public bool WillHistogramBeAvailableFor(GridSubpart subpart)
    {
      return GridTaskRunner.WillHistogramBeAvailable(this.GetGrid(this.InputConnectorId), subpart);
    }

    public event Action Completed;

    public SampleSet Histogram
    {
      get
      {
        if (!this.histogramLoaded)
          this.LoadHistogram();
        return this.histogram;
      }
    }

    public bool HistogramEnabled
    {
      get
      {
        return this.histogramEnabled;
      }
      set
      {
        this.histogramEnabled = value;
        if (!value)
          return;
        // Enabling the histogram also activates the node; disabling it leaves IsActive as it was.
        this.IsActive = true;
      }
    }

    private void LoadHistogram()
    {
      GridOperations.GetGridHistogram(this.GetGrid(this.InputConnectorId), this.histogram.Samples, this.histogram.Samples.Length);
      this.histogramLoaded = true;
    }

    private void OnTaskCompleted(ITask task)
    {
      // If no histogram will be available after the task, the node is marked pending.
      if (this.WillHistogramBeAvailable())
        return;
      this.Node.State = NodeState.Pending;
    }

    private void OnTaskApplied(ITask task)
    {
      this.histogramLoaded = false;
      // The local copy keeps the null check and the call on the same delegate.
      Action action = this.Completed;
      if (action == null)
        return;
      action();
    }

  }
}

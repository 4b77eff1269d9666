using System;
using System.Collections.Generic;
using GraphAssembly;
using NodeAssembly.Data.Nodes;
using Graph;

namespace TerrainNodes
{
	/// <summary>
	/// Per-node subpart computation: export variants for an enabled node and live ones for a
	/// disabled node's pass-through, for the region to compute, its refinement, the inputs' regions,
	/// the check that a task can run and task creation.
	/// </summary>
	public interface IGraphNodeOps : IExportExecution, IDisposable
	{
		/// <summary>
		/// The export and live task kinds let one node serve both its own work and its pass-through.
		/// </summary>
		TaskKind GetExportTaskKind();

		TaskKind GetLiveTaskKind();

		GridNative.GridSubpart CreateExportSubpart(TaskKind taskKind, GridNative.GridRequest request);

		GridNative.GridSubpart CreateLiveSubpart(TaskKind taskKind, GridNative.GridRequest request);

		GridNative.GridSubpart TransformExportSubpart(TaskKind taskKind, GridNative.GridSubpart subpart);

		GridNative.GridSubpart TransformLiveSubpart(TaskKind taskKind, GridNative.GridSubpart subpart);

		/// <summary>
		/// taskKind is passed by ref, so the callee may change the kind the caller continues with.
		/// </summary>
		GridNative.GridSubpart MapExportInput(ref TaskKind taskKind, GridNative.GridSubpart subpart, ConnectorId connectorId);

		/// <summary>
		/// Live counterpart of MapExportInput; it may also rewrite taskKind.
		/// </summary>
		GridNative.GridSubpart MapLiveInput(ref TaskKind taskKind, GridNative.GridSubpart subpart, ConnectorId connectorId);

		/// <summary>
		/// Maps a subpart from sourceKind to targetKind for one connector.
		/// </summary>
		GridNative.GridSubpart ConvertSubpart(TaskKind sourceKind, TaskKind targetKind, GridNative.GridSubpart subpart, ConnectorId connectorId);

		GridNative.GridSubpart GetOutputSubpart(TaskKind taskKind, GridNative.GridSubpart subpart, ConnectorId connectorId);

		/// <summary>
		/// Check this before CreateExportTaskFor: whether the inputs the subpart needs are ready.
		/// </summary>
		bool CanRunExportOn(TaskKind taskKind, GridNative.GridSubpart subpart);

		bool CanRunLiveOn(TaskKind taskKind, GridNative.GridSubpart subpart);

		ITask CreateExportTaskFor(TaskKind taskKind, GridNative.GridSubpart subpart);

		ITask CreateLiveTaskFor(TaskKind taskKind, GridNative.GridSubpart subpart);

		/// <summary>
		/// Drops the subparts the node kept, after its grids were freed.
		/// </summary>
		void ClearCache();
		IEnumerable<ConnectorLink> GetOutputLinks(ConnectorId connectorId);
	}
}

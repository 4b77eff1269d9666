using System;
using System.Collections.Generic;
using GraphAssembly;
using NodeAssembly.Data.Nodes;
using Graph;

namespace TerrainNodes
{
	/// <summary>
	/// Per-node subpart computation: full and preview variants for compute, refine, cache test and
	/// task creation.
	/// </summary>
	public interface IGraphNodeOps : IExportExecution, IDisposable
	{
		/// <summary>
		/// Primary and secondary task kinds let one node serve both full and preview work.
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
		/// Preview counterpart of GetInputSubpart; it may also rewrite taskKind.
		/// </summary>
		GridNative.GridSubpart MapLiveInput(ref TaskKind taskKind, GridNative.GridSubpart subpart, ConnectorId connectorId);

		/// <summary>
		/// Maps a subpart from sourceKind to targetKind for one connector.
		/// </summary>
		GridNative.GridSubpart ConvertSubpart(TaskKind sourceKind, TaskKind targetKind, GridNative.GridSubpart subpart, ConnectorId connectorId);

		GridNative.GridSubpart GetOutputSubpart(TaskKind taskKind, GridNative.GridSubpart subpart, ConnectorId connectorId);

		/// <summary>
		/// Check this before CreateSubpartTask to avoid recomputing a cached subpart.
		/// </summary>
		bool CanRunExportOn(TaskKind taskKind, GridNative.GridSubpart subpart);

		bool CanRunLiveOn(TaskKind taskKind, GridNative.GridSubpart subpart);

		ITask CreateExportTaskFor(TaskKind taskKind, GridNative.GridSubpart subpart);

		ITask CreateLiveTaskFor(TaskKind taskKind, GridNative.GridSubpart subpart);

		/// <summary>
		/// Drops cached subparts, so later IsSubpartCached calls return false until they are
		/// recomputed.
		/// </summary>
		void ClearCache();
		IEnumerable<ConnectorLink> GetOutputLinks(ConnectorId connectorId);
	}
}

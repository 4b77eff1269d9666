/*
 * Base for nodes with two parallel pipelines, export and live, each with a matching method for
 * kind lookup, subpart creation, transformation, run checks, input mapping and task creation.
 * Every overridable default here is a no-op: task factories return null, kinds are None, new
 * subparts are empty, and subparts pass through unchanged. Subclasses only have to implement the
 * two factories that take a kind and a subpart.
 */
using System;
using System.Collections.Generic;
using GridNative;
using Graph;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
    public abstract class NodeBase2 : JobBase, IDisposable, IGraphNodeOps, IExportExecution
    {
        public NodeBase2(NodeBase node, NodeCallback callback)
            : base(node, callback)
        {
        }

        /// <summary>
        /// Returns null, so there is no task for the parameterless factory unless a subclass
        /// overrides it.
        /// </summary>
        public override ITask CreateExportTask()
        {
            return null;
        }

        public override ITask CreateLiveTask()
        {
            return null;
        }

        public virtual TaskKind GetExportTaskKind()
        {
            return TaskKind.None;
        }

        public virtual TaskKind GetLiveTaskKind()
        {
            return TaskKind.None;
        }

        /// <summary>
        /// Must be implemented by each concrete subclass, together with its live counterpart below.
        /// </summary>
        public abstract ITask CreateExportTaskFor(TaskKind kind, GridSubpart subpart);

        public abstract ITask CreateLiveTaskFor(TaskKind kind, GridSubpart subpart);

        /// <summary>
        /// The request is ignored and a fresh empty subpart is returned.
        /// </summary>
        public virtual GridSubpart CreateExportSubpart(TaskKind kind, GridRequest request)
        {
            return GridOperations.CreateEmptySubpart();
        }

        public virtual GridSubpart CreateLiveSubpart(TaskKind kind, GridRequest request)
        {
            return GridOperations.CreateEmptySubpart();
        }

        public virtual GridSubpart TransformExportSubpart(TaskKind kind, GridSubpart subpart)
        {
            return subpart;
        }

        public virtual GridSubpart TransformLiveSubpart(TaskKind kind, GridSubpart subpart)
        {
            return subpart;
        }

        /// <summary>
        /// Accepts every kind and subpart unless overridden.
        /// </summary>
        public virtual bool CanRunExportOn(TaskKind kind, GridSubpart subpart)
        {
            return true;
        }

        public virtual bool CanRunLiveOn(TaskKind kind, GridSubpart subpart)
        {
            return true;
        }

        /// <summary>
        /// Leaves the ref kind unchanged, so callers keep the kind they passed in.
        /// </summary>
        public virtual GridSubpart MapExportInput(ref TaskKind kind, GridSubpart subpart, ConnectorId connectorId)
        {
            return subpart;
        }

        public virtual GridSubpart MapLiveInput(ref TaskKind kind, GridSubpart subpart, ConnectorId connectorId)
        {
            return subpart;
        }

        /// <summary>
        /// Performs no conversion between the source and target kinds.
        /// </summary>
        public virtual GridSubpart ConvertSubpart(TaskKind sourceKind, TaskKind targetKind, GridSubpart subpart, ConnectorId connectorId)
        {
            return subpart;
        }

        public virtual GridSubpart GetOutputSubpart(TaskKind kind, GridSubpart subpart, ConnectorId connectorId)
        {
            return subpart;
        }

        /// <summary>
        /// Empty because nothing is cached at this level.
        /// </summary>
        public virtual void ClearCache()
        {
        }

        /// <summary>
        /// Returns null, not an empty sequence.
        /// </summary>
        public virtual IEnumerable<ConnectorLink> GetOutputLinks(ConnectorId connectorId)
        {
            return null;
        }
    }
}

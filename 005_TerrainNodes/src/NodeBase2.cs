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
        /// By default there is no primary or secondary link, so callers get null.
        /// </summary>
        public override ITask GetPrimaryLink()
        {
            return null;
        }

        public override ITask GetSecondaryLink()
        {
            return null;
        }

        /// <summary>
        /// TaskKind.None from both mode getters means no default or fallback kind is declared.
        /// </summary>
        public virtual TaskKind GetDefaultMode()
        {
            return TaskKind.None;
        }

        public virtual TaskKind GetFallbackMode()
        {
            return TaskKind.None;
        }

        public abstract ITask CreateInputLink(TaskKind kind, GridSubpart subpart);

        public abstract ITask CreateOutputLink(TaskKind kind, GridSubpart subpart);

        public virtual GridSubpart CreateEmptyInputPart(TaskKind kind, GridRequest request)
        {
            return GridOperations.CreateEmptySubpart();
        }

        public virtual GridSubpart CreateEmptyOutputPart(TaskKind kind, GridRequest request)
        {
            return GridOperations.CreateEmptySubpart();
        }

        /// <summary>
        /// Filters hand back the incoming subpart itself, unfiltered.
        /// </summary>
        public virtual GridSubpart ApplyInputFilter(TaskKind kind, GridSubpart subpart)
        {
            return subpart;
        }

        public virtual GridSubpart ApplyOutputFilter(TaskKind kind, GridSubpart subpart)
        {
            return subpart;
        }

        /// <summary>
        /// Every connection is accepted unless an override narrows it.
        /// </summary>
        public virtual bool CanConnectInput(TaskKind kind, GridSubpart subpart)
        {
            return true;
        }

        public virtual bool CanConnectOutput(TaskKind kind, GridSubpart subpart)
        {
            return true;
        }

        /// <summary>
        /// By default kind stays unchanged and the same subpart comes back; overrides may rewrite
        /// kind through the ref.
        /// </summary>
        public virtual GridSubpart ResolveInputMode(ref TaskKind kind, GridSubpart subpart, ConnectorId connectorId)
        {
            return subpart;
        }

        public virtual GridSubpart ResolveOutputMode(ref TaskKind kind, GridSubpart subpart, ConnectorId connectorId)
        {
            return subpart;
        }

        public virtual GridSubpart TransferSubpart(TaskKind sourceKind, TaskKind targetKind, GridSubpart subpart, ConnectorId connectorId)
        {
            return subpart;
        }

        public virtual GridSubpart ReplaceSubpart(TaskKind kind, GridSubpart subpart, ConnectorId connectorId)
        {
            return subpart;
        }

        public virtual void ResetState()
        {
        }

        /// <summary>
        /// Returns null rather than an empty sequence, so callers must check for null before
        /// enumerating.
        /// </summary>
        public virtual IEnumerable<ConnectorLink> GetConnectedItems(ConnectorId connectorId)
        {
            return null;
        }
    }
}

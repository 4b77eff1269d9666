/*
 * Frees grid geometry in rounds. Each round takes a grid handle from GridOperations.SaveMemory and
 * finds a node whose flow-kind connector value is that grid, or is a terrain grid whose color map
 * is that grid, then marks the node Pending. For a node found in the first node sequence, the
 * round also clears the node's execution cache and walks its links downstream, resetting results
 * along the way. ShouldReclaim decides by Policy whether another round is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Graph;
using GridNative;
using MoreLinq;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class GeometryReclaimer
	{
		private ReclaimPolicy policy;
		private float thresholdRatio = 0.1f;
		private int pieceLimit;
		private int memoryLimit;
		public const float DefaultThresholdRatio = 0.1f;
		private readonly GraphContainer container;
		private readonly IGraphEditor editor;
		private readonly IdGenerator idGenerator;
		private readonly uint totalCapacity;
		private readonly HashSet<ConnectorLink> visitedLinks = new HashSet<ConnectorLink>();

		public GeometryReclaimer(GraphContainer container, IGraphEditor editor)
		{
			this.container = container;
			this.editor = editor;
			this.idGenerator = new IdGenerator();
			// Captured once, so the Keep policy compares against this value for the object's whole
			// lifetime.
			this.totalCapacity = this.idGenerator.UInt32_0;
		}

		public void ReclaimAll()
		{
			// Caps the loop so it ends even if ShouldReclaim stays true.
			int maxIterations = 100;
			int iterations = 0;
			while (this.ShouldReclaim())
			{
				using (new OperationScope("Delete geometry"))
				{
					if (this.ReclaimNext() == GeometryReclaimer.ReclaimResult.Finished)
					{
						break;
					}
				}
				iterations++;
				if (iterations == maxIterations)
				{
					break;
				}
			}
		}

		public bool ShouldReclaim()
		{
			bool result;
			if (this.Policy == ReclaimPolicy.Keep)
			{
				// Keep is true while UInt32_1 is below ThresholdRatio of totalCapacity. For
				// example, capacity 1000 at the default 0.1 keeps reclaiming while it is under
				// 100.
				result = ((float)this.idGenerator.UInt32_1 < (float)this.totalCapacity * this.ThresholdRatio);
			}
			else if (this.Policy == ReclaimPolicy.Release)
			{
				result = (GeometryKernel.GetAllocatedPieceCount() > this.PieceLimit);
			}
			else
			{
				// Any other policy compares the allocated piece memory against MemoryLimit.
				result = ((long)GeometryKernel.GetAllocatedPiecesMemorySize() > this.MemoryLimit);
			}
			return result;
		}

		public ReclaimPolicy Policy
		{
			get
			{
				return this.policy;
			}
			set
			{
				this.policy = value;
			}
		}

		public float ThresholdRatio
		{
			get
			{
				return this.thresholdRatio;
			}
			set
			{
				this.thresholdRatio = value;
			}
		}

		public int PieceLimit
		{
			get
			{
				return this.pieceLimit;
			}
			set
			{
				this.pieceLimit = value;
			}
		}

		public int MemoryLimit
		{
			get
			{
				return this.memoryLimit;
			}
			set
			{
				this.memoryLimit = value;
			}
		}

		private GeometryReclaimer.ReclaimResult ReclaimNext()
		{
			GridHandle savedGrid = default(GridHandle);
			// A false return ends ReclaimAll. A true return with an invalid handle still counts as
			// a round but changes no node.
			if (GridOperations.SaveMemory(out savedGrid))
			{
				if (!savedGrid.IsValid)
				{
					return GeometryReclaimer.ReclaimResult.Continue;
				}
				// A node matches if any flow-kind connector holds the saved grid, or holds a valid
				// terrain grid whose color map is the saved grid.
				Func<NodeBase, bool> predicate = (NodeBase node) => System.Linq.Enumerable.Any(System.Linq.Enumerable.Where(node.ForwardNodesKind2, (ConnectorDefinition connector) => ConnectorExtensions.IsFlowKind(connector)), (ConnectorDefinition connector) =>
				{
					GridHandle grid = (GridHandle)node.GetValue<int>(connector.Id);
					return GridHandle.smethod_0(grid, savedGrid) || (grid.IsValid && GridKinds.IsTerrain(grid) && GridHandle.smethod_0(GridOperations.GetGridColorMap(grid), savedGrid));
				});
				NodeBase node2 = System.Linq.Enumerable.FirstOrDefault(NodeSequenceExtensions.ToNodesFromSecondEnumerable(this.container), predicate);
				if (node2 != null)
				{
					// Found in the first sequence: the node is marked Pending, its execution cache
					// is cleared, and every link from it is walked.
					node2.GEnum125_0 = NodeState.Pending;
					((IGraphNodeOps)this.editor.GetExecution(node2)).ClearCache();
					// Cleared before and after the walk, so each walk starts fresh and nothing is
					// kept between rounds.
					this.visitedLinks.Clear();
					MoreEnumerable.ForEach<ConnectorLink>(node2.AllLinks, new Action<ConnectorLink>(this.VisitLink));
					this.visitedLinks.Clear();
				}
				else
				{
					// The fallback search over the other node list only marks the node Pending;
					// caches and links are left alone.
					node2 = System.Linq.Enumerable.FirstOrDefault(NodeSequenceExtensions.ToNodesFromLastReadOnlyList(this.container), predicate);
					if (node2 == null)
					{
						return GeometryReclaimer.ReclaimResult.Continue;
					}
					node2.GEnum125_0 = NodeState.Pending;
				}
				return GeometryReclaimer.ReclaimResult.Continue;
			}
			return GeometryReclaimer.ReclaimResult.Finished;
		}

		private void VisitLink(ConnectorLink link)
		{
			// Stops a link from being visited twice when paths rejoin or loop.
			if (this.visitedLinks.Contains(link))
			{
				return;
			}
			this.visitedLinks.Add(link);
			IExportExecution execution = this.editor.GetExecution(link.Edge);
			IGraphNodeOps nodeOps = execution as IGraphNodeOps;
			if (nodeOps != null)
			{
				// Executions that are IGraphNodeOps pass the walk on through their output links at
				// this link's index. Any other execution ends the walk there by resetting its
				// results.
				IEnumerable<ConnectorLink> links = nodeOps.GetOutputLinks((ConnectorId)link.Index);
				if (links != null)
				{
					MoreEnumerable.ForEach<ConnectorLink>(links, new Action<ConnectorLink>(this.VisitLink));
					return;
				}
			}
			else
			{
				execution.ResetResults();
			}
		}

		private enum ReclaimResult
		{
			Continue,
			Finished
		}
	}
}

/*
 * Forwards a node, two graph nodes and an enabled flag (true by default) to the base class, and
 * exposes the node publicly.
 */
using NodeAssembly.Data.Nodes;
using Core;
using Graph;

namespace TerrainNodes
{
    public sealed class SingleNodeRunner : ConnectorNodeBase
    {
        public SingleNodeRunner(NodeBase node, IGraphNode first, IGraphNode second, bool enabled = true)
          : base(node, first, second, enabled)
        {
        }

        public NodeBase Node => node;
    }
}

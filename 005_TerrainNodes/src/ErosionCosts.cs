/*
 * Gives a graph node a fixed erosion cost. GetErosionCost routes through ComputeCost: a node with
 * a Binding gets GetLinkedCost's value, which is zero, and any other node is looked up in a static
 * table by the model id held in Source.Int32_0. An id that is not in the table costs zero.
 */
using System.Collections.Generic;
using NodeAssembly.Data.Nodes;
using Graph;

namespace TerrainNodes
{
    public static class ErosionCosts
    {
        public static float GetErosionCost(GraphNode node)
        {
            return ComputeCost(node);
        }

        private static float GetLinkedCost(GraphNode node)
        {
            return 0f;
        }

        private static float GetModelCost(GraphNode node)
        {
            // Int32_0 is cast to NodeModelId to form the table key. A RockErosion node yields 400,
            // and an unlisted model falls through to 0.
            if (costs.ContainsKey((NodeModelId)node.Source.Int32_0))
            {
                return costs[(NodeModelId)node.Source.Int32_0];
            }

            return 0f;
        }

        private static float ComputeCost(GraphNode node)
        {
            if (node.Binding != null)
            {
                return GetLinkedCost(node);
            }

            return GetModelCost(node);
        }

        /// <summary>
        /// Static table built once and shared by all calls. HydraulicErosion is highest at 500, and
        /// two models share 300.
        /// </summary>
        private static Dictionary<NodeModelId, float> costs = new Dictionary<NodeModelId, float>
        {
            {
                NodeModelId.HydraulicErosion,
                500f
            },
            {
                NodeModelId.MountainErosion,
                400f
            },
            {
                NodeModelId.SedimentalSmoothing,
                300f
            },
            {
                NodeModelId.FlowSimulation,
                300f
            },
            {
                NodeModelId.RockErosion,
                400f
            }
        };
    }
}

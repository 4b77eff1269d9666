/*
 * Builds the grid task that generates cellular noise for this node. CreateTask takes the node's
 * grid handle and resolves the Height connector into a global height, handle and transform. It
 * then passes these, with values derived by the base class (frequency, attenuation, offsets,
 * rotation in radians, both seeds) and this class's clustering, computation type and distance
 * type, to GridTaskRunner.CreateCellularNoiseTask. The base class's CreateHandlerWithStruct wraps
 * the task for the requested execution kind. Each property reads the node's VoronoiNoise data
 * again on every access, so nothing is cached between tasks.
 */
using System.Linq;
using Core;
using GridNative;

namespace TerrainNodes
{
    /// <summary>
    /// Some methods for calculating the value and task of generating cell noise.
    /// </summary>
    public sealed class CellularNoiseNode : NoiseNodeBase
    {
        /// <summary>
        /// These ranges match the literal bounds the Compute methods below pass: 0 to 1, 0 to 2 and
        /// 0 to 6.
        /// </summary>
        public const float MinClustering = 0f;
        public const float MaxClustering = 1f;
        public const int MinDistanceType = 0;
        public const int MaxDistanceType = 2;
        public const int MinComputationType = 0;
        public const int MaxComputationType = 6;

        /// <summary>
        /// Collection of values for nodes.
        /// </summary>
        protected VoronoiNoise Vertex { get { return (VoronoiNoise)Node.NodeData; } }
        public CellularNoiseNode(ActivatedNode<VoronoiNoise> node, NodeCallback callback) : base(node, callback)
        {

        }
        public override ITask CreateTask(TaskKind execution, GridSubpart memoryMappingInfo)
        {

            GridHandle _gridBehaviour = GStruct0_0;
            // Global variables.
            ResolveGridTransform(NodeAssembly.Data.Nodes.ConnectorId.Height, Height, out float globalHeight, out GridHandle globalBehaviour, out GridTransform globalGrid);

            // The global height is scaled the same way as the noise, for example 0.5 * Scale 100 =
            // 50.
            var _heightMargin = globalHeight * Scale;
            // The array's length is passed next to it as a separate count argument.
            float[] _heightSeq = Vertex.Samples.ToArray();
            var task = GridTaskRunner.CreateCellularNoiseTask(
                _gridBehaviour, Frequency
                , _heightMargin, globalBehaviour, globalGrid, AttenuationFactor
                , DetailLevelCount, _heightSeq.Length, _heightSeq
                , Clustering, ComputationType, DistanceType
                , OffsetX, OffsetY
                , AngleConverter.ToRadians(Rotation)
                , Seed, this.CurrentSeed, memoryMappingInfo);

            return base.CreateHandlerWithStruct(execution, task);
        }
        public float Clustering { get { return ComputeClustering(Vertex); } }

        /// <summary>
        /// It represents the configuration type of the ranks calculation method.
        /// </summary>
        public int ComputationType
        {
            get
            {
                return ComputeComputationType(Vertex);
            }
        }
        /// <summary>
        /// It represents the distance calculation method.
        /// </summary>
        public int DistanceType
        {
            get
            {
                return ComputeDistanceType(Vertex);
            }
        }
        public float ComputeClustering(ISizeLimits limits)
        {
            // The stored fallback for clustering is the data's Opacity value, with bounds 0 and 1.
            return this.GetConnectorValue(NodeAssembly.Data.Nodes.ConnectorId.Clustering, Vertex.Opacity, 0, 1);
        }
        public int ComputeComputationType(ISizeLimits limits)
        {
            // The computation type is stored in the data's Width field, with bounds 0 to 6.
            return this.method_11(NodeAssembly.Data.Nodes.ConnectorId.ComputationType, Vertex.Width, 0, 6);
        }
        public int ComputeDistanceType(ISizeLimits limits)
        {
            // The distance type is stored in the data's Height field, which is not the base
            // class's noise Height, with bounds 0 to 2.
            return this.method_11(NodeAssembly.Data.Nodes.ConnectorId.DistanceType, Vertex.Height, 0, 2);
        }
    }
}

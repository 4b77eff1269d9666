using System.Linq;
using Core;
using GridNative;

namespace TerrainNodes
{
    /// <summary>
    /// Some methods for calculating the value and task of generating billowy noise.
    /// </summary>
    public sealed class BillowyNoiseNode : NoiseNodeBase
    {

        /// <summary>
        /// Collection of values for nodes.
        /// </summary>
        protected PerlinNoise Settings
        {
            // Cast with no type check; the constructor only accepts nodes holding PerlinNoise.
            get { return (PerlinNoise)Node.NodeData; }
        }
        public BillowyNoiseNode(ActivatedNode<PerlinNoise> node, NodeCallback callback) : base(node, callback)
        {

        }
        public override ITask CreateTask(TaskKind execution, GridSubpart memoryMappingInfo)
        {
            GridHandle _gridBehaviour = GStruct0_0;
            // Global variables.

            ResolveGridTransform(NodeAssembly.Data.Nodes.ConnectorId.Height, Height, out float globalHeight, out GridHandle globalBehaviour, out GridTransform globalGrid);
            var heightMargin = globalHeight * Scale;
            float[] heightSeq = Settings.Samples.ToArray();
            var task = GridTaskRunner.CreateBillowyNoiseTask(
                _gridBehaviour, Frequency, heightMargin, globalBehaviour, globalGrid
                , AttenuationFactor, DetailLevelCount, heightSeq.Length, heightSeq
                , OffsetX, OffsetY, AngleConverter.ToRadians(Rotation)
                , Seed, this.CurrentSeed, Enabled, memoryMappingInfo);

            return CreateHandlerWithStruct(execution, task);
        }

        /// <summary>
        /// It represents the configuration mode of the Height method.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return ReadEnabled(Settings);
            }
        }
        /// <summary>
        /// Method for calculating the Height mode.
        /// </summary>
        public bool ReadEnabled(IToggleable toggle)
        {
            return toggle.IsEnabled;
        }
    }
}

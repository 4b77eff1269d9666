using System.Linq;
using Core;
using GridNative;

namespace TerrainNodes
{
    /// <summary>
    /// Some methods for calculating the value and task of generating ridge noise.
    /// </summary>
    public sealed class RidgedNoiseNode : NoiseNodeBase
    {
        /// <summary>
        /// Collection of values for nodes.
        /// </summary>
        protected GradientNoise Settings
        {
            // Cast with no type check; the constructor only accepts nodes holding GradientNoise.
            get { return (GradientNoise)Node.NodeData; }
        }
        public RidgedNoiseNode(ActivatedNode<GradientNoise> node, NodeCallback callback) : base(node, callback)
        {

        }

        public override ITask CreateTask(TaskKind execution, GridSubpart memoryMappingInfo)
        {

            GridHandle _gridBehavior = GStruct0_0;
            // Global variables.
            ResolveGridTransform(NodeAssembly.Data.Nodes.ConnectorId.Height, Height, out float globalHeight, out GridHandle globalBehaviour, out GridTransform globalGrid);
            var _heightMargin = globalHeight * Scale;
            float[] _heightSeq = Settings.Samples.ToArray();

            var task = GridTaskRunner.CreateRidgedNoiseTask(
                _gridBehavior, Frequency, _heightMargin, globalBehaviour, globalGrid
                , AttenuationFactor, DetailLevelCount, _heightSeq.Length, _heightSeq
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

using System;
using Core;

namespace TerrainNodes
{
    /// <summary>
    /// This class is the basis for the noise generation node
    /// </summary>
    public abstract class NoiseNodeBase : TerrainNodeBase
    {
        public const float MinScale = 2f;
        public const float MaxScale = 3000f;
        public const float MinHeight = 0.1f;
        public const float MaxHeight = 10f;
        public const int MinDetailLevels = 1;
        public const int MaxDetailLevels = 10;
        public const float MinAttenuation = 10f;
        public const float MaxAttenuation = 90f;
        public const float MinTranslation = -1000f;
        public const float MaxTranslation = 1000f;
        /// <summary>
        /// Smallest seed value.
        /// </summary>
        public const uint MinSeed = 0;
        /// <summary>
        /// Largest seed value.
        /// </summary>
        public const uint MaxSeed = 1000000000;
        /// <summary>
        /// Seed used to calculate the random matrix on the GPU. 
        /// </summary>
        protected uint CurrentSeed;
        /// <summary>
        /// It represents horizontal and vertical scale.
        /// </summary>
        public float Scale
        {
            get
            {
                return this.ComputeScale(OctaveSettings);
            }
        }
        /// <summary>
        /// It represents the Height of the noise to be applied.
        /// </summary>
        public float Height
        {
            get
            {
                return this.ComputeHeight(OctaveSettings);
            }
        }
        /// <summary>
        /// The level of detail for calculating the noise.
        /// </summary>
        public int DetailLevelCount
        {
            get
            {
                return this.ComputeDetailLevels(OctaveSettings);
            }
        }
        /// <summary>
        /// Control the decay rate of the octaves.
        /// </summary>
        public float DetailAttenuation
        {
            get
            {
                return this.ComputeDetailAttenuation(OctaveSettings);
            }
        }
        /// <summary>
        /// Move the terrain by a certain value along the x-axis.
        /// </summary>
        public float TranslationX
        {
            get
            {
                return this.ComputeTranslationX(OctaveSettings);
            }
        }
        /// <summary>
        /// Move the terrain by a certain value along the y-axis.
        /// </summary>
        public float TranslationY
        {
            get
            {
                return this.ComputeTranslationY(OctaveSettings);
            }
        }
        /// <summary>
        /// Rotate the terrain by an angle.
        /// </summary>
        public float Rotation
        {
            get
            {
                return this.ComputeRotation(OctaveSettings);
            }
        }
        /// <summary>
        /// Seed used to calculate the noise.
        /// </summary>
        public uint Seed
        {
            get
            {
                return this.ComputeSeed(OctaveSettings);
            }
        }
        /// <summary>
        /// Represents the horizontal scale required by the GPU.
        /// </summary>
        protected float Frequency
        {
            get
            {
                // Cell size divided by scale; for example a cell size of 1 and a scale of 200
                // gives 0.005.
                return CellSize / Scale;
            }
        }
        /// <summary>
        /// Represents the required scale for Height by the GPU.
        /// </summary>
        protected float ScaledHeight
        {
            get
            {
                return Height * Scale;
            }
        }
        /// <summary>
        /// Represents the decay ratio required by the GPU.
        /// </summary>
        protected float AttenuationFactor
        {
            get
            {
                // Turns a percentage into a factor; for example an attenuation of 30 gives 0.7.
                return 1 - DetailAttenuation / 100f;
            }
        }
        /// <summary> 
        /// Represents the offset on the x-axis required by the GPU, centred on the grid.
        /// </summary>
        protected float OffsetX
        {
            get
            {
                // Converts the translation into grid cells and subtracts half the width so the
                // noise is centred; for example 10 / 0.005 - 512/2 = 1744.
                return TranslationX / Frequency - GridWidth / 2f;
            }
        }
        /// <summary>
        /// Represents the offset on the y-axis required by the GPU.
        /// </summary>
        protected float OffsetY
        {
            get
            {
                // Same centring as OffsetX, along the grid height.
                return TranslationY / Frequency - GridHeight / 2f;
            }
        }
        /// <summary>
        /// Collection of values for nodes.
        /// </summary>
        protected OctaveNoise OctaveSettings
        {
            // Cast with no type check; a node whose value is not OctaveNoise throws here.
            get{ return (OctaveNoise)Node.NodeData;}
        }
        public NoiseNodeBase(NodeBase node, NodeCallback callback) : base(node, callback)
        {
            IEventBus @interface = ServiceLocator.Resolve<IEventBus>();
            // Subscribed for the life of the node; Dispose unsubscribes so the bus does not keep
            // the node alive.
            @interface.EventRaised += new Action(this.RefreshSeed);

            // each noise instance owns its seed
            CurrentSeed = @interface.GetEventId(1);
            RegisterConnector(NodeAssembly.Data.Nodes.ConnectorId.Height);
        }
        public override void Dispose()
        {
            // A new delegate over the same target and method is equal to the subscribed one, so
            // this removal works.
            ServiceLocator.Resolve<IEventBus>().EventRaised -= new Action(this.RefreshSeed);
            base.Dispose();
        }
        /// <summary>
        /// Copies the noise values of the given node when it holds octave noise settings.
        /// </summary>
        public override void CopyInputSettings(NodeBase node)
        {
            base.CopyInputSettings(node);
            // Other setting types are skipped after the base copy, leaving the octave values as
            // they were.
            if (node.NodeData is OctaveNoise)
            {
                OctaveNoise _source = (OctaveNoise)node.NodeData;
                this.OctaveSettings.X = _source.X;
                this.OctaveSettings.Y = _source.Y;
                this.OctaveSettings.Z = _source.Z;
                this.OctaveSettings.Index = _source.Index;
                this.OctaveSettings.Red = _source.Red;
                this.OctaveSettings.Green = _source.Green;
                this.OctaveSettings.Blue = _source.Blue;
                this.OctaveSettings.Seed = _source.Seed;
            }
        }
        /// <summary>
        /// Method for calculating the horizontal scale.
        /// </summary>
        public float ComputeScale(IPathSegment segment)
        {
            // The stored X is the reciprocal of the scale; for example 0.01 gives a scale of 100.
            // Clamped to 2..3000.
            float _val = 1 / segment.X;
            return this.GetConnectorValue(NodeAssembly.Data.Nodes.ConnectorId.Scale, _val, 2, MaxScale);
        }
        /// <summary>
        /// Method for calculating height.
        /// </summary>
        public float ComputeHeight(IPathSegment segment)
        {
            // The stored Y is height times scale, so it is divided back; this reads Scale, which
            // evaluates ComputeScale again.
            float _val = segment.Y / this.Scale;
            return this.GetConnectorValue(NodeAssembly.Data.Nodes.ConnectorId.Height, _val, MinHeight, 10);
        }
        /// <summary>
        /// Method for calculating the level of detail.
        /// </summary>
        public int ComputeDetailLevels(IPathSegment segment)
        {
            // Clamped to 1..10 before the cast to int.
            return (int)this.GetConnectorValue(NodeAssembly.Data.Nodes.ConnectorId.DetailLevelCount, segment.Index, 1, 10);
        }
        /// <summary>
        /// Method for calculating the decay ratio.
        /// </summary>
        public float ComputeDetailAttenuation(IPathSegment segment)
        {
            // The stored Z is a keep ratio; for example 0.7 gives 30%, clamped to 10..90.
            float _val = (1 - segment.Z) * 100;
            return this.GetConnectorValue(NodeAssembly.Data.Nodes.ConnectorId.DetailAttenuation, _val, 10, MaxAttenuation);
        }
        /// <summary>
        /// Method for calculating the x-axis offset.
        /// </summary>
        public float ComputeTranslationX(IColorSource source)
        {
            return this.GetConnectorValue(NodeAssembly.Data.Nodes.ConnectorId.TranslationX, source.Red, MinTranslation, MaxTranslation);
        }
        /// <summary>
        /// Method for calculating the y-axis offset.
        /// </summary>
        public float ComputeTranslationY(IColorSource source)
        {
            return this.GetConnectorValue(NodeAssembly.Data.Nodes.ConnectorId.TranslationY, source.Green, MinTranslation, MaxTranslation);
        }
        /// <summary>
        /// Method for calculating the angle of rotation.
        /// </summary>
        public float ComputeRotation(IColorSource source)
        {
            // Rotation has no clamp, unlike the other settings; it goes through JobBase.smethod_0.
            return JobBase.smethod_0(this.vmethod_3<float>(NodeAssembly.Data.Nodes.ConnectorId.RotationAngle, source.Blue));
        }
        /// <summary>
        /// Method for calculating the seed of the local noise.
        /// </summary>
        public uint ComputeSeed(IColorSource source)
        {
            // Clamped to 0..MaxSeed.
            return this.method_9(NodeAssembly.Data.Nodes.ConnectorId.Seed, source.Seed, 0, MaxSeed);
        }
        /// <summary>
        /// Method for calculating the horizontal scale value required by the GPU.
        /// </summary>
        public float Reciprocal(float value)
        {
            return 1 / value;
        }
        /// <summary>
        /// Method for calculating the Height value required by the GPU.
        /// </summary>
        public float Divide(float value, float divisor)
        {
            return value / divisor;
        }
        /// <summary>
        /// Method for calculating the decay ratio required by the GPU.
        /// </summary>
        public float InvertPercent(float value)
        {
            return 1 - value / 100f;
        }
        /// <summary>
        /// Called when the event bus raises its event.
        /// </summary>
        private void RefreshSeed()
        {
            IEventBus _ginterface = ServiceLocator.Resolve<IEventBus>();
            //generation new seed for local instance of noise 
            this.CurrentSeed = _ginterface.GetEventId(1);
        }


    }
}

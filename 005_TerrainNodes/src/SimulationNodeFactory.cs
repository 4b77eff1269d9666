/*
 * Builds the node types of the simulation category. Each public method gets its connector list
 * from a matching private helper, builds the model with it, and sets Boolean_1 to true on the
 * result. It then returns a descriptor, using the generic wrap and clone handlers over a per-node
 * settings type, paired with a binding that creates the node's editor with the caller's callback.
 * Connectors are made through the inherited CreateConnector from a name, id, direction and kind.
 * Some extra terrain outputs are created unnamed and switched inactive before being placed in the
 * list, whose order is the order handed to the builder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NodeAssembly.Data.Nodes;
using Core;
using Graph;

namespace TerrainNodes
{
    /// <summary>
    /// Stateless apart from what NodeFactory provides; every call builds new connector definitions,
    /// a new model, and new delegates.
    /// </summary>
    public sealed class SimulationNodeFactory : NodeFactory
    {
        public SimulationNodeFactory()
        {
        }

        /// <summary>
        /// Re-fetched through GetNodeModel on every access, so each Create method performs one
        /// lookup of the simulation category.
        /// </summary>
        private NodeCategory Category
        {
            get
            {
                return this.GetNodeModel(NodeModelCategoryId.Simulation);
            }
        }

        /// <summary>
        /// The rock erosion node stores its values in ThermalErosionSettings and is edited by
        /// RockErosionOperator.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateRockErosionNode(NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = this.CreateRockErosionConnectors();
            NodeModel model = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.RockErosion, ColorNodeDisplayNames.RockErosion, default(Color), connectors);
            // Each of the five Create methods sets this flag immediately after building its model,
            // so every simulation model leaves this factory with Boolean_1 true.
            model.Boolean_1 = true;
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(this.WrapParameterNode<ThermalErosionSettings>), new CloneNodeHandler(this.CloneNodeWrapper<ThermalErosionSettings>));
            // The node is first widened to object and then tested with `as`, so a node of any
            // other type reaches the editor constructor as null instead of throwing.
            BindingCallback createEditor = (NodeBase node) => new RockErosionOperator((object)node as ActivatedNode<ThermalErosionSettings>, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// The flow simulation node stores its values in ErosionSettings and is edited by
        /// FlowSimulationNode. Its connector list leaves the flow map as the only active output.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateFlowSimulationNode(NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = this.CreateFlowSimulationConnectors();
            NodeModel model = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.FlowSimulation, ColorNodeDisplayNames.FlowSimulation, default(Color), connectors);
            model.Boolean_1 = true;
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(this.WrapParameterNode<ErosionSettings>), new CloneNodeHandler(this.CloneNodeWrapper<ErosionSettings>));
            BindingCallback createEditor = (NodeBase node) => new FlowSimulationNode((object)node as ActivatedNode<ErosionSettings>, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// The hydraulic erosion node stores its values in RainErosionSettings and is edited by
        /// HydraulicErosionNode, with the largest connector list in this factory.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateHydraulicErosionNode(NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = this.CreateHydraulicErosionConnectors();
            NodeModel model = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.HydraulicErosion, ColorNodeDisplayNames.HydraulicErosion, default(Color), connectors);
            model.Boolean_1 = true;
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(this.WrapParameterNode<RainErosionSettings>), new CloneNodeHandler(this.CloneNodeWrapper<RainErosionSettings>));
            BindingCallback createEditor = (NodeBase node) => new HydraulicErosionNode((object)node as ActivatedNode<RainErosionSettings>, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// The mountain erosion node stores its values in WrinkleFilterSettings and is edited by
        /// MountainErosionOperator; every one of its connectors stays active.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateMountainErosionNode(NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = this.CreateMountainErosionConnectors();
            NodeModel model = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.MountainErosion, ColorNodeDisplayNames.MountainErosion, default(Color), connectors);
            model.Boolean_1 = true;
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(this.WrapParameterNode<WrinkleFilterSettings>), new CloneNodeHandler(this.CloneNodeWrapper<WrinkleFilterSettings>));
            BindingCallback createEditor = (NodeBase node) => new MountainErosionOperator((object)node as ActivatedNode<WrinkleFilterSettings>, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// The sediment smoothing node uses model id SedimentalSmoothing, stores its values in
        /// DiffusionSettings, and is edited by SmoothingNode.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateSedimentSmoothingNode(NodeCallback callback)
        {
            List<ConnectorDefinition> connectors = this.CreateSedimentSmoothingConnectors();
            NodeModel model = this.BuildParameterNode<NodeModelId>(this.Category, NodeModelId.SedimentalSmoothing, ColorNodeDisplayNames.SedimentalSmoothing, default(Color), connectors);
            model.Boolean_1 = true;
            NodeDescriptor descriptor = new NodeDescriptor(model, new ConnectorCreator(this.WrapParameterNode<DiffusionSettings>), new CloneNodeHandler(this.CloneNodeWrapper<DiffusionSettings>));
            BindingCallback createEditor = (NodeBase node) => new SmoothingNode((object)node as ActivatedNode<DiffusionSettings>, callback);
            NodeBinding binding = new NodeBinding(model, createEditor);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Produces one input, three terrain outputs and five parameters: an iteration count, three
        /// floats, and the sediment removal mask of kind Mask. The inactive output sits second,
        /// between the input and the primary eroded-terrain output.
        /// </summary>
        private List<ConnectorDefinition> CreateRockErosionConnectors()
        {
            // Built outside the list initializer so IsActive can be cleared before it is inserted;
            // it carries an empty name.
            ConnectorDefinition withoutLayers = this.CreateConnector(string.Empty, ConnectorId.OutputTerrainWithoutLayers, ConnectorDirection.Output, ConnectorKind.Terrain);
            withoutLayers.IsActive = false;
            return new List<ConnectorDefinition>
            {
                this.CreateConnector(ConnectorNames.TheTerrainToErode, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                withoutLayers,
                this.CreateConnector(ConnectorNames.TheErodedTerrain,  ConnectorId.PrimaryOutputTerrain,  ConnectorDirection.Output, ConnectorKind.Terrain),
                this.CreateConnector(ConnectorNames.SedimentElevation, ConnectorId.SedimentElevation,  ConnectorDirection.Output, ConnectorKind.Terrain),
                this.CreateConnector(ConnectorNames.IterationCount, ConnectorId.IterationCount, ConnectorDirection.Parameter, ConnectorKind.Integer),
                this.CreateConnector(ConnectorNames.AngleOfRepose, ConnectorId.AngleOfRepose, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.InitialSediment, ConnectorId.InitialSediment, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.Roughness, ConnectorId.Roughness, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.SedimentRemovalMask, ConnectorId.SedimentRemovalMask, ConnectorDirection.Parameter, ConnectorKind.Mask)
            };
        }

        /// <summary>
        /// Produces one input, three outputs and five parameters. The primary output terrain is
        /// named but inactive, as is the unnamed up-to-water output, leaving FlowMap as the only
        /// active output. OutputType is passed as an Integer parameter.
        /// </summary>
        private List<ConnectorDefinition> CreateFlowSimulationConnectors()
        {
            ConnectorDefinition outputTerrain = this.CreateConnector(ConnectorNames.OutputTerrain, ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain);
            outputTerrain.IsActive = false;
            // Same unnamed, inactive pattern as the other hidden terrain outputs, here under the
            // OutputTerrainUpToWater id.
            ConnectorDefinition upToWater = this.CreateConnector(string.Empty, ConnectorId.OutputTerrainUpToWater, ConnectorDirection.Output, ConnectorKind.Terrain);
            upToWater.IsActive = false;
            return new List<ConnectorDefinition>
            {
                this.CreateConnector(ConnectorNames.FirstInputTerrain, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                this.CreateConnector(ConnectorNames.FlowMap, ConnectorId.FlowMap, ConnectorDirection.Output, ConnectorKind.Terrain),
                outputTerrain,
                upToWater,
                this.CreateConnector(ConnectorNames.IterationCount, ConnectorId.IterationCount, ConnectorDirection.Parameter, ConnectorKind.Integer),
                this.CreateConnector(ConnectorNames.RainFlux, ConnectorId.RainFlux, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.EvaporationRate, ConnectorId.EvaporationRate, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.RainEvaporationRatio, ConnectorId.RainEvaporationRatio, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.OutputType, ConnectorId.OutputType, ConnectorDirection.Parameter, ConnectorKind.Integer)
            };
        }

        /// <summary>
        /// Produces one input, six outputs (two of them unnamed and inactive) and seven parameters.
        /// Here EvaporationRate and DepositionRate are of kind Mask, while the flow simulation list
        /// creates EvaporationRate as Float, so the same ConnectorId carries a different kind
        /// depending on the node.
        /// </summary>
        private List<ConnectorDefinition> CreateHydraulicErosionConnectors()
        {
            // Both inactive outputs are created up front with empty names and placed after the
            // four active outputs in the list below.
            ConnectorDefinition withoutLayers = this.CreateConnector(string.Empty, ConnectorId.OutputTerrainWithoutLayers, ConnectorDirection.Output, ConnectorKind.Terrain);
            withoutLayers.IsActive = false;
            ConnectorDefinition upToWater = this.CreateConnector(string.Empty, ConnectorId.OutputTerrainUpToWater, ConnectorDirection.Output, ConnectorKind.Terrain);
            upToWater.IsActive = false;
            return new List<ConnectorDefinition>
            {
                this.CreateConnector(ConnectorNames.TheTerrainToErode, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                this.CreateConnector(ConnectorNames.TheErodedTerrain,  ConnectorId.PrimaryOutputTerrain,  ConnectorDirection.Output, ConnectorKind.Terrain),
                this.CreateConnector(ConnectorNames.SedimentElevation, ConnectorId.SedimentElevation,  ConnectorDirection.Output, ConnectorKind.Terrain),
                this.CreateConnector(ConnectorNames.WaterElevation,  ConnectorId.WaterElevation,  ConnectorDirection.Output, ConnectorKind.Terrain),
                this.CreateConnector(ConnectorNames.WaterAccumulation, ConnectorId.WaterAccumulation, ConnectorDirection.Output, ConnectorKind.Terrain),
                withoutLayers,
                upToWater,
                this.CreateConnector(ConnectorNames.IterationCount, ConnectorId.IterationCount, ConnectorDirection.Parameter, ConnectorKind.Integer),
                this.CreateConnector(ConnectorNames.RainFlux, ConnectorId.RainFlux, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.Viscosity, ConnectorId.PseudoViscosity, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.HydraulicErosionPower, ConnectorId.HydraulicErosionPower, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.RainErosionPower, ConnectorId.RainErosionPower, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.EvaporationRate, ConnectorId.EvaporationRate, ConnectorDirection.Parameter, ConnectorKind.Mask),
                this.CreateConnector(ConnectorNames.DepositionRate, ConnectorId.DepositionRate, ConnectorDirection.Parameter, ConnectorKind.Mask)
            };
        }

        /// <summary>
        /// Produces one input, one output and four parameters, all active, so no connector is built
        /// outside the list. The ErosionStrength name maps to the Strength id, as it does in the
        /// sediment smoothing list.
        /// </summary>
        private List<ConnectorDefinition> CreateMountainErosionConnectors()
        {
            return new List<ConnectorDefinition>
            {
                this.CreateConnector(ConnectorNames.TheTerrainToErode, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                this.CreateConnector(ConnectorNames.TheErodedTerrain, ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
                this.CreateConnector(ConnectorNames.IterationCount, ConnectorId.IterationCount, ConnectorDirection.Parameter, ConnectorKind.Integer),
                this.CreateConnector(ConnectorNames.ErosionStrength, ConnectorId.Strength, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.Wrinkling, ConnectorId.Wrinkling, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.Smoothness, ConnectorId.Smoothness, ConnectorDirection.Parameter, ConnectorKind.Float)
            };
        }

        /// <summary>
        /// Reuses the mountain erosion pattern for its first four entries, then adds a Diffusion
        /// float and an integer cycle count. The NumberOfCycles name is paired with the CycleCount
        /// id.
        /// </summary>
        private List<ConnectorDefinition> CreateSedimentSmoothingConnectors()
        {
            ConnectorDefinition upToWater = this.CreateConnector(string.Empty, ConnectorId.OutputTerrainUpToWater, ConnectorDirection.Output, ConnectorKind.Terrain);
            upToWater.IsActive = false;
            return new List<ConnectorDefinition>
            {
                this.CreateConnector(ConnectorNames.TheTerrainToErode, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                this.CreateConnector(ConnectorNames.TheErodedTerrain, ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
                this.CreateConnector(ConnectorNames.IterationCount, ConnectorId.IterationCount, ConnectorDirection.Parameter, ConnectorKind.Integer),
                this.CreateConnector(ConnectorNames.ErosionStrength, ConnectorId.Strength, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.Diffusion, ConnectorId.Diffusion, ConnectorDirection.Parameter, ConnectorKind.Float),
                this.CreateConnector(ConnectorNames.NumberOfCycles, ConnectorId.CycleCount, ConnectorDirection.Parameter, ConnectorKind.Integer)
            };
        }

    }
}

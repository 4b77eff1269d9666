/*
 * Builds descriptor and binding pairs for eleven terrain-generating node types, all filed under
 * the terrain generation category. Each public Create method puts together a connector list from
 * shared helper lists plus its own extra inputs, and passes it to BuildParameterNode. It then
 * pairs the resulting model with a NodeDescriptor carrying wrap and clone delegates typed by a
 * settings class, and with a NodeBinding whose creation delegate is a small closure object. The
 * closure keeps the caller's NodeCallback, so that when the binding later asks for an execution
 * object, the matching node class is built with that callback. The factory holds no state of its
 * own, and every call builds fresh lists and closures.
 */
using NodeAssembly.Data.Nodes;
using Graph;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TerrainNodes
{
    /// <summary>
    /// Every Create method follows the same steps: make a closure and store the callback, build the
    /// connector list, build the node model, wrap it in a NodeDescriptor, and wrap it again in a
    /// NodeBinding. The settings type used for the descriptor must match the ActivatedNode type
    /// that the closure casts to.
    /// </summary>
    public sealed class TerrainGeneratorFactory : NodeFactory
    {
        /// <summary>
        /// Expression-bodied, so GetNodeModel runs again on every read rather than being cached;
        /// each Create method reads it once.
        /// </summary>
        private NodeCategory TerrainGenerationCategory => GetNodeModel(NodeModelCategoryId.TerrainGeneration);

        /// <summary>
        /// Nothing to set up, since every Create method builds what it needs per call.
        /// </summary>
        public TerrainGeneratorFactory()
        {
        }

        /// <summary>
        /// Returns 12 connectors: the four terrain connectors followed by the eight noise inputs.
        /// NoiseSettings is the type shared by the descriptor's wrap and clone delegates and by the
        /// cast in PerlinNoiseClosure.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreatePerlinNoiseGenerator(NodeCallback callback)
        {
            // A new closure per call, so two nodes created with different callbacks never share
            // one.
            var closure = new PerlinNoiseClosure();
            // Stored before the delegate is taken, though the delegate only reads it later, when
            // the binding calls CreateNode.
            closure.callback = callback;
            // CreateTerrainConnectors returns a new list, so appending to it here does not change
            // the list any other node gets.
            var list = CreateTerrainConnectors();
            list.AddRange(CreateNoiseConnectors());
            var nodeModel = BuildParameterNode(TerrainGenerationCategory, NodeModelId.PerlinNoiseGenerator, ColorNodeDisplayNames.PerlinNoiseTerrainGenerator, default(Color), list);
            // The type argument given here must be the same one the closure casts to, or the cast
            // in CreateNode yields null.
            var node = new NodeDescriptor(nodeModel, WrapParameterNode<NoiseSettings>, CloneNodeWrapper<NoiseSettings>);
            // Passes CreateNode as a method group, so no execution object is built now; one is
            // built each time the binding invokes the delegate.
            var nodeDataModel = new NodeBinding(nodeModel, closure.CreateNode);
            return new Tuple<NodeDescriptor, NodeBinding>(node, nodeDataModel);
        }

        /// <summary>
        /// Same 12-connector layout as the Perlin generator. The settings type is GradientNoise,
        /// matching the cast in RidgedNoiseClosure.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateRidgedNoiseGenerator(NodeCallback callback)
        {
            var closure = new RidgedNoiseClosure();
            closure.callback = callback;
            var list = CreateTerrainConnectors();
            list.AddRange(CreateNoiseConnectors());
            var nodeModel = BuildParameterNode(TerrainGenerationCategory, NodeModelId.RidgedNoiseGenerator, ColorNodeDisplayNames.RidgedNoiseTerrainGenerator, default(Color), list);
            // GradientNoise here must stay in step with the cast in RidgedNoiseClosure.CreateNode.
            var node = new NodeDescriptor(nodeModel, WrapParameterNode<GradientNoise>, CloneNodeWrapper<GradientNoise>);
            var nodeDataModel = new NodeBinding(nodeModel, closure.CreateNode);
            return new Tuple<NodeDescriptor, NodeBinding>(node, nodeDataModel);
        }

        /// <summary>
        /// Same 12 connectors again. The settings type here is PerlinNoise, which RidgedNoise and
        /// PerlinNoise closures do not use, so it must stay paired with BillowyNoiseClosure's cast.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateBillowyNoiseGenerator(NodeCallback callback)
        {
            var closure = new BillowyNoiseClosure();
            closure.callback = callback;
            var list = CreateTerrainConnectors();
            list.AddRange(CreateNoiseConnectors());
            var nodeModel = BuildParameterNode(TerrainGenerationCategory, NodeModelId.BillowyNoiseGenerator, ColorNodeDisplayNames.BillowyNoiseTerrainGenerator, default(Color), list);
            var node = new NodeDescriptor(nodeModel, WrapParameterNode<PerlinNoise>, CloneNodeWrapper<PerlinNoise>);
            var nodeDataModel = new NodeBinding(nodeModel, closure.CreateNode);
            return new Tuple<NodeDescriptor, NodeBinding>(node, nodeDataModel);
        }

        /// <summary>
        /// The only generator with three connector groups: 4 terrain + 8 noise + 3 cellular gives
        /// 15 connectors in that order.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateCellularNoiseGenerator(NodeCallback callback)
        {
            var closure = new CellularNoiseClosure();
            closure.callback = callback;
            var list = CreateTerrainConnectors();
            list.AddRange(CreateNoiseConnectors());
            list.AddRange(CreateCellularConnectors());
            var nodeModel = BuildParameterNode(TerrainGenerationCategory, NodeModelId.CellularNoiseGenerator, ColorNodeDisplayNames.CellularNoiseTerrainGenerator, default(Color), list);
            // VoronoiNoise pairs with the cast in CellularNoiseClosure.
            var node = new NodeDescriptor(nodeModel, WrapParameterNode<VoronoiNoise>, CloneNodeWrapper<VoronoiNoise>);
            var nodeDataModel = new NodeBinding(nodeModel, closure.CreateNode);
            return new Tuple<NodeDescriptor, NodeBinding>(node, nodeDataModel);
        }

        /// <summary>
        /// Uses no noise inputs. Instead it adds five scalars, an iteration count and the X and Y
        /// bounds, for 4 + 5 = 9 connectors.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateMandelbrotGenerator(NodeCallback callback)
        {
            var closure = new MandelbrotClosure();
            closure.callback = callback;
            var list = CreateTerrainConnectors();
            // Built as a separate list and appended, so the terrain connectors stay first.
            var list2 = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.MaxIterationsCount, ConnectorId.MaxIterationCount, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.XMin, ConnectorId.XMin, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.XMax, ConnectorId.XMax, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.YMin, ConnectorId.YMin, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.YMax, ConnectorId.YMax, ConnectorDirection.Input, ConnectorKind.Scalar)
            };
            list.AddRange(list2);
            var nodeModel = BuildParameterNode(TerrainGenerationCategory, NodeModelId.MandelbrotGenerator, ColorNodeDisplayNames.MandelbrotTerrainGenerator, default(Color), list);
            var node = new NodeDescriptor(nodeModel, WrapParameterNode<ComplexPlaneSettings>, CloneNodeWrapper<ComplexPlaneSettings>);
            var nodeDataModel = new NodeBinding(nodeModel, closure.CreateNode);
            return new Tuple<NodeDescriptor, NodeBinding>(node, nodeDataModel);
        }

        /// <summary>
        /// Only one extra input, giving 5 connectors. Height is a RangedScalar, the same kind as
        /// Height in the noise group.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateConstantElevationGenerator(NodeCallback callback)
        {
            var closure = new ConstantElevationClosure();
            closure.callback = callback;
            var list = CreateTerrainConnectors();
            var list2 = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.Height, ConnectorId.Height, ConnectorDirection.Input, ConnectorKind.RangedScalar)
            };
            list.AddRange(list2);
            var nodeModel = BuildParameterNode(TerrainGenerationCategory, NodeModelId.ConstantElevationGenerator, ColorNodeDisplayNames.ConstantElevationGenerator, default(Color), list);
            var node = new NodeDescriptor(nodeModel, WrapParameterNode<ElevationModifier>, CloneNodeWrapper<ElevationModifier>);
            var nodeDataModel = new NodeBinding(nodeModel, closure.CreateNode);
            return new Tuple<NodeDescriptor, NodeBinding>(node, nodeDataModel);
        }

        /// <summary>
        /// Adds three RangedScalar inputs for 7 connectors. RotationAngle is ranged here, while the
        /// noise group declares the same ConnectorId as a plain Scalar.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateInclinedPlaneGenerator(NodeCallback callback)
        {
            var closure = new InclinedPlaneClosure();
            closure.callback = callback;
            var list = CreateTerrainConnectors();
            var list2 = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.MinHeight, ConnectorId.MinHeight, ConnectorDirection.Input, ConnectorKind.RangedScalar),
                CreateConnector(ConnectorNames.InclinationAngle, ConnectorId.InclinationAngle, ConnectorDirection.Input, ConnectorKind.RangedScalar),
                CreateConnector(ConnectorNames.RotationAngle, ConnectorId.RotationAngle, ConnectorDirection.Input, ConnectorKind.RangedScalar)
            };
            list.AddRange(list2);
            var nodeModel = BuildParameterNode(TerrainGenerationCategory, NodeModelId.InclinedPlaneGenerator, ColorNodeDisplayNames.InclinedPlaneGenerator, default(Color), list);
            // InclinationModifier pairs with the cast in InclinedPlaneClosure.
            var node = new NodeDescriptor(nodeModel, WrapParameterNode<InclinationModifier>, CloneNodeWrapper<InclinationModifier>);
            var nodeDataModel = new NodeBinding(nodeModel, closure.CreateNode);
            return new Tuple<NodeDescriptor, NodeBinding>(node, nodeDataModel);
        }

        /// <summary>
        /// Adds MinHeight and MaxHeight as plain Scalars for 6 connectors. MinHeight here is
        /// Scalar, whereas the inclined plane declares it RangedScalar.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateTranslatedCurveGenerator(NodeCallback callback)
        {
            var closure = new TranslatedCurveClosure();
            closure.callback = callback;
            var list = CreateTerrainConnectors();
            var list2 = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.MinHeight, ConnectorId.MinHeight, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.MaxHeight, ConnectorId.MaxHeight, ConnectorDirection.Input, ConnectorKind.Scalar)
            };
            list.AddRange(list2);
            var nodeModel = BuildParameterNode(TerrainGenerationCategory, NodeModelId.TranslatedCurveGenerator, ColorNodeDisplayNames.TranslatedCurveGenerator, default(Color), list);
            // HeightCurveModifier pairs with the cast in TranslatedCurveClosure.
            var node = new NodeDescriptor(nodeModel, WrapParameterNode<HeightCurveModifier>, CloneNodeWrapper<HeightCurveModifier>);
            var nodeDataModel = new NodeBinding(nodeModel, closure.CreateNode);
            return new Tuple<NodeDescriptor, NodeBinding>(node, nodeDataModel);
        }

        /// <summary>
        /// Adds MaxHeight and HalfAngle as Scalars for 6 connectors, with AngleRangeModifier as the
        /// settings type.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateConeGenerator(NodeCallback callback)
        {
            var closure = new ConeClosure();
            closure.callback = callback;
            var list = CreateTerrainConnectors();
            var list2 = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.MaxHeight, ConnectorId.MaxHeight, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.HalfAngle, ConnectorId.HalfAngle, ConnectorDirection.Input, ConnectorKind.Scalar)
            };
            list.AddRange(list2);
            var nodeModel = BuildParameterNode(TerrainGenerationCategory, NodeModelId.ConeGenerator, ColorNodeDisplayNames.ConeGenerator, default(Color), list);
            var node = new NodeDescriptor(nodeModel, WrapParameterNode<AngleRangeModifier>, CloneNodeWrapper<AngleRangeModifier>);
            var nodeDataModel = new NodeBinding(nodeModel, closure.CreateNode);
            return new Tuple<NodeDescriptor, NodeBinding>(node, nodeDataModel);
        }

        /// <summary>
        /// Has exactly the same connectors as the translated curve generator. Only the model id,
        /// display name and settings type (HeightCurveFilter) tell the two apart.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateCircularSymmetryGenerator(NodeCallback callback)
        {
            var closure = new CircularSymmetryClosure();
            closure.callback = callback;
            var list = CreateTerrainConnectors();
            var list2 = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.MinHeight, ConnectorId.MinHeight, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.MaxHeight, ConnectorId.MaxHeight, ConnectorDirection.Input, ConnectorKind.Scalar)
            };
            list.AddRange(list2);
            var nodeModel = BuildParameterNode(TerrainGenerationCategory, NodeModelId.CircularSymmetryGenerator, ColorNodeDisplayNames.CircularSymmetryGenerator, default(Color), list);
            var node = new NodeDescriptor(nodeModel, WrapParameterNode<HeightCurveFilter>, CloneNodeWrapper<HeightCurveFilter>);
            var nodeDataModel = new NodeBinding(nodeModel, closure.CreateNode);
            return new Tuple<NodeDescriptor, NodeBinding>(node, nodeDataModel);
        }

        /// <summary>
        /// Adds Radius and HeightScale, both RangedScalar, for 6 connectors, with RadialModifier as
        /// the settings type.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateHalfSphereGenerator(NodeCallback callback)
        {
            var closure = new HalfSphereClosure();
            closure.callback = callback;
            var list = CreateTerrainConnectors();
            var list2 = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.Radius, ConnectorId.Radius, ConnectorDirection.Input, ConnectorKind.RangedScalar),
                CreateConnector(ConnectorNames.HeightScale, ConnectorId.HeightScale, ConnectorDirection.Input, ConnectorKind.RangedScalar)
            };
            list.AddRange(list2);
            var nodeModel = BuildParameterNode(TerrainGenerationCategory, NodeModelId.HalfSphereGenerator, ColorNodeDisplayNames.HalfSphereGenerator, default(Color), list);
            var node = new NodeDescriptor(nodeModel, WrapParameterNode<RadialModifier>, CloneNodeWrapper<RadialModifier>);
            var nodeDataModel = new NodeBinding(nodeModel, closure.CreateNode);
            return new Tuple<NodeDescriptor, NodeBinding>(node, nodeDataModel);
        }

        /// <summary>
        /// Shared base for every generator: three scalar size inputs and the one output connector,
        /// which carries the Terrain kind. Each call returns a fresh list, because callers append
        /// their own connectors to it.
        /// </summary>
        private List<ConnectorDefinition> CreateTerrainConnectors()
        {
            return new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.TerrainWidth, ConnectorId.TerrainWidth, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.TerrainHeight, ConnectorId.TerrainHeight, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.TerrainCellSize, ConnectorId.TerrainCellSize, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.TheGeneratedTerrain, ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain)
            };
        }

        /// <summary>
        /// Eight inputs used by the Perlin, ridged, billowy and cellular generators. Height is the
        /// only ranged one; the rest, RotationAngle and Seed included, are plain Scalars.
        /// </summary>
        private List<ConnectorDefinition> CreateNoiseConnectors()
        {
            return new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.Scale, ConnectorId.Scale, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.Height, ConnectorId.Height, ConnectorDirection.Input, ConnectorKind.RangedScalar),
                CreateConnector(ConnectorNames.DetailLevelsCount, ConnectorId.DetailLevelCount, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.DetailAttenuation, ConnectorId.DetailAttenuation, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.TranslationX, ConnectorId.TranslationX, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.TranslationY, ConnectorId.TranslationY, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.RotationAngle, ConnectorId.RotationAngle, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.Seed, ConnectorId.Seed, ConnectorDirection.Input, ConnectorKind.Scalar)
            };
        }

        /// <summary>
        /// Appended after the noise group, for the cellular generator only. ComputationType and
        /// DistanceType are declared as Scalar connectors like Clustering.
        /// </summary>
        private List<ConnectorDefinition> CreateCellularConnectors()
        {
            return new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.Clustering, ConnectorId.Clustering, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.ComputationType, ConnectorId.ComputationType, ConnectorDirection.Input, ConnectorKind.Scalar),
                CreateConnector(ConnectorNames.DistanceType, ConnectorId.DistanceType, ConnectorDirection.Input, ConnectorKind.Scalar)
            };
        }

        /// <summary>
        /// Each closure class holds one callback and turns a NodeBase into its own node type. Every
        /// CreateNode below works the same way: cast with as, then construct.
        /// </summary>
        private sealed class PerlinNoiseClosure
        {
            public NodeCallback callback;

            /// <summary>
            /// Called through the NodeBinding delegate, not directly by this factory.
            /// </summary>
            internal IExportExecution CreateNode(NodeBase node)
            {
                // With as, a node that is not ActivatedNode<NoiseSettings> becomes null, and that
                // null is what the PerlinNoiseNode constructor receives.
                return new PerlinNoiseNode(node as ActivatedNode<NoiseSettings>, this.callback);
            }
        }

        private sealed class RidgedNoiseClosure
        {
            public NodeCallback callback;

            internal IExportExecution CreateNode(NodeBase node)
            {
                // Casts to GradientNoise, matching the descriptor built in
                // CreateRidgedNoiseGenerator.
                return new RidgedNoiseNode(node as ActivatedNode<GradientNoise>, this.callback);
            }
        }

        private sealed class BillowyNoiseClosure
        {
            public NodeCallback callback;

            internal IExportExecution CreateNode(NodeBase node)
            {
                // Casts to PerlinNoise, matching the descriptor built in
                // CreateBillowyNoiseGenerator.
                return new BillowyNoiseNode(node as ActivatedNode<PerlinNoise>, this.callback);
            }
        }

        private sealed class CellularNoiseClosure
        {
            public NodeCallback callback;

            internal IExportExecution CreateNode(NodeBase node)
            {
                // Casts to VoronoiNoise, matching CreateCellularNoiseGenerator.
                return new CellularNoiseNode(node as ActivatedNode<VoronoiNoise>, this.callback);
            }
        }

        private sealed class MandelbrotClosure
        {
            public NodeCallback callback;

            internal IExportExecution CreateNode(NodeBase node)
            {
                // Casts to ComplexPlaneSettings, matching CreateMandelbrotGenerator.
                return new MandelbrotNode(node as ActivatedNode<ComplexPlaneSettings>, this.callback);
            }
        }

        private sealed class ConstantElevationClosure
        {
            public NodeCallback callback;

            internal IExportExecution CreateNode(NodeBase node)
            {
                // Casts to ElevationModifier, matching CreateConstantElevationGenerator.
                return new ConstantElevationNode(node as ActivatedNode<ElevationModifier>, this.callback);
            }
        }

        private sealed class InclinedPlaneClosure
        {
            public NodeCallback callback;

            internal IExportExecution CreateNode(NodeBase node)
            {
                // Casts to InclinationModifier, matching CreateInclinedPlaneGenerator.
                return new InclinedPlaneNode(node as ActivatedNode<InclinationModifier>, this.callback);
            }
        }

        private sealed class TranslatedCurveClosure
        {
            public NodeCallback callback;

            internal IExportExecution CreateNode(NodeBase node)
            {
                // Casts to HeightCurveModifier, matching CreateTranslatedCurveGenerator.
                return new TranslatedCurveNode(node as ActivatedNode<HeightCurveModifier>, this.callback);
            }
        }

        private sealed class ConeClosure
        {
            public NodeCallback callback;

            internal IExportExecution CreateNode(NodeBase node)
            {
                // Casts to AngleRangeModifier, matching CreateConeGenerator.
                return new ConeNode(node as ActivatedNode<AngleRangeModifier>, this.callback);
            }
        }

        private sealed class CircularSymmetryClosure
        {
            public NodeCallback callback;

            internal IExportExecution CreateNode(NodeBase node)
            {
                // Casts to HeightCurveFilter, matching CreateCircularSymmetryGenerator, the one
                // place this filter type is used.
                return new CircularSymmetryNode(node as ActivatedNode<HeightCurveFilter>, this.callback);
            }
        }

        private sealed class HalfSphereClosure
        {
            public NodeCallback callback;

            internal IExportExecution CreateNode(NodeBase node)
            {
                // Casts to RadialModifier, matching CreateHalfSphereGenerator; as in every
                // closure, the stored callback is passed through unchanged.
                return new HalfSphereNode(node as ActivatedNode<RadialModifier>, this.callback);
            }
        }
    }
}

/*
 * Builds the graph-editor entries for mask-producing nodes. Each entry is a pair: a NodeDescriptor
 * and a NodeBinding that share one node model. Every public Create method lists its connectors
 * (terrain or mask inputs, numeric or length parameters, one mask output) and hands them to
 * BuildParameterNode under the mask-generation category with a model id and display name. It then
 * wraps the model in a descriptor whose connector creator and clone handler are typed by a
 * per-node parameter class, and in a binding whose delegate builds the runtime node. Three
 * generators share their size connectors through CreateMaskGeneratorConnectors, and the painted
 * mask node uses its own clone handler.
 */
namespace TerrainNodes
{
    using GridNative;
    using Core;
    using Graph;
    using NodeAssembly.Data.Nodes;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Keeps no fields of its own; the only extra member is the MaskCategory lookup, which reads
    /// from the NodeFactory base.
    /// </summary>
    public sealed class MaskNodeFactory : NodeFactory
    {
        public MaskNodeFactory()
        { }
        /// <summary>
        /// Height mask: one terrain in, one mask out, and min/max height numbers. The descriptor
        /// and the binding receive the same dz model. The callback passed here is captured by the
        /// binding's delegate, so every node that binding creates gets this same callback.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateHeightMaskNode(NodeCallback callback)
        {
            var x = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.TheInputTerrain, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.TheGeneratedMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.MinHeight, ConnectorId.MinHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.MaxHeight, ConnectorId.MaxHeight, ConnectorDirection.Parameter, ConnectorKind.Number)
            };
            // The Color argument is a default-constructed value. The connector list is passed as
            // built, in the order input, output, parameters.
            var dz = this.BuildParameterNode<NodeModelId>(MaskCategory, NodeModelId.MaskFromTerrainHeight, ColorNodeDisplayNames.MaskFromTerrainHeight, new Color(), x);
            // The type argument given to WrapParameterNode and CloneNodeWrapper must match the
            // ActivatedNode type cast in the binding below. Otherwise the cast yields null.
            var descriptor = new NodeDescriptor(dz, new ConnectorCreator(this.WrapParameterNode<HeightRangeModifier>), new CloneNodeHandler(this.CloneNodeWrapper<HeightRangeModifier>));
            var item = new NodeBinding(dz, new BindingCallback(delegate (NodeBase node)
            {
                // The `as` cast gives null instead of throwing when the node is not an
                // ActivatedNode<HeightRangeModifier>, and that null is passed straight to
                // MaskFromHeightNode.
                return new MaskFromHeightNode(node as ActivatedNode<HeightRangeModifier>, callback);
            }));
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, item);
        }
        /// <summary>
        /// Same shape as the height mask, but with min/max slope parameters and SlopeRangeModifier
        /// as the parameter type.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateSlopeMaskNode(NodeCallback callback)
        {
            var x = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.TheInputTerrain, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.TheGeneratedMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.MinSlope, ConnectorId.MinSlope, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.MaxSlope, ConnectorId.MaxSlope, ConnectorDirection.Parameter, ConnectorKind.Number)
            };
            var dz = this.BuildParameterNode<NodeModelId>(MaskCategory, NodeModelId.MaskFromTerrainSlope, ColorNodeDisplayNames.MaskFromTerrainSlope, new Color(), x);
            var descriptor = new NodeDescriptor(dz, new ConnectorCreator(this.WrapParameterNode<SlopeRangeModifier>), new CloneNodeHandler(this.CloneNodeWrapper<SlopeRangeModifier>));
            var item = new NodeBinding(dz, new BindingCallback(delegate (NodeBase node)
            {
                return new MaskFromSlopeNode(node as ActivatedNode<SlopeRangeModifier>, callback);
            }));
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, item);
        }
        /// <summary>
        /// Angle mask: the largest list here, with six connectors. Horizontal and vertical angle
        /// numbers are added after the min/max pair, all typed by AngleLimits.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateAngleMaskNode(NodeCallback callback)
        {
            var x = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.TheInputTerrain, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.TheGeneratedMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.MinAngle, ConnectorId.MinAngle, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.MaxAngle, ConnectorId.MaxAngle, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.HorizontalAngle, ConnectorId.HorizontalAngle, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.VerticalAngle, ConnectorId.VerticalAngle, ConnectorDirection.Parameter, ConnectorKind.Number)
            };
            var dz = this.BuildParameterNode<NodeModelId>(MaskCategory, NodeModelId.MaskFromTerrainAngle, ColorNodeDisplayNames.MaskFromTerrainAngle, new Color(), x);
            var descriptor = new NodeDescriptor(dz, new ConnectorCreator(this.WrapParameterNode<AngleLimits>), new CloneNodeHandler(this.CloneNodeWrapper<AngleLimits>));
            var item = new NodeBinding(dz, new BindingCallback(delegate (NodeBase node)
            {
                return new MaskFromAngleNode(node as ActivatedNode<AngleLimits>, callback);
            }));
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, item);
        }
        /// <summary>
        /// Curvature mask: terrain in, mask out, min/max curvature, typed by CurvatureRange.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateCurvatureMaskNode(NodeCallback callback)
        {
            var x = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.TheInputTerrain, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.TheGeneratedMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.MinCurvature, ConnectorId.MinCurvature, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.MaxCurvature, ConnectorId.MaxCurvature, ConnectorDirection.Parameter, ConnectorKind.Number)
            };
            var dz = this.BuildParameterNode<NodeModelId>(MaskCategory, NodeModelId.MaskFromTerrainCurvature, ColorNodeDisplayNames.MaskFromTerrainCurvature, new Color(), x);
            var descriptor = new NodeDescriptor(dz, new ConnectorCreator(this.WrapParameterNode<CurvatureRange>), new CloneNodeHandler(this.CloneNodeWrapper<CurvatureRange>));
            var item = new NodeBinding(dz, new BindingCallback(delegate (NodeBase node)
            {
                return new MaskFromCurvatureNode(node as ActivatedNode<CurvatureRange>, callback);
            }));
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, item);
        }
        /// <summary>
        /// Selection mask: two terrain inputs and no parameter connectors. EmptyListener fills the
        /// parameter-type slot so the generic wrap, clone and cast calls still have a type.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateSelectionMaskNode(NodeCallback callback)
        {
            var x = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.FirstInputTerrain, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.SecondInputTerrain, ConnectorId.SecondaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
                CreateConnector(ConnectorNames.TheGeneratedMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask)
            };
            var dz = this.BuildParameterNode<NodeModelId>(MaskCategory, NodeModelId.MaskBySelection, ColorNodeDisplayNames.MaskBySelection, new Color(), x);
            var descriptor = new NodeDescriptor(dz, new ConnectorCreator(this.WrapParameterNode<EmptyListener>), new CloneNodeHandler(this.CloneNodeWrapper<EmptyListener>));
            var item = new NodeBinding(dz, new BindingCallback(delegate (NodeBase node)
            {
                return new MaskBySelectionNode(node as ActivatedNode<EmptyListener>, callback);
            }));
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, item);
        }
        /// <summary>
        /// Disk generator: the shared size connectors plus two length parameters, and its runtime
        /// node is a HalfSphereNode over RadialModifier.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateDiskGeneratorNode(NodeCallback callback)
        {
            // CreateMaskGeneratorConnectors returns a new list on each call, so AddRange here
            // leaves the other generators' lists alone. The final order is width, height, cell
            // size, output, radius, internal radius.
            var x = this.CreateMaskGeneratorConnectors();
            x.AddRange(new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.Radius, ConnectorId.Radius, ConnectorDirection.Parameter, ConnectorKind.Length),
                CreateConnector(ConnectorNames.InternalRadius, ConnectorId.HeightScale, ConnectorDirection.Parameter, ConnectorKind.Length)
            });
            var dz = this.BuildParameterNode<NodeModelId>(MaskCategory, NodeModelId.DiskGenerator, ColorNodeDisplayNames.DiskGenerator, new Color(), x);
            var descriptor = new NodeDescriptor(dz, new ConnectorCreator(this.WrapParameterNode<RadialModifier>), new CloneNodeHandler(this.CloneNodeWrapper<RadialModifier>));
            var item = new NodeBinding(dz, new BindingCallback(delegate (NodeBase node)
            {
                return new HalfSphereNode(node as ActivatedNode<RadialModifier>, callback);
            }));
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, item);
        }
        /// <summary>
        /// Circular symmetry generator: only the shared size connectors and output, typed by
        /// HeightCurveFilter.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateCircularSymmetryNode(NodeCallback callback)
        {
            var x = this.CreateMaskGeneratorConnectors();
            var dy = this.BuildParameterNode<NodeModelId>(MaskCategory, NodeModelId.CircularSymmetryMaskGenerator, ColorNodeDisplayNames.CircularSymmetryGenerator, new Color(), x);
            var descriptor = new NodeDescriptor(dy, new ConnectorCreator(this.WrapParameterNode<HeightCurveFilter>), new CloneNodeHandler(this.CloneNodeWrapper<HeightCurveFilter>));
            var item = new NodeBinding(dy, new BindingCallback(delegate (NodeBase node)
            {
                return new CircularSymmetryNode(node as ActivatedNode<HeightCurveFilter>, callback);
            }));
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, item);
        }
        /// <summary>
        /// Translated curve generator: same connectors as circular symmetry, typed by
        /// HeightCurveModifier.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateTranslatedCurveNode(NodeCallback callback)
        {
            var x = this.CreateMaskGeneratorConnectors();
            var dy = this.BuildParameterNode<NodeModelId>(MaskCategory, NodeModelId.TranslatedCurveMaskGenerator, ColorNodeDisplayNames.TranslatedCurveGenerator, new Color(), x);
            var descriptor = new NodeDescriptor(dy, new ConnectorCreator(this.WrapParameterNode<HeightCurveModifier>), new CloneNodeHandler(this.CloneNodeWrapper<HeightCurveModifier>));
            var item = new NodeBinding(dy, new BindingCallback(delegate (NodeBase node)
            {
                return new TranslatedCurveNode(node as ActivatedNode<HeightCurveModifier>, callback);
            }));
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, item);
        }
        /// <summary>
        /// Painted mask: the starting mask is declared with Parameter direction and Mask kind, not
        /// as an Input connector.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreatePaintedMaskNode(NodeCallback callback)
        {
            var x = new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.InputMaskToStartFrom, ConnectorId.InputMaskToStartFrom, ConnectorDirection.Parameter, ConnectorKind.Mask),
                CreateConnector(ConnectorNames.TheGeneratedMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask)
            };
            var dz = this.BuildParameterNode<NodeModelId>(MaskCategory, NodeModelId.PaintedMask, ColorNodeDisplayNames.PaintedMask, new Color(), x);
            // Unlike the other nodes, cloning goes through ClonePaintedMaskNode, which adds grid
            // handling on top of the generic clone.
            var descriptor = new NodeDescriptor(dz, new ConnectorCreator(this.WrapParameterNode<MaskReference>), new CloneNodeHandler(ClonePaintedMaskNode));
            var item = new NodeBinding(dz, new BindingCallback(delegate (NodeBase node)
            {
                return new PaintedMaskNode(node as ActivatedNode<MaskReference>, callback);
            }));
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, item);
        }
        /// <summary>
        /// Gives three numeric size parameters and the mask output, in that order.
        /// </summary>
        private List<ConnectorDefinition> CreateMaskGeneratorConnectors()
        {
            return new List<ConnectorDefinition>
            {
                CreateConnector(ConnectorNames.MaskWidth, ConnectorId.MaskWidth, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.MaskHeight, ConnectorId.MaskHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.MaskCellSize, ConnectorId.MaskCellSize, ConnectorDirection.Parameter, ConnectorKind.Number),
                CreateConnector(ConnectorNames.TheGeneratedMask, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask)
            };
        }
        /// <summary>
        /// Clones a painted mask node and then sets the clone's grid. A valid source grid goes
        /// through GridOperations.CopyMask. An invalid one is requested from the mask loader by the
        /// source's column, and is assigned to the clone only when the loader invokes the callback,
        /// which may be after this method returns.
        /// </summary>
        private GraphNode ClonePaintedMaskNode(GraphNode original)
        {
            var clone = this.CloneNodeWrapper<MaskReference>(original);
            // These are direct casts, so a node that is not an ActivatedNode<MaskReference> throws
            // here instead of producing null as in the bindings.
            var source = (ActivatedNode<MaskReference>)original;
            var target = (ActivatedNode<MaskReference>)clone;
            if (source.Instance.Grid.IsValid)
            {
                target.Instance.Grid = GridOperations.CopyMask(source.Instance.Grid);
            }
            else
            {
                // The loader is resolved only on this branch. If IsReady is false nothing is
                // queued, and the clone keeps whatever grid CloneNodeWrapper gave it.
                var loader = ServiceLocator.Resolve<IMaskLoader>();
                if (loader.IsReady)
                {
                    // The column is read from the source when queuing, so the reset of the
                    // target's column below does not change which mask is requested.
                    loader.QueueCallback(source.Instance.Column, delegate (GridHandle grid)
                    {
                        // The delegate captures target, so the loaded grid lands on the clone and
                        // not on the original.
                        target.Instance.Grid = grid;
                    });
                }
            }
            // Runs on every path, after any queuing, so the clone never keeps the source's column
            // value.
            target.Instance.Column = -1;
            return clone;
        }
        /// <summary>
        /// Expression-bodied, so GetNodeModel is called on each access rather than once per
        /// factory.
        /// </summary>
        private NodeCategory MaskCategory => GetNodeModel(NodeModelCategoryId.MaskGeneration);
    }
}

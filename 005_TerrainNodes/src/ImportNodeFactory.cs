/*
 * Builds the definitions of the import nodes in the node graph's Input category, one per public
 * method, on a factory that derives from NodeFactory. Every method follows the same steps: it
 * lists the node's connectors, turns them into a NodeModel with BuildParameterNode, wraps that
 * model in a NodeDescriptor with the inherited wrap and clone helpers for a settings type, and
 * pairs the same model with a NodeBinding whose callback builds the node's runtime object. The
 * caller's NodeCallback is not used directly; each binding lambda captures it and passes it on
 * when the binding runs. The methods share no state, so they can be called in any order and any
 * number of times.
 */
using Graph;
using NodeAssembly.Data.Nodes;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TerrainNodes
{
    /// <summary>
    /// The nine methods differ in only three things: the connector list, the settings type given to
    /// the descriptor, and the class the binding creates. All but the mesh node use
    /// RawImportSettings, and single-file nodes read a FileName input where the multi-file variants
    /// read a FilePattern input.
    /// </summary>
    public sealed class ImportNodeFactory : NodeFactory
    {
        /// <summary>
        /// Single-file terrain import: cell size, height range and file name go in, and one terrain
        /// comes out. Its binding builds a ConnectorGridNode2, the same class the single-file mask
        /// node uses.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateImportTerrainNode(NodeCallback callback)
        {
            // The list holds the inputs first and then the single terrain output. Input connectors
            // use kind Float, except the file name, which uses FileName.
            var connectors = new List<ConnectorDefinition>
        {
            CreateConnector(ConnectorNames.TerrainCellSize, ConnectorId.TerrainCellSize, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.MinHeight, ConnectorId.MinHeight, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.MaxHeight, ConnectorId.MaxHeight, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.FileName, ConnectorId.FileName, ConnectorDirection.Input, ConnectorKind.FileName),
            CreateConnector(ConnectorNames.TerrainReadFromFile, ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain)

        };
            // The model is built from the Input category, the node id, the display name and the
            // connector list. Every node here passes default(Color) rather than a chosen color.
            // The descriptor and the binding both receive this one model object, which ties the
            // two halves of the returned pair together.
            NodeModel nodeModel = BuildParameterNode<NodeModelId>(InputCategory, NodeModelId.ImportTerrain, ColorNodeDisplayNames.ImportTerrain, default(Color), connectors);
            // WrapParameterNode and CloneNodeWrapper are passed as method groups closed over the
            // settings type. That type argument should match the one named in the binding's cast
            // below, so that descriptor and binding describe the same kind of activated node.
            var descriptor = new NodeDescriptor(nodeModel, WrapParameterNode<RawImportSettings>, CloneNodeWrapper<RawImportSettings>);
            // The lambda runs only when the binding is invoked, not during this method, and it
            // builds a new ConnectorGridNode2 on each invocation. The 'as' cast gives null instead
            // of throwing when the node is not an ActivatedNode<RawImportSettings>, and that null
            // is what reaches the constructor.
            BindingCallback bindingCallback = (node) => new ConnectorGridNode2(node as ActivatedNode<RawImportSettings>, callback);

            var binding = new NodeBinding(nodeModel, bindingCallback);
            // The pair hands the caller the descriptor, with its wrap and clone helpers, together
            // with the binding and its activation lambda, both built on the same model.
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }
        /// <summary>
        /// Mesh import: it takes an explicit width and height with the cell size, a projection
        /// direction and a filling value. It is the only node here whose descriptor and binding use
        /// ProjectionExportSettings, and its binding builds a MeshImportNode.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateImportMeshTerrainNode(NodeCallback callback)
        {
            // ProjectionDirectionEnum is declared with kind Float like the numeric inputs rather
            // than with a kind of its own, so it is wired as a Float connector.
            var connectors = new List<ConnectorDefinition>
        {
            CreateConnector(ConnectorNames.TerrainWidth, ConnectorId.TerrainWidth, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.TerrainHeight, ConnectorId.TerrainHeight, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.TerrainCellSize, ConnectorId.TerrainCellSize, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.FileName, ConnectorId.FileName, ConnectorDirection.Input, ConnectorKind.FileName),
            CreateConnector(ConnectorNames.ProjectionDirectionEnum, ConnectorId.ProjectionDirectionEnum, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.FillingValue, ConnectorId.FillingValue, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.TerrainReadFromFile, ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain)

        };
            NodeModel nodeModel = BuildParameterNode<NodeModelId>(InputCategory, NodeModelId.ImportMeshTerrain, ColorNodeDisplayNames.ImportMeshTerrain, default(Color), connectors);
            // The settings type here is ProjectionExportSettings, and the cast in the lambda below
            // names the same type. Changing one without the other leaves the descriptor and the
            // binding expecting different node types.
            var descriptor = new NodeDescriptor(nodeModel, WrapParameterNode<ProjectionExportSettings>, CloneNodeWrapper<ProjectionExportSettings>);
            BindingCallback bindingCallback = (node) => new MeshImportNode(node as ActivatedNode<ProjectionExportSettings>, callback);

            var binding = new NodeBinding(nodeModel, bindingCallback);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Mask counterpart of the single-file terrain import. MaskCellSize replaces the terrain
        /// cell size, there is no height range, and the one output has kind Mask under
        /// PrimaryOutputMask.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateImportMaskNode(NodeCallback callback)
        {
            var connectors = new List<ConnectorDefinition>
        {
            CreateConnector(ConnectorNames.MaskCellSize, ConnectorId.MaskCellSize, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.FileName, ConnectorId.FileName, ConnectorDirection.Input, ConnectorKind.FileName),
            CreateConnector(ConnectorNames.MaskReadFromFile, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask)

        };
            // Same build sequence as the terrain node, with the ImportMask id and display name, so
            // only the connectors tell the two apart.
            NodeModel nodeModel = BuildParameterNode<NodeModelId>(InputCategory, NodeModelId.ImportMask, ColorNodeDisplayNames.ImportMask, default(Color), connectors);
            var descriptor = new NodeDescriptor(nodeModel, WrapParameterNode<RawImportSettings>, CloneNodeWrapper<RawImportSettings>);
            BindingCallback bindingCallback = (node) => new ConnectorGridNode2(node as ActivatedNode<RawImportSettings>, callback);

            var binding = new NodeBinding(nodeModel, bindingCallback);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }
        /// <summary>
        /// Uses the same inputs as the single-file terrain node, except that FilePattern replaces
        /// FileName. The pattern input still has kind FileName. The binding switches from
        /// ConnectorGridNode2 to RegionTerrainNode.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateImportMultiFilesTerrainNode(NodeCallback callback)
        {
            var connectors = new List<ConnectorDefinition>
        {
            CreateConnector(ConnectorNames.TerrainCellSize, ConnectorId.TerrainCellSize, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.MinHeight, ConnectorId.MinHeight, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.MaxHeight, ConnectorId.MaxHeight, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.FilePattern, ConnectorId.FilePattern, ConnectorDirection.Input, ConnectorKind.FileName),
            CreateConnector(ConnectorNames.TerrainReadFromFile, ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain)

        };
            NodeModel nodeModel = BuildParameterNode<NodeModelId>(InputCategory, NodeModelId.ImportMultiFilesTerrain, ColorNodeDisplayNames.ImportMultiFilesTerrain, default(Color), connectors);
            var descriptor = new NodeDescriptor(nodeModel, WrapParameterNode<RawImportSettings>, CloneNodeWrapper<RawImportSettings>);
            // RegionTerrainNode receives the node cast to ActivatedNode<RawImportSettings>, the
            // settings type the descriptor above names.
            BindingCallback bindingCallback = (node) => new RegionTerrainNode(node as ActivatedNode<RawImportSettings>, callback);

            var binding = new NodeBinding(nodeModel, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }
        public Tuple<NodeDescriptor, NodeBinding> CreateImportMultiFilesMaskNode(NodeCallback callback)
        {
            var connectors = new List<ConnectorDefinition>
        {
            CreateConnector(ConnectorNames.MaskCellSize, ConnectorId.MaskCellSize, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.FilePattern, ConnectorId.FilePattern, ConnectorDirection.Input, ConnectorKind.FileName),
            CreateConnector(ConnectorNames.MaskReadFromFile, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask)

        };
            NodeModel nodeModel = BuildParameterNode<NodeModelId>(InputCategory, NodeModelId.ImportMultiFilesMask, ColorNodeDisplayNames.ImportMultiFilesMask, default(Color), connectors);
            var descriptor = new NodeDescriptor(nodeModel, WrapParameterNode<RawImportSettings>, CloneNodeWrapper<RawImportSettings>);
            // The mask pattern node reuses RegionTerrainNode, the same binding as the terrain
            // pattern node. The two differ only in their connectors: a mask cell size and no
            // height range, plus a Mask output instead of a Terrain output.
            BindingCallback bindingCallback = (node) => new RegionTerrainNode(node as ActivatedNode<RawImportSettings>, callback);

            var binding = new NodeBinding(nodeModel, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }
        /// <summary>
        /// Four-output form of the terrain import. It keeps the same four inputs but gives one
        /// Terrain output per red, green, blue and alpha channel, mapped in that order to
        /// PrimaryOutputTerrain, SecondaryOutputTerrain, ThirdOutputTerrain and
        /// FourthOutputTerrain. Its binding builds a MultiOutputNode.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateImportTerrainsNode(NodeCallback callback)
        {
            var connectors = new List<ConnectorDefinition>
        {
            CreateConnector(ConnectorNames.TerrainCellSize, ConnectorId.TerrainCellSize, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.MinHeight, ConnectorId.MinHeight, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.MaxHeight, ConnectorId.MaxHeight, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.FileName, ConnectorId.FileName, ConnectorDirection.Input, ConnectorKind.FileName),
            CreateConnector(ConnectorNames.TerrainRedChannel, ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
            CreateConnector(ConnectorNames.TerrainGreenChannel, ConnectorId.SecondaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
            CreateConnector(ConnectorNames.TerrainBlueChannel, ConnectorId.ThirdOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
            CreateConnector(ConnectorNames.TerrainAlphaChannel, ConnectorId.FourthOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain)

        };
            NodeModel nodeModel = BuildParameterNode<NodeModelId>(InputCategory, NodeModelId.ImportTerrains, ColorNodeDisplayNames.ImportTerrains, default(Color), connectors);
            var descriptor = new NodeDescriptor(nodeModel, WrapParameterNode<RawImportSettings>, CloneNodeWrapper<RawImportSettings>);
            // The single-output terrain node binds to ConnectorGridNode2, but this one binds to
            // MultiOutputNode, which receives the node whose model carries all four channel
            // outputs.
            BindingCallback bindingCallback = (node) => new MultiOutputNode(node as ActivatedNode<RawImportSettings>, callback);

            var binding = new NodeBinding(nodeModel, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }
        /// <summary>
        /// Mask form of the four-channel import, with MaskCellSize and a file name as its only
        /// inputs. Its third output id is TertiaryOutputMask, while the terrain form uses
        /// ThirdOutputTerrain, so each list has to use its own ids as written.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateImportMasksNode(NodeCallback callback)
        {
            var connectors = new List<ConnectorDefinition>
        {
            CreateConnector(ConnectorNames.MaskCellSize, ConnectorId.MaskCellSize, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.FileName, ConnectorId.FileName, ConnectorDirection.Input, ConnectorKind.FileName),
            CreateConnector(ConnectorNames.MaskRedChannel, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
            CreateConnector(ConnectorNames.MaskGreenChannel, ConnectorId.SecondaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
            CreateConnector(ConnectorNames.MaskBlueChannel, ConnectorId.TertiaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
            CreateConnector(ConnectorNames.MaskAlphaChannel, ConnectorId.FourthOutputMask, ConnectorDirection.Output, ConnectorKind.Mask)

        };
            NodeModel nodeModel = BuildParameterNode<NodeModelId>(InputCategory, NodeModelId.ImportMasks, ColorNodeDisplayNames.ImportMasks, default(Color), connectors);
            var descriptor = new NodeDescriptor(nodeModel, WrapParameterNode<RawImportSettings>, CloneNodeWrapper<RawImportSettings>);
            // Shares MultiOutputNode with the four-channel terrain node; the two nodes differ only
            // in their connector lists and node ids.
            BindingCallback bindingCallback = (node) => new MultiOutputNode(node as ActivatedNode<RawImportSettings>, callback);

            var binding = new NodeBinding(nodeModel, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }
        /// <summary>
        /// Combines the FilePattern input of the multi-file nodes with the four channel outputs of
        /// the multi-output nodes. Both this method and the mask version below bind to
        /// MultiOutputRegionNode.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateImportMultiFilesTerrainsNode(NodeCallback callback)
        {
            var connectors = new List<ConnectorDefinition>
        {
            CreateConnector(ConnectorNames.TerrainCellSize, ConnectorId.TerrainCellSize, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.MinHeight, ConnectorId.MinHeight, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.MaxHeight, ConnectorId.MaxHeight, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.FilePattern, ConnectorId.FilePattern, ConnectorDirection.Input, ConnectorKind.FileName),
            CreateConnector(ConnectorNames.TerrainRedChannel, ConnectorId.PrimaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
            CreateConnector(ConnectorNames.TerrainGreenChannel, ConnectorId.SecondaryOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
            CreateConnector(ConnectorNames.TerrainBlueChannel, ConnectorId.ThirdOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain),
            CreateConnector(ConnectorNames.TerrainAlphaChannel, ConnectorId.FourthOutputTerrain, ConnectorDirection.Output, ConnectorKind.Terrain)

        };
            NodeModel nodeModel = BuildParameterNode<NodeModelId>(InputCategory, NodeModelId.ImportMultiFilesTerrains, ColorNodeDisplayNames.ImportMultiFilesTerrains, default(Color), connectors);
            var descriptor = new NodeDescriptor(nodeModel, WrapParameterNode<RawImportSettings>, CloneNodeWrapper<RawImportSettings>);
            // A pattern input with four outputs gets MultiOutputRegionNode, where a pattern input
            // with one output gets RegionTerrainNode and a file name with four outputs gets
            // MultiOutputNode.
            BindingCallback bindingCallback = (node) => new MultiOutputRegionNode(node as ActivatedNode<RawImportSettings>, callback);

            var binding = new NodeBinding(nodeModel, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }
        /// <summary>
        /// Pattern-based mask import with four channel outputs. It is built the same way as the
        /// terrain version above, with MaskCellSize in place of the cell size and height range.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateImportMultiFilesMasksNode(NodeCallback callback)
        {
            var connectors = new List<ConnectorDefinition>
        {
            CreateConnector(ConnectorNames.MaskCellSize, ConnectorId.MaskCellSize, ConnectorDirection.Input, ConnectorKind.Float),
            CreateConnector(ConnectorNames.FilePattern, ConnectorId.FilePattern, ConnectorDirection.Input, ConnectorKind.FileName),
            CreateConnector(ConnectorNames.MaskRedChannel, ConnectorId.PrimaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
            CreateConnector(ConnectorNames.MaskGreenChannel, ConnectorId.SecondaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
            CreateConnector(ConnectorNames.MaskBlueChannel, ConnectorId.TertiaryOutputMask, ConnectorDirection.Output, ConnectorKind.Mask),
            CreateConnector(ConnectorNames.MaskAlphaChannel, ConnectorId.FourthOutputMask, ConnectorDirection.Output, ConnectorKind.Mask)

        };
            NodeModel nodeModel = BuildParameterNode<NodeModelId>(InputCategory, NodeModelId.ImportMultiFilesMasks, ColorNodeDisplayNames.ImportMultiFilesMasks, default(Color), connectors);
            var descriptor = new NodeDescriptor(nodeModel, WrapParameterNode<RawImportSettings>, CloneNodeWrapper<RawImportSettings>);
            BindingCallback bindingCallback = (node) => new MultiOutputRegionNode(node as ActivatedNode<RawImportSettings>, callback);

            var binding = new NodeBinding(nodeModel, bindingCallback);

            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }

        /// <summary>
        /// Color map import takes only a FileName input, with no cell size or height range, and
        /// gives one output of kind ColorMap. Its settings type is RawImportSettings, like the
        /// other file imports.
        /// </summary>
        public Tuple<NodeDescriptor, NodeBinding> CreateImportColorMapNode(NodeCallback callback)
        {
            var connectors = new List<ConnectorDefinition>
        {
            CreateConnector(ConnectorNames.FileName, ConnectorId.FileName, ConnectorDirection.Input, ConnectorKind.FileName),
            CreateConnector(ConnectorNames.ColorMapReadFromFile, ConnectorId.PrimaryOutputColorMap, ConnectorDirection.Output, ConnectorKind.ColorMap),
        };
            NodeModel nodeModel = BuildParameterNode<NodeModelId>(InputCategory, NodeModelId.ImportColorMap, ColorNodeDisplayNames.ImportColorMap, default(Color), connectors);
            var descriptor = new NodeDescriptor(nodeModel, WrapParameterNode<RawImportSettings>, CloneNodeWrapper<RawImportSettings>);
            // This binding uses a direct cast where every other binding here uses 'as'. A node
            // that is not an ActivatedNode<RawImportSettings> therefore raises
            // InvalidCastException when the binding runs, instead of reaching MaskTileSource as
            // null.
            BindingCallback bindingCallback = (node) => new MaskTileSource((ActivatedNode<RawImportSettings>)node, callback);
            var binding = new NodeBinding(nodeModel, bindingCallback);
            return new Tuple<NodeDescriptor, NodeBinding>(descriptor, binding);
        }
        /// <summary>
        /// Expression-bodied, so GetNodeModel runs again on every read instead of once. Each
        /// factory method reads it a single time, when it builds its model.
        /// </summary>
        private NodeCategory InputCategory => GetNodeModel(NodeModelCategoryId.Input);
    }
}

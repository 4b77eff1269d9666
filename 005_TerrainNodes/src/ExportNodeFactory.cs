/*
 * Builds the definitions for nodes that write graph results to files. Each public method lists one
 * export node's connectors and asks BuildParameterNode for a model under the output category. It
 * then returns that model twice: once in a NodeDescriptor that can create and clone the node, and
 * once in a NodeBinding that turns a live node into an export object. The descriptor's creator and
 * cloner both return paused ActivatedNode<T> wrappers. The binding casts the node back to the same
 * ActivatedNode<T> and passes it, with the caller's callback, to the exporter.
 */
using NodeAssembly.Data.Nodes;
using System;
using System.Collections.Generic;
using System.Drawing;
using Graph;

namespace TerrainNodes
{
	/// <summary>
	/// Sealed factory holding nine export-node builders that share one pattern; only the connector
	/// list, model id, display name, settings type and exporter class differ between them.
	/// </summary>
	public sealed class ExportNodeFactory : NodeFactory
	{
		/// <summary>
		/// Single-file terrain export: one terrain input plus minimum height, maximum height and
		/// file name parameters, bound to GridExportBase over HeightmapExportSettings.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateTerrainExportNode(NodeCallback callback)
		{
			// The connectors are handed to BuildParameterNode in this list order, so reordering
			// them changes the order in which they are passed to the model.
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				this.CreateConnector(ConnectorNames.TerrainToWrite, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
				this.CreateConnector(ConnectorNames.MinHeight, ConnectorId.MinHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
				this.CreateConnector(ConnectorNames.MaxHeight, ConnectorId.MaxHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
				this.CreateConnector(ConnectorNames.FileName, ConnectorId.FileName, ConnectorDirection.Parameter, ConnectorKind.Text)
			};

			// The model built here is the one object shared by both halves of the returned tuple,
			// so the descriptor and binding always describe the same node.
			NodeModel model = this.BuildParameterNode(this.OutputCategory, NodeModelId.ExportTerrain, ColorNodeDisplayNames.ExportTerrainToFile, default(Color), list);
			// The type argument given to CreateNode and CreateOutputPort must match the
			// ActivatedNode<T> cast in the binding below; with a different T the "as" cast yields
			// null and the exporter receives null.
			NodeDescriptor value = new NodeDescriptor(model, new ConnectorCreator(this.CreateNode<HeightmapExportSettings>), new CloneNodeHandler(this.CreateOutputPort<HeightmapExportSettings>));
			// The lambda captures callback and runs only when the binding is invoked, so every
			// node bound through this model reports to the callback given to this call.
			BindingCallback get_shaderEffect = (NodeBase node) => new GridExportBase(node as ActivatedNode<HeightmapExportSettings>, callback);
			NodeBinding value2 = new NodeBinding(model, get_shaderEffect);
			// Item1 carries creation and cloning, Item2 carries the export binding; callers rely
			// on this order.
			return new Tuple<NodeDescriptor, NodeBinding>(value, value2);
		}

		/// <summary>
		/// Mesh export takes only the terrain input and a file name, with no height range, and is
		/// bound to MeshExportJob over MeshExportSettings.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateMeshExportNode(NodeCallback callback)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				this.CreateConnector(ConnectorNames.TerrainToWrite, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
				this.CreateConnector(ConnectorNames.FileName, ConnectorId.FileName, ConnectorDirection.Parameter, ConnectorKind.Text)
			};

			NodeModel model = this.BuildParameterNode(this.OutputCategory, NodeModelId.ExportMesh, ColorNodeDisplayNames.ExportMesh, default(Color), list);
			NodeDescriptor value = new NodeDescriptor(model, new ConnectorCreator(this.CreateNode<MeshExportSettings>), new CloneNodeHandler(this.CreateOutputPort<MeshExportSettings>));
			BindingCallback get_shaderEffect = (NodeBase node) => new MeshExportJob(node as ActivatedNode<MeshExportSettings>, callback);
			NodeBinding value2 = new NodeBinding(model, get_shaderEffect);
			return new Tuple<NodeDescriptor, NodeBinding>(value, value2);
		}

		/// <summary>
		/// Mask export uses the same settings type and exporter as terrain export, even though it
		/// exposes no minimum or maximum height connectors.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateMaskExportNode(NodeCallback callback)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				this.CreateConnector(ConnectorNames.MaskToWrite, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
				this.CreateConnector(ConnectorNames.FileName, ConnectorId.FileName, ConnectorDirection.Parameter, ConnectorKind.Text)
			};

			NodeModel model = this.BuildParameterNode(this.OutputCategory, NodeModelId.ExportMask, ColorNodeDisplayNames.ExportMaskToFile, default(Color), list);
			// HeightmapExportSettings is reused here, so the mask node shares its creation and
			// cloning path with the single-file terrain node.
			NodeDescriptor value = new NodeDescriptor(model, new ConnectorCreator(this.CreateNode<HeightmapExportSettings>), new CloneNodeHandler(this.CreateOutputPort<HeightmapExportSettings>));
			BindingCallback get_shaderEffect = (NodeBase node) => new GridExportBase(node as ActivatedNode<HeightmapExportSettings>, callback);
			NodeBinding value2 = new NodeBinding(model, get_shaderEffect);
			return new Tuple<NodeDescriptor, NodeBinding>(value, value2);
		}

		/// <summary>
		/// Color map export shares ExportSettings and RgbGridExportBase with the vector map export
		/// below; only its input connector and ids differ.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateColorMapExportNode(NodeCallback callback)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				this.CreateConnector(ConnectorNames.ColorMapToWrite, ConnectorId.PrimaryInputColorMap, ConnectorDirection.Input, ConnectorKind.ColorMap),
				this.CreateConnector(ConnectorNames.FileName, ConnectorId.FileName, ConnectorDirection.Parameter, ConnectorKind.Text)
			};

			NodeModel model = this.BuildParameterNode(this.OutputCategory, NodeModelId.ExportColorMap, ColorNodeDisplayNames.ExportColorMap, default(Color), list);
			NodeDescriptor value = new NodeDescriptor(model, new ConnectorCreator(this.CreateNode<ExportSettings>), new CloneNodeHandler(this.CreateOutputPort<ExportSettings>));
			BindingCallback get_shaderEffect = (NodeBase node) => new RgbGridExportBase(node as ActivatedNode<ExportSettings>, callback);
			NodeBinding value2 = new NodeBinding(model, get_shaderEffect);
			return new Tuple<NodeDescriptor, NodeBinding>(value, value2);
		}

		/// <summary>
		/// The file name parameter is listed before the vector map input here, while the other
		/// builders put the input first; the list reaches BuildParameterNode in this order.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateVectorMapExportNode(NodeCallback callback)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				this.CreateConnector(ConnectorNames.FileName, ConnectorId.FileName, ConnectorDirection.Parameter, ConnectorKind.Text),
				this.CreateConnector(ConnectorNames.VectorMapToWrite, ConnectorId.PrimaryInputVectorMap, ConnectorDirection.Input, ConnectorKind.VectorMap)
			};

			NodeModel model = this.BuildParameterNode(this.OutputCategory, NodeModelId.ExportVectorMap, ColorNodeDisplayNames.ExportVectorMap, default(Color), list);
			NodeDescriptor value = new NodeDescriptor(model, new ConnectorCreator(this.CreateNode<ExportSettings>), new CloneNodeHandler(this.CreateOutputPort<ExportSettings>));
			BindingCallback get_shaderEffect = (NodeBase node) => new RgbGridExportBase(node as ActivatedNode<ExportSettings>, callback);
			NodeBinding value2 = new NodeBinding(model, get_shaderEffect);
			return new Tuple<NodeDescriptor, NodeBinding>(value, value2);
		}

		/// <summary>
		/// Tiled terrain export writes to several files, so it takes a file pattern instead of a
		/// single file name. Its seven connectors add file width, file height and overlapping
		/// numbers to the height range.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateTiledTerrainExportNode(NodeCallback callback)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				this.CreateConnector(ConnectorNames.TerrainToWrite, ConnectorId.PrimaryInputTerrain, ConnectorDirection.Input, ConnectorKind.Terrain),
				this.CreateConnector(ConnectorNames.FilePattern, ConnectorId.FilePattern, ConnectorDirection.Parameter, ConnectorKind.Text),
				this.CreateConnector(ConnectorNames.MinHeight, ConnectorId.MinHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
				this.CreateConnector(ConnectorNames.MaxHeight, ConnectorId.MaxHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
				this.CreateConnector(ConnectorNames.FileWidth, ConnectorId.FileWidth, ConnectorDirection.Parameter, ConnectorKind.Number),
				this.CreateConnector(ConnectorNames.FileHeight, ConnectorId.FileHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
				this.CreateConnector(ConnectorNames.Overlapping, ConnectorId.Overlapping, ConnectorDirection.Parameter, ConnectorKind.Number)
			};
			// Uses the multi-file terrain model id, which keeps this node separate from the
			// single-file terrain export defined above.
			NodeModel model = this.BuildParameterNode(this.OutputCategory, NodeModelId.MultiFileExportTerrain, ColorNodeDisplayNames.ExportTerrainToMultipleFiles, default(Color), list);
			NodeDescriptor value = new NodeDescriptor(model, new ConnectorCreator(this.CreateNode<TiledHeightmapExportSettings>), new CloneNodeHandler(this.CreateOutputPort<TiledHeightmapExportSettings>));
			// GridExportJob is the tiled counterpart of GridExportBase and is built from
			// TiledHeightmapExportSettings.
			BindingCallback get_shaderEffect = (NodeBase node) => new GridExportJob(node as ActivatedNode<TiledHeightmapExportSettings>, callback);
			NodeBinding value2 = new NodeBinding(model, get_shaderEffect);
			return new Tuple<NodeDescriptor, NodeBinding>(value, value2);
		}

		/// <summary>
		/// Tiled mask export mirrors tiled terrain export without the height range and shares its
		/// settings type and exporter.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateTiledMaskExportNode(NodeCallback callback)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				this.CreateConnector(ConnectorNames.MaskToWrite, ConnectorId.PrimaryInputMask, ConnectorDirection.Input, ConnectorKind.Mask),
				this.CreateConnector(ConnectorNames.FilePattern, ConnectorId.FilePattern, ConnectorDirection.Parameter, ConnectorKind.Text),
				this.CreateConnector(ConnectorNames.FileWidth, ConnectorId.FileWidth, ConnectorDirection.Parameter, ConnectorKind.Number),
				this.CreateConnector(ConnectorNames.FileHeight, ConnectorId.FileHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
				this.CreateConnector(ConnectorNames.Overlapping, ConnectorId.Overlapping, ConnectorDirection.Parameter, ConnectorKind.Number)
			};

			NodeModel model = this.BuildParameterNode(this.OutputCategory, NodeModelId.MultiFileExportMask, ColorNodeDisplayNames.ExportMaskToMultipleFiles, default(Color), list);
			NodeDescriptor value = new NodeDescriptor(model, new ConnectorCreator(this.CreateNode<TiledHeightmapExportSettings>), new CloneNodeHandler(this.CreateOutputPort<TiledHeightmapExportSettings>));
			BindingCallback get_shaderEffect = (NodeBase node) => new GridExportJob(node as ActivatedNode<TiledHeightmapExportSettings>, callback);
			NodeBinding value2 = new NodeBinding(model, get_shaderEffect);
			return new Tuple<NodeDescriptor, NodeBinding>(value, value2);
		}

		/// <summary>
		/// Tiled color map export pairs TiledExportSettings with RgbGridExportJob, the same
		/// combination used for tiled vector maps.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateTiledColorMapExportNode(NodeCallback callback)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				this.CreateConnector(ConnectorNames.ColorMapToWrite, ConnectorId.PrimaryInputColorMap, ConnectorDirection.Input, ConnectorKind.ColorMap),
				this.CreateConnector(ConnectorNames.FilePattern, ConnectorId.FilePattern, ConnectorDirection.Parameter, ConnectorKind.Text),
				this.CreateConnector(ConnectorNames.FileWidth, ConnectorId.FileWidth, ConnectorDirection.Parameter, ConnectorKind.Number),
				this.CreateConnector(ConnectorNames.FileHeight, ConnectorId.FileHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
				this.CreateConnector(ConnectorNames.Overlapping, ConnectorId.Overlapping, ConnectorDirection.Parameter, ConnectorKind.Number)
			};

			NodeModel model = this.BuildParameterNode(this.OutputCategory, NodeModelId.MultiFileExportColorMap, ColorNodeDisplayNames.ExportColorMapToMultipleFiles, default(Color), list);
			NodeDescriptor value = new NodeDescriptor(model, new ConnectorCreator(this.CreateNode<TiledExportSettings>), new CloneNodeHandler(this.CreateOutputPort<TiledExportSettings>));
			BindingCallback get_shaderEffect = (NodeBase node) => new RgbGridExportJob(node as ActivatedNode<TiledExportSettings>, callback);
			NodeBinding value2 = new NodeBinding(model, get_shaderEffect);
			return new Tuple<NodeDescriptor, NodeBinding>(value, value2);
		}

		/// <summary>
		/// Same pattern as the tiled color map builder, with a vector map input in place of the
		/// color map input.
		/// </summary>
		public Tuple<NodeDescriptor, NodeBinding> CreateTiledVectorMapExportNode(NodeCallback callback)
		{
			List<ConnectorDefinition> list = new List<ConnectorDefinition>
			{
				this.CreateConnector(ConnectorNames.VectorMapToWrite, ConnectorId.PrimaryInputVectorMap, ConnectorDirection.Input, ConnectorKind.VectorMap),
				this.CreateConnector(ConnectorNames.FilePattern, ConnectorId.FilePattern, ConnectorDirection.Parameter, ConnectorKind.Text),
				this.CreateConnector(ConnectorNames.FileWidth, ConnectorId.FileWidth, ConnectorDirection.Parameter, ConnectorKind.Number),
				this.CreateConnector(ConnectorNames.FileHeight, ConnectorId.FileHeight, ConnectorDirection.Parameter, ConnectorKind.Number),
				this.CreateConnector(ConnectorNames.Overlapping, ConnectorId.Overlapping, ConnectorDirection.Parameter, ConnectorKind.Number)
			};

			NodeModel model = this.BuildParameterNode(this.OutputCategory, NodeModelId.MultiFileExportVectorMap, ColorNodeDisplayNames.ExportVectorMapToMultipleFiles, default(Color), list);
			NodeDescriptor value = new NodeDescriptor(model, new ConnectorCreator(this.CreateNode<TiledExportSettings>), new CloneNodeHandler(this.CreateOutputPort<TiledExportSettings>));
			BindingCallback get_shaderEffect = (NodeBase node) => new RgbGridExportJob(node as ActivatedNode<TiledExportSettings>, callback);
			NodeBinding value2 = new NodeBinding(model, get_shaderEffect);
			return new Tuple<NodeDescriptor, NodeBinding>(value, value2);
		}

		/// <summary>
		/// Registered as each descriptor's ConnectorCreator. It wraps a diagram node through the
		/// base class and marks the result paused before returning it.
		/// </summary>
		private ActivatedNode<T> CreateNode<T>(App.Diagram.NodeBase model) where T : IGraphNode, new()
		{
			// The new() constraint on T lets the base wrapper build a settings instance of the
			// requested type for the node.
			ActivatedNode<T> node = base.WrapParameterNode<T>(model);
			// Set after wrapping, so a node created from any export descriptor starts paused.
			node.IsPaused = true;
			return node;
		}

		/// <summary>
		/// Registered as each descriptor's CloneNodeHandler. It copies an existing graph node
		/// through the base class and also forces the copy into the paused state.
		/// </summary>
		protected ActivatedNode<T> CreateOutputPort<T>(GraphNode source) where T : IGraphNode, new()
		{
			ActivatedNode<T> node = base.CloneNodeWrapper<T>(source);
			// A clone is paused whatever the source node's state was.
			node.IsPaused = true;
			return node;
		}

		/// <summary>
		/// Looked up again on every read by calling GetNodeModel with the output category id; every
		/// builder in this factory places its node under this category.
		/// </summary>
		private NodeCategory OutputCategory
		{
			get { return this.GetNodeModel(NodeModelCategoryId.Output); }
		}
	}
}

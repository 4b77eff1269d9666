/*
 * Builds a half-sphere terrain. Radius and height scale are factors clamped to 0.1..10. The radius
 * is scaled by half the smaller tile dimension in cells. In grid mode the height grows with that
 * radius times the cell size. When either input resolves to a grid, CreateTask sends those grids
 * and transforms to the masked native task; otherwise it uses the plain one.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using System;
namespace TerrainNodes
{
	public sealed class HalfSphereNode : TerrainNodeBase
	{
		public const float MinRadius = 0.1f;
		public const float MaxRadius = 10f;
		public const float MinHeightScale = 0.1f;
		public const float MaxHeightScale = 10f;
		private readonly ActivatedNode<RadialModifier> node;
		public HalfSphereNode(ActivatedNode<RadialModifier> node, NodeCallback callback) : base(node, callback)
		{
			this.node = node;
			// Registers the two inputs that CreateTask resolves through ResolveGridTransform.
			this.RegisterConnector(ConnectorId.Radius);
			this.RegisterConnector(ConnectorId.HeightScale);
		}
		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle targetGrid = this.TargetGrid;
			TileInfo tileInfo = this.OutputTileInfo;
			float raw_radius = this.GetRadius(this.node.Instance);
			float raw_heightScale = this.GetHeightScale(this.node.Instance);
			float value;
			GridHandle radiusGrid;
			GridTransform radiusTransform;
			ConnectorGridNode.GridStatus radiusStatus = this.ResolveGridTransform(ConnectorId.Radius, raw_radius, out value, out radiusGrid, out radiusTransform);
			float value2;
			GridHandle heightScaleGrid;
			GridTransform heightScaleTransform;
			ConnectorGridNode.GridStatus heightScaleStatus = this.ResolveGridTransform(ConnectorId.HeightScale, raw_heightScale, out value2, out heightScaleGrid, out heightScaleTransform);
			// The resolved values are clamped again, because ResolveGridTransform outputs them
			// separately from the already clamped raw values.
			float value3 = MathUtil.Clamp(value, 0.1f, 10f);
			float value4 = MathUtil.Clamp(value2, 0.1f, 10f);
			float halfSize = (float)Math.Min(tileInfo.Columns, tileInfo.Rows) / 2f;
			float radius = value3 * halfSize;
			// Example: a 200 x 100 tile, radius factor 0.5, height scale 2 and cell size 1.5 give
			// halfSize 50, radius 25 cells and height 2 * 25 * 1.5 = 75; without a grid the height
			// is just 2.
			float height = (this.GridEnabled ? (value4 * radius * this.OutputTileInfo.CellSize) : value4);
			GridTask task;
			// The plain task is chosen only when neither input reports Found.
			if (radiusStatus != ConnectorGridNode.GridStatus.Found && heightScaleStatus != ConnectorGridNode.GridStatus.Found)
			{
				task = GridTaskRunner.CreateHalfSphereTask(targetGrid, radius, height, subpart);
			}
			else
			{
				task = GridTaskRunner.CreateHalfSphereWithMaskTask(targetGrid, subpart, radius, radiusGrid, radiusTransform, height, heightScaleGrid, heightScaleTransform);
			}
			return base.WrapTask(kind, task);
		}
		public float GetRadius(RadialModifier modifier)
		{
			return this.GetConnectorValue(ConnectorId.Radius, modifier.Weight, 0.1f, 10f);
		}
		public float GetHeightScale(RadialModifier modifier)
		{
			return this.GetConnectorValue(ConnectorId.HeightScale, modifier.HeightScale, 0.1f, 10f);
		}
	}
}

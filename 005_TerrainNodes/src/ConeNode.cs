/*
 * Generates a cone-shaped terrain from a maximum height and a half-angle. CreateTask passes both
 * to the native cone task, with the angle in radians. GetEffectiveAngle takes the half-angle from
 * the HalfAngle connector in Angle edition. Otherwise it derives the angle from the min and max
 * heights over half the tile diagonal. ComputeHeightFromAngle inverts that derivation.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using System;
namespace TerrainNodes
{
	public sealed class ConeNode : TerrainNodeBase
	{
		public const float HeightLowerBound = -10000f;
		public const float HeightUpperBound = 10000f;
		public const float MinHalfAngle = 5f;
		public const float MaxHalfAngle = 90f;
		private ActivatedNode<AngleRangeModifier> node;
		public ConeNode(ActivatedNode<AngleRangeModifier> node, NodeCallback callback) : base(node, callback)
		{
			this.node = node;
		}
		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle outputGrid = this.OutputGrid;
			TileInfo tileInfo = this.OutputTileInfo;
			float height = this.CurrentMaxHeight;
			// The variable named radius receives an angle in radians, not a distance.
			float radius = this.GetEffectiveAngle();
			GridTask task = GridTaskRunner.CreateConeTask(outputGrid, radius, height, subpart);
			return base.WrapTask(kind, task);
		}
		public float ComputeAngleFromHeights(float minHeight, float maxHeight)
		{
			// Min is clamped to [-10000, maxHeight], so the height drop below is never negative.
			minHeight = MathUtil.Clamp(minHeight, -10000f, maxHeight);
			float halfDiagonal = this.ComputeHalfDiagonal();
			float value = (maxHeight - minHeight) / halfDiagonal;
			// Angle = pi/2 - atan(drop / halfDiagonal), kept within [0, pi/2]. Example: a drop of
			// 100 over a half diagonal of 100 gives pi/4 (45 degrees), and a zero drop gives pi/2.
			return Math.Min(Math.Max((float)(1.5707963267948966 - Math.Atan((double)value)), 0f), 1.5707964f);
		}
		public float ComputeHeightFromAngle(float angle, float maxHeight)
		{
			float halfDiagonal = this.ComputeHalfDiagonal();
			// Inverse of ComputeAngleFromHeights, capped at maxHeight. Example: angle pi/4, half
			// diagonal 100 and max 200 give 200 - 100 * tan(pi/4) = 100.
			return Math.Min((float)((double)maxHeight - (double)halfDiagonal * Math.Tan(1.5707963267948966 - (double)angle)), maxHeight);
		}
		public float GetMaxHeight(AngleRangeModifier modifier)
		{
			return this.GetConnectorValue(ConnectorId.MaxHeight, modifier.MaxHeight, -10000f, 10000f);
		}
		public float GetHalfAngle(AngleRangeModifier modifier)
		{
			// The half-angle is stored in radians but read and clamped in degrees, within 5..90.
			return this.GetConnectorValue(ConnectorId.HalfAngle, AngleConverter.ToDegrees(modifier.HalfAngle), 5f, 90f);
		}
		public float MinHeight
		{
			get
			{
				// The minimum comes straight from Weight, with no connector lookup or clamp.
				return this.node.Instance.Weight;
			}
		}
		public float CurrentMaxHeight
		{
			get
			{
				return this.GetMaxHeight(this.node.Instance);
			}
		}
		public float CurrentHalfAngle
		{
			get
			{
				return this.GetHalfAngle(this.node.Instance);
			}
		}
		private float GetEffectiveAngle()
		{
			if (this.node.Instance.EditionType == AngleEdition.Angle)
			{
				return AngleConverter.ToRadians(this.CurrentHalfAngle);
			}
			return this.ComputeAngleFromHeights(this.MinHeight, this.CurrentMaxHeight);
		}
		private float ComputeHalfDiagonal()
		{
			TileInfo tileInfo = this.OutputTileInfo;
			float halfWidth = (float)tileInfo.Columns * tileInfo.CellSize / 2f;
			float halfHeight = (float)tileInfo.Rows * tileInfo.CellSize / 2f;
			return (float)Math.Sqrt((double)(halfWidth * halfWidth + halfHeight * halfHeight));
		}
	}
}

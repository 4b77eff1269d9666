using System;
using Core;
using ns1;
using GridNative;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	/// <summary>
	/// Mask of the cells whose surface normal makes an angle within a range with a direction,
	/// given by a horizontal angle (round the vertical axis) and a vertical angle (above the
	/// horizon). The angles are held in radians and edited in degrees.
	/// </summary>
	public sealed class MaskFromAngleNode : NeighborhoodNodeBase
	{
		private readonly ActivatedNode<AngleLimits> node;

		public MaskFromAngleNode(ActivatedNode<AngleLimits> node, NodeCallback callback) : base(node, callback)
		{
			this.node = node;
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridHandle inputGrid = this.GetInputGrid(ConnectorId.PrimaryInputTerrain);
			GridHandle maskGrid = this.MaskGrid;
			bool primary = this.node.Instance.Mode == AngleLimits.AngleMode.Absolute;
			GridTask task = GridTaskRunner.CreateMaskFromAngleTask(maskGrid, inputGrid, primary, this.Direction, AngleConverter.ToRadians(this.MinAngle), AngleConverter.ToRadians(this.MaxAngle), subpart);
			return base.WrapTask(kind, task);
		}

		/// <summary>
		/// Like the slope limits, min and max each keep one degree of room for the other.
		/// </summary>
		public float GetMinAngle(AngleLimits limits)
		{
			return this.GetConnectorValue(ConnectorId.MinAngle, AngleConverter.ToDegrees(limits.MinimumAngle), 0f, 179f);
		}

		public float GetMaxAngle(AngleLimits limits)
		{
			return this.GetConnectorValue(ConnectorId.MaxAngle, AngleConverter.ToDegrees(limits.MaximumAngle), 1f, 180f);
		}

		public float GetHorizontalAngle(AngleLimits limits)
		{
			return this.GetConnectorValue(ConnectorId.HorizontalAngle, AngleConverter.ToDegrees(limits.HorizontalAngle), -180f, 180f);
		}

		public float GetVerticalAngle(AngleLimits limits)
		{
			return this.GetConnectorValue(ConnectorId.VerticalAngle, AngleConverter.ToDegrees(limits.VerticalAngle), -90f, 90f);
		}

		public float MinAngle => this.GetMinAngle(this.node.Instance);

		public float MaxAngle => this.GetMaxAngle(this.node.Instance);

		/// <summary>
		/// The unit vector the angles point to: a vertical angle of 90 points straight up (0, 0, 1),
		/// 0 with a horizontal angle of 0 along X (1, 0, 0).
		/// </summary>
		public ValueRange Direction
		{
			get
			{
				double horizontal = AngleConverter.ToRadians(this.GetHorizontalAngle(this.node.Instance));
				double vertical = AngleConverter.ToRadians(this.GetVerticalAngle(this.node.Instance));
				return new ValueRange((float)(Math.Cos(vertical) * Math.Cos(horizontal)), (float)(Math.Cos(vertical) * Math.Sin(horizontal)), (float)Math.Sin(vertical));
			}
		}

		public override TileInfo OutputTileInfo => base.OutputTileInfo ?? NodeDefaults.DefaultTile;
	}
}

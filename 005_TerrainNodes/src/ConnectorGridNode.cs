/*
 * Adapts grid-valued connector inputs to the node's own grid size. Connectors added through
 * RegisterConnector are handled by both subpart resolvers. Each builds a scale transform from the
 * connector's color map to the output layer's color map, then passes its inverse and the two
 * transform flags to GridTaskRunner. Other connectors go to the base class or pass through.
 * ResolveGridTransform gives the same scaling against PrimaryOutput for callers that read a
 * connector's grid directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NodeAssembly.Data.Nodes;
using GridNative;
using Core;
using Graph;

namespace TerrainNodes
{
	public abstract class ConnectorGridNode : SubpartNode
	{
		/// <summary>
		/// Connectors whose subparts get rescaled. It is filled only through RegisterConnector, so
		/// a duplicate registration has no effect.
		/// </summary>
		private HashSet<ConnectorId> gridConnectors;
		/// <summary>
		/// Both flags start false and are passed unchanged to each GridTaskRunner call in this
		/// class.
		/// </summary>
		private bool transformFlagOne;
		private bool transformFlagTwo;

		public ConnectorGridNode(NodeBase node, NodeCallback callback)
			: base(node, callback)
		{
			GridConnectors = new HashSet<ConnectorId>();
		}

		public void RegisterConnector(ConnectorId connector)
		{
			GridConnectors.Add(connector);
		}

		/// <summary>
		/// Passes the single task kind as both the output and the input kind; taskKind itself is
		/// not changed here.
		/// </summary>
		public override GridSubpart ResolveNeighborhoodSubpart(ref TaskKind taskKind, GridSubpart subpart, ConnectorId connector)
		{
			if (GridConnectors.Contains(connector))
			{
				return CreateGridSubpart(taskKind, taskKind, connector, subpart);
			}
			return base.ResolveNeighborhoodSubpart(ref taskKind, subpart, connector);
		}

		/// <summary>
		/// Unlike the neighborhood resolver, an unregistered connector gets subpart back as is
		/// instead of going to the base class.
		/// </summary>
		public override GridSubpart ResolveInputSubpartPair(TaskKind outputKind, TaskKind inputKind, GridSubpart subpart, ConnectorId connector)
		{
			if (GridConnectors.Contains(connector))
			{
				return CreateCompleteGridSubpart(outputKind, inputKind, connector, subpart);
			}
			return subpart;
		}

		public bool GridEnabled
		{
			get
			{
				return HasPrimaryTerrain;
			}
		}

		protected HashSet<ConnectorId> GridConnectors
		{
			get
			{
				return gridConnectors;
			}
			private set
			{
				gridConnectors = value;
			}
		}

		protected bool TransformFlagOne
		{
			get
			{
				return transformFlagOne;
			}
			set
			{
				transformFlagOne = value;
			}
		}

		protected bool TransformFlagTwo
		{
			get
			{
				return transformFlagTwo;
			}
			set
			{
				transformFlagTwo = value;
			}
		}

		protected GridSubpart CreateGridSubpart(TaskKind outputKind, TaskKind inputKind, ConnectorId connector, GridSubpart subpart)
		{
			// The transform maps input-grid indices to output-grid indices, so its inverse takes a
			// requested output subpart back into the input grid.
			GridTransform transform = this.ComputeGridTransform(outputKind, inputKind, connector);
			return GridTaskRunner.CreateInputGridSubpartWithTransform(this.GetConnectorColorMap(inputKind, connector), transform.Inverse(), subpart, TransformFlagOne, TransformFlagTwo);
		}

		protected GridSubpart CreateCompleteGridSubpart(TaskKind outputKind, TaskKind inputKind, ConnectorId connector, GridSubpart subpart)
		{
			GridTransform transform = this.ComputeGridTransform(outputKind, inputKind, connector);
			return GridTaskRunner.CreateCompleteInputGridSubpartWithTransform(this.GetConnectorColorMap(inputKind, connector), transform.Inverse(), subpart, TransformFlagOne, TransformFlagTwo);
		}

		/// <summary>
		/// On Found, returns the connector's grid and an inverse transform from its size to
		/// PrimaryOutput's size. Otherwise it returns NotFound, a null transform and
		/// GridHandle.GStruct0_0, so callers must check the status before using transform.
		/// </summary>
		protected GridStatus ResolveGridTransform(ConnectorId connector, float defaultValue, out float value, out GridHandle grid, out GridTransform transform)
		{
			// value is set before the status check, so it is filled on both paths.
			value = this.vmethod_3(connector, defaultValue);
			if (this.method_17(connector))
			{
				grid = this.vmethod_3(connector, default(GridHandle));
				GridHandle ownGrid = this.PrimaryOutput;
				int width = GridOperations.GetGridWidth(grid);
				int height = GridOperations.GetGridHeight(grid);
				int width2 = GridOperations.GetGridWidth(ownGrid);
				int height2 = GridOperations.GetGridHeight(ownGrid);
				transform = this.BuildGridTransform(width, height, width2, height2).Inverse();
				return GridStatus.Found;
			}
			grid = GridHandle.GStruct0_0;
			transform = null;
			return GridStatus.NotFound;
		}

		protected virtual GridTransform ComputeGridTransform(TaskKind outputKind, TaskKind inputKind, ConnectorId connector)
		{
			GridHandle outputGrid = this.GetLayerColorMap(outputKind);
			GridHandle inputGrid = GetConnectorColorMap(inputKind, connector);
			int width = GridOperations.GetGridWidth(inputGrid);
			int height = GridOperations.GetGridHeight(inputGrid);
			int width2 = GridOperations.GetGridWidth(outputGrid);
			int height2 = GridOperations.GetGridHeight(outputGrid);
			return BuildGridTransform(width, height, width2, height2);
		}

		/// <summary>
		/// Scales by the ratio of index spans rather than sizes, so the last cell maps to the last
		/// cell. For example, a 5-wide source and a 9-wide target give (9-1)/(5-1) = 2, which sends
		/// index 4 to index 8.
		/// </summary>
		protected GridTransform BuildGridTransform(int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
		{
			float x_ratio = (targetWidth - 1f) / (sourceWidth - 1f);
			float y_ratio = (targetHeight - 1f) / (sourceHeight - 1f);
			GridTransform transform = new GridTransform();
			transform.ApplyScale(x_ratio, y_ratio);
			return transform;
		}

		protected enum GridStatus
		{
			NotFound,
			Found
		}
	}
}

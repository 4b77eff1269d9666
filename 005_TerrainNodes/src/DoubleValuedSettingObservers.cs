/*
 * Keeps a min/max range for each registered input connector so requested grid tasks can be planned
 * from min/max data. RefreshRanges clears the ranges, ReapplyConnectors and PropagateChange
 * remeasure them from the connector grids, and CanApplySubpart refuses requested tasks until every
 * active connector has one. The subpart hooks apply this only while IsActive is set and the task
 * kind is Requested; otherwise they defer to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using Graph;
using GridNative;
using MoreLinq;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public abstract class RangedConnectorNode : NeighborhoodNodeBase
	{
		bool _isActive;
		/// <summary>
		/// Keys are the registered connectors; a null value marks a range not measured since the
		/// last reset.
		/// </summary>
		readonly Dictionary<ConnectorId, GridRange> _ranges;
		public RangedConnectorNode( NodeBase node, NodeCallback callback, IEnumerable<ConnectorId> connectorIds )
			: base( node, callback )
		{
			this._ranges = new Dictionary<ConnectorId, GridRange>();
			connectorIds.ForEach( this._addConnectorIdWithNoRange );
			this.IsActive = true;
			// Neighborhood processing and caching start turned off for this kind of node.
			this.IsNeighborhoodEnabled = false;
			this.IsCachingEnabled = false;
		}
		public override void RefreshRanges()
		{
			base.RefreshRanges();
			if ( !this.IsActive )
				return;
			// The matching entries are copied to a list first so the dictionary is not written
			// while it is being enumerated.
			var items = this._ranges.Where( i => i.Value != null ).ToList();
			items.ForEach( this._resetConnectorIdRangeToNull );
		}
		public override void ReapplyConnectors()
		{
			base.ReapplyConnectors();
			if ( !this.IsActive )
				return;
			var connectorIds = this.ActiveConnectors.ToList();
			foreach ( var connectorId in connectorIds )
			{
				var node = ConnectorExtensions2.ToNode( this.OwnerNode.GetLink( connectorId ) );
				// Only connectors whose upstream node is pending or changed are remeasured; the
				// others keep their stored range.
				if ( ( node.State == NodeState.Pending ) || ( node.State == NodeState.Changed ) )
				{
					this.UpdateGridRange( connectorId );
				}
			}
		}
		public override GridSubpart UpdateSubpart( TaskKind taskKind, GridSubpart gridPart )
		{
			if ( this.IsActive && ( taskKind == TaskKind.Requested ) )
			{
				var allCanBeConverted = this.ActiveConnectors.All( connectorId => GridTaskRunner.CanGridSupbartWithMinMaxBeConvertedToAccurate( this.GetConnectorGrid( connectorId ), gridPart ) );
				// A requested subpart reaches the base only when every active connector's grid can
				// turn the min/max subpart into an accurate one; otherwise it is returned as
				// given.
				if ( allCanBeConverted )
					return base.UpdateSubpart( taskKind, gridPart );
				return gridPart;
			}
			return base.UpdateSubpart( taskKind, gridPart );
		}
		public override GridSubpart ResolveNeighborhoodSubpart( ref TaskKind taskKind, GridSubpart gridPart, ConnectorId connectorId )
		{
			if ( this.IsActive && ( taskKind == TaskKind.Requested ) && this._ranges.ContainsKey( connectorId ) )
			{
				var grid = this.GetConnectorGrid( connectorId );
				var mergedGrid = GridTaskRunner.CreateInputGridSubpartWithMinMax( grid, gridPart );
				// The merged subpart is handed back only when it is nonempty and not already up to
				// date. Otherwise it is deleted here, since no caller receives it, and the base
				// resolves the request.
				if ( !GridOperations.IsSubpartEmpty( mergedGrid ) && !GridOperations.WillSubpartBeUpToDate( grid, mergedGrid ) )
					return mergedGrid;
				GridOperations.DeleteSubpart( mergedGrid );
			}
			return base.ResolveNeighborhoodSubpart( ref taskKind, gridPart, connectorId );
		}
		public override bool CanApplySubpart( TaskKind taskKind, GridSubpart gridPart )
		{
			if ( this.IsActive && ( taskKind == TaskKind.Requested ) )
			{
				var canCreateWithRange = this.ActiveConnectors.All( connectorId => this._hasRangeAndCanCreateTask( connectorId, gridPart ) );
				if ( !canCreateWithRange )
				{
					return false;
				}
			}
			return base.CanApplySubpart( taskKind, gridPart );
		}
		public override IEnumerable<ConnectorLink> PropagateChange( ConnectorId connectorId )
		{
			// Remeasures a tracked connector before the change moves on, so later steps see the
			// new range.
			if ( this.IsActive && this._ranges.ContainsKey( connectorId ) )
				this.UpdateGridRange( connectorId );
			return base.PropagateChange( connectorId );
		}
		protected void AddConnector( ConnectorId connectorId )
		{
			this._ranges.Add( connectorId, null );
		}
		protected void UpdateGridRange( ConnectorId connectorId )
		{
			var grid = this.GetConnectorGrid( connectorId );
			var min = GridOperations.GetGridMinValue( grid );
			var max = GridOperations.GetGridMaxValue( grid );
			this._ranges[connectorId] = new GridRange
			{
				Min = min,
				Max = max
			};
		}
		/// <summary>
		/// Call only after the connector's range is measured; a null entry or an unregistered
		/// connector makes this throw.
		/// </summary>
		protected float GetGridMin( ConnectorId connectorId )
		{
			return this._ranges[connectorId].Min;
		}
		protected float GetGridMax( ConnectorId connectorId )
		{
			return this._ranges[connectorId].Max;
		}
		protected bool IsActive
		{
			get => this._isActive;
			set => this._isActive = value;
		}
		bool _hasRangeAndCanCreateTask( ConnectorId connectorId, GridSubpart gridPart )
		{
			return ( this._ranges[connectorId] != null )
				   && GridTaskRunner.CanCreateTaskWithMinMax( this.GetConnectorGrid( connectorId ), gridPart );
		}
		IEnumerable<ConnectorId> ActiveConnectors
		{
			// Evaluated anew on each use, yielding only registered connectors that are inputs of
			// the owner node and of flow kind.
			get =>
				this._ranges.Keys.Where( this._isFlowInput );
		}
		void _addConnectorIdWithNoRange( ConnectorId connectorId )
		{
			this._ranges.Add( connectorId, null );
		}
		void _resetConnectorIdRangeToNull( KeyValuePair<ConnectorId, GridRange> item )
		{
			this._ranges[item.Key] = null;
		}
		bool _isFlowInput( ConnectorId connectorId )
		{
			return this.OwnerNode.HasInput( connectorId ) && ConnectorExtensions.IsFlowKind( this.OwnerNode.GetConnector( connectorId ) );
		}
	}
	public sealed class GridRange
	{
		public float Min;
		public float Max;
	}
}

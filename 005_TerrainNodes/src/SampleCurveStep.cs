/*
 * Turns a sampled FloatSeries curve into a PathCurve of Bezier points as an undoable command and
 * swaps it into the CurveHolder. Execute fixes end points at x 0 and 1, samples evenly spaced
 * inner points and drops those on a straight, evenly stepped run. Undo and Redo swap the stored
 * curves and announce the node change on the message bus.
 */
using Core;
using Graph;

namespace TerrainNodes
{
	public sealed class SampleCurveStep : IDescribedCommand, IAction
	{
		readonly CurveHolder _curveData;
		readonly GraphNode _node;
		readonly int _pointCount;
		ICompatibilityCheck _originalCurve;
		ICompatibilityCheck _sampledCurve;

		public SampleCurveStep( CurveHolder curveData, GraphNode node, int pointCount )
		{
			this._curveData = curveData;
			this._node = node;
			this._pointCount = pointCount;
		}

		public string Description => CommandStrings.PointToManualCurve;

		public void Execute()
		{
			this._sampledCurve = new PathCurve();
			var path = this._sampledCurve as PathCurve;
			var series = this._curveData.Curve as FloatSeries;
			// The two end points count toward pointCount. For pointCount 5 and 1000 values, step
			// is 0.25 and the inner samples come from indices 250, 500 and 750.
			var innerCount = this._pointCount - 2;
			var length = series.Values.Length;
			path.Points.Add( new BezierPoint( new Point2( 0f, series.Values[0] ) ) );
			var step = 1f / ( innerCount + 1 );
			var x = 0f;
			var previous = new Point2( -1f, -1f );
			for ( var i = 0; i < innerCount; i++ )
			{
				x += step;
				var current = new Point2( x, series.Values[(int) ( x * length )] );
				Point2 next;
				if ( i < innerCount - 1 )
				{
					next = new Point2( x + step, series.Values[(int) ( ( x + step ) * length )] );
				}
				else
				{
					next = new Point2( 42f, 42f );
				}
				var keepPoint = true;
				var incoming = Point2.Subtract( current, previous );
				var outgoing = Point2.Subtract( next, current );
				// A point is dropped when the step from the previous sample matches the step to
				// the next within 0.001, so points on a straight line vanish.
				if ( incoming.NearlyEquals( outgoing, 0.001f ) )
				{
					keepPoint = false;
				}
				if ( keepPoint )
				{
					path.Points.Add( new BezierPoint( current ) );
				}
				previous = current;
			}
			path.Points.Add( new BezierPoint( new Point2( 1f, series.Values[length - 1] ) ) );
			this._originalCurve = this._curveData.Curve;
			this._curveData.Curve = this._sampledCurve;
			this.notifyNodeChanged();
		}
		public void Undo()
		{
			this._curveData.Curve = this._originalCurve;
			this.notifyNodeChanged();
		}
		public void Redo()
		{
			this._curveData.Curve = this._sampledCurve;
			this.notifyNodeChanged();
		}
		/// <summary>
		/// The new step targets the other node's curve holder and samples its curve afresh when
		/// executed.
		/// </summary>
		public IAction Rebind( object value )
		{
			var node = value as NodeBase;
			return new SampleCurveStep( ( node.Settings as IHistogramNode ).CurveData, node, this._pointCount );
		}

		void notifyNodeChanged()
		{
			if ( this._node != null )
			{
				ServiceLocator.Get<IMessageBus>().Publish( new NodeCommand( CommandKind.NodeChanged, this._node ) );
			}
		}
	}
}

/*
 * Offers static curve editing helpers: Gaussian smoothing of a sampled FloatSeries, an undoable
 * CurveRangeStep covering only the span where two series differ, and inserting, removing and
 * retyping BezierPoints in a PathCurve. Smooth builds its weights with buildGaussianKernel and
 * writes into a new series, leaving the input untouched.
 */
using System;
using System.Linq;
using Core;

namespace TerrainNodes
{
	public sealed class CurveOperations
	{
		public static FloatSeries Smooth( FloatSeries series, int kernelSize )
		{
			var kernel = buildGaussianKernel( kernelSize );
			var radius = ( kernelSize - 1 ) / 2;
			var count = series.Values.Length;
			var result = new FloatSeries();
			result.Allocate( count );
			for ( var i = 0; i < count; i++ )
			{
				var sum = 0f;
				for ( var j = i - radius; j <= i + radius; j++ )
				{
					// Neighbors past either end are replaced by the center sample; with kernelSize
					// 5 at i = 0, positions -2 and -1 both reuse Values[0].
					var value = ( j < 0 ) || ( j >= count ) ? series.Values[i] : series.Values[j];
					sum += value * kernel[j - i + radius];
				}
				result.Values[i] = sum;
			}
			return result;
		}
		public static IDescribedCommand CreateDeltaStep( FloatSeries before, FloatSeries after )
		{
			var count = before.Values.Length;
			var first = 0;
			for ( ; first < count; first++ )
			{
				if ( before.Values[first] != after.Values[first] )
					break;
			}
			var last = count - 1;
			for ( ; last >= 0; last-- )
			{
				if ( before.Values[last] != after.Values[last] )
					break;
			}
			// Identical series leave first == count, so the step then covers only index 0. For
			// [1,2,3,4] and [1,5,6,4], first = 1, last = 2 and length = 2.
			if ( first == count )
			{
				first = 0;
				last = 0;
			}
			var length = last - first + 1;
			var oldValues = new float[length];
			var newValues = new float[length];
			Array.Copy( before.Values, first, oldValues, 0, length );
			Array.Copy( after.Values, first, newValues, 0, length );
			return new CurveRangeStep( before, first, oldValues, newValues );
		}
		public static BezierPoint InsertPoint( PathCurve curve, Point2 position )
		{
			// Index 0 is never chosen, so the new point always lands after the first point, before
			// the first later point whose X exceeds position.X. With X values 0, 0.3, 0.7, 1 and
			// position.X 0.5, index becomes 2.
			var index = 1;
			for ( var i = 1; i < curve.Points.Count; i++ )
			{
				if ( curve.Points[i].Position.X > position.X )
					break;
				index++;
			}
			var point = new BezierPoint( position );
			curve.Points.Insert( index, point );
			return point;
		}
		public static void RemovePoint( PathCurve curve, BezierPoint point )
		{
			curve.Points.Remove( point );
		}
		public static void SetPointType( PathCurve curve, BezierPoint point, BezierPoint.PointKind kind )
		{
			if ( point.Kind == kind )
				return;
			point.Kind = kind;
			// Only Mirrored rewrites a handle. With X above 0 the out-handle becomes the negated
			// in-handle; otherwise the in-handle becomes the negated out-handle.
			if ( kind == BezierPoint.PointKind.Mirrored )
			{
				if ( point.Position.X > 0f )
				{
					point.OutHandle = Point2.Negate( point.InHandle );
					return;
				}
				point.InHandle = Point2.Negate( point.OutHandle );
			}
		}
		static float[] buildGaussianKernel( int size )
		{
			var sigma = size / 3f;
			var kernel = new float[size];
			for ( var i = 0; i < size; i++ )
			{
				float offset = i - ( size - 1 ) / 2;
				kernel[i] = (float) ( 1d / Math.Sqrt( 2 * Math.PI * sigma * sigma ) * Math.Exp( -offset * offset / ( 2f * sigma * sigma ) ) );
			}
			var sum = kernel.Sum();
			for ( var i = 0; i < size; i++ )
			{
				// Dividing by the sum makes the weights add up to 1, so smoothing keeps a flat
				// series flat.
				kernel[i] /= sum;
			}
			return kernel;
		}
	}
}

/*
 * Defines two undoable curve edits. CurveStepPair pairs the settings swap of GridOverrideValue
 * with a CurveRangeStep holding only the changed span of the curve, and runs the curve step before
 * the base in Execute, Undo and Redo. SmoothCurveStep replaces a PathCurve with a 1000-sample
 * resampling, swaps the original back on Undo, and notifies the node through the message bus.
 */
using Core;
using Graph;

namespace TerrainNodes
{
	sealed class CurveStepPair<T> : GridOverrideValue where T : IHistogramNode, new()
	{
		readonly IDescribedCommand _curveStep;
		readonly FloatSeries _targetCurve;
		public CurveStepPair( ActivatedNode<T> node, T settings, bool hasUndo )
			: base( node, (IGraphNode) node.Instance, (IGraphNode) settings, hasUndo )
		{
			( (T) this.currentValue ).ClearHistogram();
			( (T) this.storedValue ).ClearHistogram();
			this._targetCurve = (FloatSeries) settings.CurveData.Curve;
			// The delta runs from the node's live curve to the curve in settings, so Execute
			// writes the settings' values into the live series.
			this._curveStep = CurveOperations.CreateDeltaStep( (FloatSeries) node.Instance.CurveData.Curve, this._targetCurve );
		}
		/// <summary>
		/// Rebind uses this constructor to keep an already rebound curve step instead of computing
		/// a new delta.
		/// </summary>
		CurveStepPair( ActivatedNode<T> node, T settings, bool hasUndo, IDescribedCommand curveStep )
			: base( node, (IGraphNode) node.Instance, (IGraphNode) settings, hasUndo )
		{
			( (T) this.currentValue ).ClearHistogram();
			( (T) this.storedValue ).ClearHistogram();
			this._curveStep = curveStep;
		}
		public override IAction Rebind( object value )
		{
			// Rebinding points the curve step at the new node's series and reuses the stored
			// settings, always with undo enabled.
			var node = (ActivatedNode<T>) value;
			var curve = (FloatSeries) node.Instance.CurveData.Curve;
			var curveStep = (IDescribedCommand) this._curveStep.Rebind( curve );
			var result = new CurveStepPair<T>( node, (T) this.storedValue, true, curveStep );
			return result;
		}
		public override void Execute()
		{
			( (IAction) this._curveStep ).Execute();
			base.Execute();
		}
		public override void Undo()
		{
			( (IAction) this._curveStep ).Undo();
			base.Undo();
		}
		public override void Redo()
		{
			( (IAction) this._curveStep ).Redo();
			base.Redo();
		}
	}
	public sealed class SmoothCurveStep : IDescribedCommand, IAction
	{
		readonly CurveHolder _curveData;
		readonly CurveMode _curveMode;
		readonly GraphNode _node;
		ICompatibilityCheck _smoothedCurve;
		ICompatibilityCheck _originalCurve;
		public SmoothCurveStep( CurveHolder curveData, CurveMode curveMode, GraphNode node )
		{
			this._curveData = curveData;
			this._curveMode = curveMode;
			this._node = node;
		}
		public string Description => CommandStrings.PointToManualCurve;
		public void Execute()
		{
			// The original is captured on each Execute, and Redo reuses the same resampled object
			// instead of resampling again.
			this._originalCurve = this._curveData.Curve;
			this._smoothedCurve = CurveResampler.Resample( this._curveData.Curve as PathCurve, this._curveMode, 1000 );
			this._curveData.Curve = this._smoothedCurve;
			this.notifyNodeChanged();
		}
		public void Undo()
		{
			this._curveData.Curve = this._originalCurve;
			this.notifyNodeChanged();
		}
		public void Redo()
		{
			this._curveData.Curve = this._smoothedCurve;
			this.notifyNodeChanged();
		}
		public IAction Rebind( object value )
		{
			var node = value as NodeBase;
			return new SmoothCurveStep( ( node.Settings as IHistogramNode ).CurveData, this._curveMode, node );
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
